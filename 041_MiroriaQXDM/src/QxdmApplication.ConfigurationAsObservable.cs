using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;

namespace Miroria.QXDM
{
    public partial class QxdmApplication
    {
        /// <summary>
        /// The automation type to create instead of the registered "QXDM.Application" (null uses
        /// the ProgID).
        /// </summary>
        public static Type ApplicationType { get; set; }

        /// <summary>Gets or sets the qxdm_pcap_export tool that StartIsfMerge runs.</summary>
        public string PcapExportPath
        {
            get { return _pcapExportPath; }
            set { _pcapExportPath = value; }
        }

        /// <summary>
        /// Returns an observable which saves the items QXDM has collected to an item store (.isf) file.
        /// </summary>
        /// <param name="path">The .isf file to write.</param>
        /// <param name="timeout">The timeout for this operation.</param>
        /// <param name="scheduler">The scheduler to use to run this operation.</param>
        /// <param name="cancellation">The token to use to cancel this operation</param>
        public IObservable<Unit> SaveAsObservable(string path, TimeSpan? timeout = null, IScheduler scheduler = null, CancellationTokenSource cancellation = null)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            return RunAsObservable(() => _qxdm.SaveItemStore(path), timeout, scheduler, cancellation);
        }

        /// <summary>
        /// Returns an observable which loads a QXDM configuration (.dmc) file and then shows or
        /// hides the application window.
        /// </summary>
        /// <param name="path">The configuration file to load.</param>
        /// <param name="visible">Sets whether the application window is visible afterwards.</param>
        /// <param name="timeout">The timeout for this operation.</param>
        /// <param name="scheduler">The scheduler to use to run this operation.</param>
        /// <param name="cancellation">The token to use to cancel this operation</param>
        public IObservable<Unit> LoadConfigurationAsObservable(string path, bool visible, TimeSpan? timeout = null, IScheduler scheduler = null, CancellationTokenSource cancellation = null)
        {
            return RunAsObservable(() =>
            {
                _qxdm.LoadConfig(path);
                Visible = visible;
            }, timeout, scheduler, cancellation);
        }

        private static IObservable<Unit> RunAsObservable(Action action, TimeSpan? timeout, IScheduler scheduler, CancellationTokenSource cancellation)
        {
            if (scheduler == null)
            {
                scheduler = Scheduler.Immediate;
            }

            var result = Observable.Create<Unit>(
                    observer =>
                    {
                        var composite = cancellation == null
                            ? new CompositeDisposable()
                            : new CompositeDisposable(new CancellationDisposable(cancellation));
                        if (cancellation != null)
                        {
                            cancellation.Token.Register(composite.Dispose);
                        }

                        var internalResource = scheduler.Schedule(() =>
                        {
                            if (composite.IsDisposed)
                            {
                                observer.OnCompleted();
                                return;
                            }

                            try
                            {
                                action();
                                observer.OnNext(Unit.Default);
                            }
                            catch (Exception exception)
                            {
                                observer.OnError(exception);
                                return;
                            }

                            observer.OnCompleted();
                        });
                        composite.Add(internalResource);
                        return composite;
                    });

            if (!timeout.HasValue)
            {
                return result;
            }
            return result.Timeout(timeout.Value);
        }
    }
}
