using log4net;
using Miroria.Extensions.ReactiveExtensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;

namespace Miroria.QXDM
{
    public partial class QxdmApplication
    {
        /// <summary>
        /// Enables the interfaces for the given interface IDs.
        /// These are typically generated from the <see cref="QueryInterfaces"/> method.
        /// </summary>
        public bool EnableInterfaces1(IEnumerable<Int32> interfaceIds)
        {
            LogTo.Info("Sending Interfaces to COM port");
            foreach (var interfaceId in interfaceIds)
            {
                try
                {
                    LogTo.Info($"Sending InterfaceId :{interfaceId}");
                    dynamic _reply = this.SendRequest(
                        "Data/DPL Set Interface Logging Request",
                        $"{interfaceId} 2 0 1 {interfaceId} 0x00 0 0 0 0 0 1 {interfaceId} 0x00 0 1 0 0",
                        null);

                    // A null reply skips the interface without logging a failure.
                    if (_reply == null)
                    {
                        continue;
                    }

                    string replyString = _reply.GetItemParsedText();
                    LogTo.Debug(replyString);

                    // The reply echoes the interface ID at offset 0; a mismatch is not logged.
                    var confirmation = _reply.GetItemFieldValue(2, 8, 0, false);

                    if (confirmation == interfaceId)
                        LogTo.InfoFormat("Successfully enabled Interface {0}", interfaceId);
                }
                catch (Exception)
                {
                    // Each interface fails on its own, so one error does not stop the remaining
                    // IDs from being sent.
                    LogTo.ErrorFormat("Unable to enable interface {0}", interfaceId);
                }

            }
            // This returns true even if every interface failed; results appear only in the log.
            return true;
        }

        /// <summary>
        /// Clears any interfaces on the phone for QXDM.
        /// </summary>
        public object ResetInterfaces()
        {
            try
            {
                return this.SendRequest("Data/DPL Reset Request", null, null);
            }
            catch (Exception)
            {
                LogTo.Info("Failed to reset interfaces");
                // Null signals a failed reset; otherwise the raw reply object is returned.
                return null;
            }
        }

        /// <summary>
        /// Queries for the interfaces supported by the phone.
        /// </summary>
        public IEnumerable<Int32> QueryInterfaces()
        {
            dynamic _reply = this.SendRequest("Data/DPL Get Supported Interface Name IDs Request", null, null);

            // Field offset 0 holds the count of supported interfaces, and the IDs follow it.
            dynamic _replyData = _reply.GetItemFieldValue(2, 8, 0, false);

            List<Int32> _supportedInterfaces = new List<int>();

            UInt32 i = 0;
            // If the count is 0 the list stays empty; unlike the other requests here, exceptions
            // are not caught.
            while(i < _replyData)
            {
                // Entry i is read at offset 8 * (i + 1), so the first ID is at 8, the second at
                // 16, and so on.
                dynamic _supportedInterface = _reply.GetItemFieldValue(2, 8, 8 * (i + 1), false);
                _supportedInterfaces.Add(_supportedInterface);
                i++;
            }

            return _supportedInterfaces;
        }

        /// <summary>
        /// Makes a call to the given phone number.
        /// </summary>
        /// <param name="phoneNumber">The phone number to call.</param>
        public void MakeCall(string phoneNumber)
        {
            // The number is prefixed with its length, e.g. "12345" sends "5 12345 0".
            this.SendRequest("Call Origination Request", $"{phoneNumber.Length} {phoneNumber} 0", null);
        }

        /// <summary>
        /// Ends the current call.
        /// </summary>
        public void EndCall()
        {
            this.SendRequest("Call Termination Request", null, null);
        }

