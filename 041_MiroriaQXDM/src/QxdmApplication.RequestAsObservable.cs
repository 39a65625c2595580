/*
 * Sends one request through the loaded QXDM automation object and returns the reply as an
 * observable. The request goes out as soon as the method is called; subscribing then reads the
 * client's item list on the chosen scheduler and emits the reply item or an error. A failed read
 * is retried through the backoff extension, and the registered client handle is released when the
 * sequence ends or is disposed.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Principal;

using Miroria.Extensions;
using Miroria.Extensions.ReactiveExtensions;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Disposables;

using Humanizer;
using System.Threading;



namespace Miroria.QXDM
{
    public partial class QxdmApplication
    {
        #region public functions

        /// <summary>
        /// Failed preconditions come back as a failing observable rather than a thrown exception.
        /// When omitted, the timeout is one second, args is empty and the scheduler is the
        /// immediate one.
        /// </summary>
        public IObservable<object> SendRequestAsObservable(string request,
                                                           string args = null,
                                                           TimeSpan? timeout = null,
                                                           IScheduler scheduler = null,
                                                           CancellationTokenSource cancellation = null)
        {
            if (_qxdm == null || _qxdm2 == null)
                return Observable.Throw<object>(new ProtocolViolationException("QXDM must be loaded before SendRequest is allowed"));
            if (!Connected)
                return Observable.Throw<object>(new ProtocolViolationException("COM port must be connected before SendRequest is allowed"));

            if (timeout == null)
                timeout = TimeSpan.FromSeconds(1);
            if (args == null)
                args = String.Empty;

            if (scheduler == null)
                scheduler = Scheduler.Immediate;

            var handle = (ulong)_qxdm2.RegisterClient("", false);
            // A handle equal to this value gives a single null element instead of an error.
            if (handle == 0xFFFFFFFF)
            {
                return Observable.Return(default(object));
            }

            try
            {
                // The request is issued here, before anyone subscribes, with the timeout passed in
                // milliseconds. A zero response releases the handle and yields a single null.
                dynamic response = _qxdm2.ClientRequestItem(handle, request, args, true, timeout.Value.TotalMilliseconds, true, true);
                if (response == 0)
                {
                    _qxdm2.UnregisterClient(handle);
                    return Observable.Return(default(object));
                }

                var observable = Observable.Create<object>(
                    observer =>
                    {
                        // Cancelling the caller's token source disposes this composite (registered
                        // below), which also disposes the scheduled read added to it afterwards.
                        var cancellable = new CompositeDisposable { cancellation == null ? Disposable.Empty : new CancellationDisposable(CancellationTokenSource.CreateLinkedTokenSource(cancellation.Token)) };
                        if (cancellation != null)
                        {
                            cancellation.Token.Register(cancellable.Dispose);
                        }
                        IDisposable task = scheduler.Schedule(() =>
                        {
                            // Exactly two items are expected, and the reply is the one at index 1.
                            // Any other count raises an error, which the retry operator below can
                            // resubscribe after.
                            if ((int)_qxdm2.GetClientItemCount(handle) == 2)
                            {
                                dynamic _ = _qxdm2.GetClientItem(handle, 1);
                                if ((bool)IsErrorResponse(_))
                                {
                                    observer.OnError(new Exception("Error response encountered"));
                                    observer.OnCompleted();
                                }
                                else
                                {
                                    observer.OnNext(_);
                                    observer.OnCompleted();
                                }
                            }
                            else
                            {
                                observer.OnError(new Exception("Not enough items!"));
                            }
                        });
                        cancellable.Add(task);
                        return cancellable;
                    })
                .RetryWithBackoffStrategy(5, i => 1.Seconds())
                .Finally(() => _qxdm2.UnregisterClient(handle));

                return observable;
            }
            catch
            {
                _qxdm2.UnregisterClient(handle);
                throw;
            }
        }
        #endregion
    }
}
