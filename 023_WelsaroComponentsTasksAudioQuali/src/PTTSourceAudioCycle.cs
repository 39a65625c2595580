/*
 * Sending side of a push-to-talk cycle. Start creates a PTTSourceController, starts it with the
 * start delay and the descriptor's target, and listens for ReadyToSendAudio and Error. When the
 * controller is ready, it is disposed and the base source cycle starts along with a one-shot
 * 10-second timer. When that timer fires, PTT is released and the cycle stops. A dropped call or a
 * controller error stops the cycle early. An interlocked flag makes Stop's body run once per
 * Start; the body ends playback and signals PttWorkItemFinished.
 */
using System;
using System.Threading;
using log4net;
using Welsaro.Components.MOS;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.PTT;
using Miroria.Components.Shared;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.Tasks.AudioQuality.Model.PTT;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class PTTSourceAudioCycle : SourceAudioCycle
    {
        #region Private Static Readonly Fields
        private static readonly ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof (PTTSourceAudioCycle).Name));

        #endregion

        #region Private Fields
        private Timer _cycleTimer;

        private PTTAudioQualityChannel _pttChannel;
        private AQPTTTaskDescriptor _pttTaskDescriptor;

        private PTTSourceController _sourceController;
        /// <summary>
        /// Passed to the controller on each Start.
        /// </summary>
        private UInt32 _startDelaySeconds;
        /// <summary>
        /// True only while StopSourceController runs. Start returns without doing anything during
        /// that window.
        /// </summary>
        private bool _stopping;
        /// <summary>
        /// Set to 0 by Start and swapped to 1 by the first Stop. Because the swap is atomic,
        /// concurrent stops from the timer, a controller error or a call drop run the body once.
        /// </summary>
        private int _stopped;
        #endregion

        #region Public Constructors
        public PTTSourceAudioCycle(object scoringLock, IAudioQualityChannel audioChannel, DateTime timeStampUTC, UInt32 cycleNumber, String sourceFilePath,
            UInt32 startDelaySeconds, ScoreModel scoreModel)
            : base(scoringLock, false, audioChannel, timeStampUTC, cycleNumber, null, null, 10)
        {
            _startDelaySeconds = startDelaySeconds;
            _pttChannel = audioChannel as PTTAudioQualityChannel;
            _pttTaskDescriptor = _pttChannel.TaskDescriptor as AQPTTTaskDescriptor;
        }

        public override void Start()
        {
            if (_stopping)
            {
                return;
            }
            try
            {
                if (_stopping)
                {
                    return;
                }
                // Resets the guard so a cycle that is started again can also be stopped again.
                Interlocked.Exchange(ref _stopped, 0);
                _sourceController = new PTTSourceController(_pttChannel, null);
                _sourceController.StartSourceProcess(_startDelaySeconds, _pttTaskDescriptor.Target);
                _sourceController.ReadyToSendAudio += OnReadyToSendAudio;
                _sourceController.Error += OnControllerError;
                _pttChannel.PTTEventRx += OnPTTEvent;
            }
            catch (Exception ex)
            {
                // Start-up failures are logged and not rethrown, so the caller sees Start return
                // normally.
                LogTo.Error("start", ex);
            }
        }

        private void OnReadyToSendAudio(object sender, EventArgs e)
        {
            // The controller is disposed before sourcing starts, so it raises no further events
            // during the cycle.
            StopSourceController();
            StartSourcing();
        }

        private void OnControllerError(object sender, EventArgs e)
        {
            Stop(false);
        }

        #endregion

        #region Public Event Handlers

        public override void Stop(bool stoppedExternally)
        {
            // Example: the timer callback and a CALL_DROPPED event both call Stop. The first swap
            // returns 0 and continues, and the second returns 1 and exits.
            if (Interlocked.Exchange(ref _stopped, 1) == 1)
            {
                return;
            }
            // Takes the timer and clears the field in one step, so the timer is disposed by one
            // caller only.
            var timer = Interlocked.Exchange(ref _cycleTimer, null);
            if (timer != null)
            {
                timer.Dispose();
            }
            StopSourceController();

            _pttChannel.PTTEventRx -= OnPTTEvent;
            // Source playback on the audio channel is turned off before the base cycle stops.
            AudioQualityChannel.AudioChannel.PlaySourceFile(false);
            base.Stop(stoppedExternally);

            PttWorkItemFinished.OnNext(true);
        }

        #endregion

        #region Private Methods

        private void StartSourcing()
        {
            base.Start();
            var timerCallback = new TimerCallback(TimerCallback);
            // One-shot timer: PTT is released 10 000 ms after sourcing begins.
            _cycleTimer = new Timer(timerCallback, null, 10 * 1000, Timeout.Infinite);
        }

        private void OnPTTEvent(object sender, PTTEventArgs e)
        {
            // Events marked as errors are ignored, so only a successful CALL_DROPPED stops the
            // cycle here.
            if (e.HasError)
            {
                return;
            }

            switch (e.EventType)
            {
                case PTTEvent.CALL_DROPPED:
                    LogPTTError(PTTEvent.CALL_ENDED, e.TimeStampUTC);
                    _pttChannel.Status = "PTT call ended";
                    Stop(false);
                    break;
            }
        }

        private void LogPTTError(PTTEvent eventType, DateTime timeStampUTC)
        {
            _pttChannel.LogPTTEvent(_pttChannel.PTTDevice.Address, eventType, true, timeStampUTC);
        }

        private void TimerCallback(object data)
        {
            // A stop may have happened between the timer firing and this check. In that case PTT
            // is not released here and Stop is not repeated.
            if (Thread.VolatileRead(ref _stopped) == 1)
            {
                return;
            }
            LogMessage("Requesting PTT Up");
            _pttChannel.Status = "Requesting PTT Up";
            _pttChannel.RequestPTTUp();
            Stop(false);
        }

        /// <summary>
        /// Handlers are detached before disposal. Any exception from disposal is swallowed so that
        /// Stop continues.
        /// </summary>
        private void StopSourceController()
        {
            _stopping = true;
            try
            {
                if (_sourceController != null)
                {
                    _sourceController.ReadyToSendAudio -= OnReadyToSendAudio;
                    _sourceController.Error -= OnControllerError;
                    _sourceController.Dispose();
                    _sourceController = null;
                }
            }
            catch
            {
            }
            _stopping = false;
        }
        #endregion
    }
}