        /// <summary>
        /// Returns an observable which can be used to load a QXDM application instance.
        /// </summary>
        /// <param name="visible">Sets whether the application window is visible when ready.</param>
        /// <param name="timeout">Specifies the amount of time to wait for QXDM to load before timing out.</param>
        /// <param name="scheduler">Specifies the scheduler with which to load QXDM.</param>
        /// <param name="cancellation">The token to use to cancel loading of QXDM.</param>
        public static IObservable<QxdmApplication> LoadAsObservable(bool visible, TimeSpan? timeout = null, IScheduler scheduler = null, CancellationTokenSource cancellation = null)
        {
            if (cancellation != null && cancellation.IsCancellationRequested)
            {
                // This returns null rather than an observable, so callers must check for null
                // before subscribing.
                return null;
            }

            // Set a default scheduler if one wasn't provided
            if (scheduler == null)
            {
                // The immediate scheduler runs the loader synchronously on the subscribing thread,
                // inside Subscribe.
                scheduler = Scheduler.Immediate;
            }

            // Track any existing QXDM instances in order to kill ones that we create
            var _trackedInstances = TrackQxdmProcesses();

            var _observable = Observable.Create<QxdmApplication>(
                                    observer =>
                                    {
                                        // The token is checked again at subscription time because
                                        // cancellation can happen between building the observable
                                        // and subscribing to it.
                                        if (cancellation != null && cancellation.IsCancellationRequested)
                                        {
                                            // If we have been cancelled, return an empty disposable
                                            observer.OnCompleted();
                                            return Disposable.Empty;
                                        }

                                        var _composite = new CompositeDisposable();
                                        if (cancellation != null)
                                        {
                                            _composite.Add(new CancellationDisposable(cancellation));
                                            // If the token is already cancelled, Register runs
                                            // this callback at once, so the IsDisposed check below
                                            // catches a cancel that lands during setup.
                                            cancellation.Token.Register(_composite.Dispose);
                                        }
                                        if (_composite.IsDisposed)
                                        {
                                            // If we have been cancelled, return an empty disposable
                                            observer.OnCompleted();
                                            return Disposable.Empty;
                                        }
                                        var _loader = scheduler.Schedule(() =>
                                        {
                                            // If we have been cancelled, return an empty disposable
                                            if (_composite.IsDisposed)
                                            {
                                                observer.OnCompleted();
                                                return;
                                            }

                                            // Get the type of QXDM
                                            Type _qxdmType = ApplicationType ?? Type.GetTypeFromProgID("QXDM.Application");
                        
                                            // This is checked again after the ProgID lookup, so no
                                            // instance is created once cancellation has disposed
                                            // the composite.
                                            if (_composite.IsDisposed)
                                            {
                                                observer.OnCompleted();
                                                return;
                                            }

                                            // Try to create an instance of the application
                                            dynamic _instance;
                                            try
                                            {
                                                // GetTypeFromProgID returns null for an unregistered
                                                // ProgID, and CreateInstance then throws, so that
                                                // case also reaches OnError.
                                                _instance = Activator.CreateInstance(_qxdmType);
                                            }
                                            catch(Exception ex)
                                            {
                                                observer.OnError(ex);
                                                observer.OnCompleted();
                                                return;
                                            }

                                            // If we got something, send it to the observer
                                            if (_instance != null)
                                            {
                                                observer.OnNext(new QxdmApplication(_instance, visible));
                                            }
                                            else
                                            {
                                                observer.OnError(new Exception("Failed to create QXDM instance"));
                                            }
                                            observer.OnCompleted();
                                        });
                                        _composite.Add(_loader);

                                        return _composite;
                                    });
            if (timeout.HasValue)
            {
                // Timeout fails the sequence with a TimeoutException if no value arrives within
                // the window.
                _observable = _observable.Timeout(timeout.Value);
            }
            // Finally runs on completion, error, timeout or unsubscribe, so the tracked QXDM
            // processes are always released whichever way loading ends.
            return _observable.Finally(_trackedInstances.Dispose);
        }

