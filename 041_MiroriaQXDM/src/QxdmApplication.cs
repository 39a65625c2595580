namespace Miroria.QXDM {
  using System;
  using System.Collections.Concurrent;
  using System.Reactive.Concurrency;
  using System.Reactive.Linq;
  using System.Reactive.Disposables;
  using System.Reactive.Subjects;
  using System.Threading;
  using Humanizer;
  using log4net;
  using System.Diagnostics;
  using System.Linq;
  using MoreLinq;
  using Extensions;

  /// <summary>Represents the QXDM application</summary>
  public partial class QxdmApplication {
    private dynamic _qxdm;
    private dynamic _qxdm2;
    private string _pcapFilepath;

    /// <summary>Gets the app version string</summary>
    public dynamic AppVersion {
      get { return _qxdm.AppVersion; }
    }

    /// <summary>Gets the remaining license days.</summary>
    public dynamic LicenseDaysLeft {
      get { return _qxdm.LicenseDaysLeft; }
    }

    /// <summary>Gets a value indicating whether the QXDM instance is connected.</summary>
    public bool Connected {
      get { return ConnectionState == ServerState.Connected; }
    }

    /// <summary>Gets or sets the COM port number.</summary>
    public short ComPort {
      get { return _qxdm == null ? (short)-1 : (short)_qxdm.COMPort; }
      set { _qxdm.COMPort = value; }
    }

    /// <summary>Gets the state of the connection.</summary>
    public ServerState ConnectionState {
      get { return _qxdm2 == null ? ServerState.Error : (ServerState)_qxdm2.GetServerState(); }
    }

    /// <summary>Gets or sets a value indicating whether QXDM is visible.</summary>
    public bool Visible {
      get { return _qxdm.Visible; }
      set { _qxdm.Visible = value; }
    }

    /// <summary>Provides an instance of the QXDM application by the specified parameters.</summary>
    /// <param name="timeout">The timeout.</param>
    /// <param name="scheduler">The scheduler.</param>
    /// <param name="cancellation">The cancellation.</param>
    /// <returns>An instance of the QXDM application.</returns>
    public static QxdmApplication Load(TimeSpan? timeout = null, IScheduler scheduler = null, CancellationTokenSource cancellation = null) {
      try {
        // Blocks until loading yields an instance; failures are logged and rethrown with their
        // stack intact.
        return LoadAsObservable(false, timeout, scheduler, cancellation).Wait();
      } catch (Exception) {
        LogTo.Warn(" QXDM failed to load");
        throw;
      }
    }

    private string _pcapExportPath =
        "C:\\dev\\Miroria QXDM\\trunk\\Miroria.QXDM.Merge\\lib\\qxdm_pcap_export.exe";

    private QxdmApplication(dynamic qxdmInstance, bool bVisible = false) {
      _qxdm = qxdmInstance;
      // ConnectionState and PacketsCollected read only this second interface.
      _qxdm2 = _qxdm.GetIQXDM2();
      Visible = bVisible;
      LogTo.Info("Loaded QXDM");
    }

    /// <summary>
    /// Leaves both instances null, so ComPort reads -1 and ConnectionState reads Error.
    /// </summary>
    public QxdmApplication() {
    }

    /// <summary>Extracts and stores the processes spawned by QXDM in Job object processes.</summary>
    /// <returns>IDisposable.</returns>
    private static IDisposable TrackQxdmProcesses() {
      // Polls every 50 ms. Processes already recorded are excluded by Id, so each live QXDM
      // process is recorded and its handle added to KillAllQxdm only once.
      return Observable.Interval(50.Milliseconds(), TaskPoolScheduler.Default)
        .Select(_ => Process.GetProcessesByName("QXDM").Where(process => !process.HasExited))
        .Select(processes => processes.ExceptBy(HiddenQxdmProcesses, process => process.Id))
        .Where(processes => processes.Any())
        .Subscribe(qxdmProcesses => {
          foreach (var process in qxdmProcesses) {
            HiddenQxdmProcesses.Add(process);
            KillAllQxdm.AddProcess(process.Handle);
          }
        });
    }
    /// <summary>
    /// Provides a <see cref="IConnectableObservable{TSource}" /> that when subscribed to reports
    /// the number of items collected since the previous check, at a 500ms interval.
    /// </summary>
    /// <param name="scheduler">The scheduler to use for monitoring the QXDM instance. (Default: TaskPoolScheduler) </param>
    /// <param name="cancellation">The cancellation token to end the monitoring process.</param>
    /// <returns>The number of newly collected items per interval.</returns>
    public IConnectableObservable<ulong> PacketsCollected(IScheduler scheduler = null, CancellationTokenSource cancellation = null) {
      scheduler = scheduler ?? TaskPoolScheduler.Default;

      // Replay makes this connectable: polling starts only on Connect, and late subscribers
      // receive every earlier delta.
      return Observable.Create<ulong>(observer => {
        var composite = cancellation != null
                          ? new CompositeDisposable(new CancellationDisposable(cancellation))
                          : new CompositeDisposable();
        if (cancellation != null) {
          // Cancelling disposes the composite, which ends the polling loop.
          cancellation.Token.Register(composite.Dispose);
        }
        var scheduledDispose = scheduler.Schedule(() => {
          ulong lastCount = 0;
          while (!composite.IsDisposed) {
            // Sleeps 500 ms (one second halved), so disposal stops the loop within one interval.
            Thread.Sleep((1.Seconds().TotalMilliseconds / 2d).Milliseconds());
            if (_qxdm2 != null) {
              try {
                ulong itemCount = _qxdm2.GetItemCount();
                // After the count drops, for example when the log is cleared, restart from zero so
                // the unsigned subtraction cannot wrap. Last 500 and now 20 reports 20.
                if (lastCount > itemCount) {
                  lastCount = 0;
                }
                // The first reading reports the whole count, since lastCount starts at zero.
                observer.OnNext(itemCount - lastCount);
                lastCount = itemCount;
              } catch (Exception) {
                LogTo.Warn(" Failed to obtain item count");
              }
            }
          }
        });
        composite.Add(scheduledDispose);

        return composite;
      }).Replay();
    }
  }
}