        /// <summary>
        /// Returns an observable which can be used to connect to QXDM on the given COM port.
        /// </summary>
        /// <param name="port">The COM port to connect to.</param>
        /// <param name="connectionCheckAttempts">The number of times to retry connection to QXDM.</param>
        /// <param name="timeout">The timeout for this operation.</param>
        /// <param name="scheduler">The scheduler to use to run this operation.</param>
        /// <param name="cancellation">The token to use to cancel this operation</param>
        public IObservable<bool> ConnectAsObservable(Int16 port, Int32 connectionCheckAttempts = 5, TimeSpan? timeout = null, IScheduler scheduler = null, CancellationTokenSource cancellation = null)
        {
            // An existing connection returns true at once and leaves ComPort unchanged.
            if (this.Connected)
            {
                return Observable.Return<bool>(true);
            }

            // If a scheduler was not passed, provide the default implementation
            if (scheduler == null)
            {
                scheduler = Scheduler.Immediate;
            }

            // Set the COM port
            this.ComPort = port;

            var _observable = Observable.Create<bool>(observer =>
            {
                var _composite = new CompositeDisposable();
                if (cancellation != null)
                {
                    _composite.Add(new CancellationDisposable(cancellation));
                    cancellation.Token.Register(_composite.Dispose);
                }
                var _scheduler = scheduler.Schedule(
                    () =>
                    {
                        if (_composite.IsDisposed)
                        {
                            observer.OnNext(false);
                            observer.OnCompleted();
                        }

                        if (this.Connected)
                        {
                            this.ComPort = port;
                            observer.OnNext(Connected);
                            observer.OnCompleted();
                            return;
                        }

                        if (_composite.IsDisposed)
                        {
                            observer.OnNext(false);
                            observer.OnCompleted();
                        }

                        // This error makes the retry wrapper resubscribe and recheck Connected;
                        // the delay function ignores the attempt number and always waits 1 second.
                        observer.OnError(new Exception("Not connected"));
                        if (_composite.IsDisposed)
                        {
                            observer.OnCompleted();
                        }
                        return;
                    });

                _composite.Add(_scheduler);
                return _composite;
            });

            // Make sure that the connection was successful
            var _observableWithRetries = _observable.RetryWithBackoffStrategy(
                    connectionCheckAttempts,
                    i => TimeSpan.FromSeconds(1));

            // The timeout wraps the retried sequence, so it bounds all attempts and their 1 second
            // delays together.
            if (timeout.HasValue == false)
            {
                return _observableWithRetries;
            }
            // Add a timeout
            return _observableWithRetries.Timeout(timeout.Value);
        }

        /// <summary>
        /// Returns an observable which can be used to disconnect from QXDM if connected.
        /// </summary>
        public IObservable<bool> DisconnectAsObservable(Int32 connectionCheckAttempts = 5, TimeSpan? timeout = null, IScheduler scheduler = null, CancellationTokenSource cancellation = null)
        {
            if (this.Connected != true)
            {
                return Observable.Return<bool>(true);
            }

            // If a scheduler was not passed, provide the default implementation
            if (scheduler == null)
            {
                scheduler = Scheduler.Immediate;
            }

            // ComPort is cleared when this method is called; the scheduled check only observes
            // whether Connected has become false.
            this.ComPort = 0;

            var _observable = Observable.Create<bool>(observer =>
            {
                var _composite = new CompositeDisposable();
                if (cancellation != null)
                {
                    _composite.Add(new CancellationDisposable(cancellation));
                    cancellation.Token.Register(_composite.Dispose);
                }
                var _scheduler = scheduler.Schedule(
                    () =>
                    {
                        if (_composite.IsDisposed)
                        {
                            observer.OnNext(false);
                            observer.OnCompleted();
                        }

                        if (Connected != true)
                        {
                            // Connected is false on this path, so this always emits true.
                            observer.OnNext(!Connected);
                            observer.OnCompleted();
                            return;
                        }

                        if (_composite.IsDisposed)
                        {
                            observer.OnNext(false);
                            observer.OnCompleted();
                        }

                        // This error is what drives the retries until Connected reads false or the
                        // attempts run out.
                        observer.OnError(new Exception("Not disconnected"));
                        if (_composite.IsDisposed)
                        {
                            observer.OnCompleted();
                        }
                        return;
                    });

                _composite.Add(_scheduler);
                return _composite;
            });

            // Make sure that the disconnection was successful
            var _observableWithRetries = _observable.RetryWithBackoffStrategy(
                    connectionCheckAttempts,
                    i => TimeSpan.FromSeconds(1));

            if (timeout.HasValue == false)
            {
                return _observableWithRetries;
            }
            // Add a timeout
            return _observableWithRetries.Timeout(timeout.Value);
        }
    }
}
