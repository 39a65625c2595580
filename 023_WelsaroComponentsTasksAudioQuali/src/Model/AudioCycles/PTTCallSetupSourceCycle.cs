/*
 * Runs the source side of a PTT call-setup cycle. Start points the channel at a latency reference
 * file and has a PTTSourceController set up the call to the descriptor's target. When the
 * controller reports it is ready, the cycle disposes it, plays the source file, starts the base
 * cycle and arms a one-shot timer for the cycle length. When the timer fires, playback stops and
 * RequestPTTUp is sent. The cycle then stops at once, or on CALL_ENDED when _waitForCallToEnd is
 * set.
 */
using System;
using System.Threading;
using log4net;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.Tasks.AudioQuality.Model.PTT;

namespace Welsaro.Components.Tasks.AudioQuality.Model.AudioCycles
{
    public class PTTCallSetupSourceCycle : PTTCallSetupCycleBase
    {
        const string PTT_LATENCY_FILE_NAME = "ptt_latency_ref_with_noise.wav";
        const uint LATENCY_WAIT_TIME_SECONDS = 4;
        uint _cycleDurationSeconds;
        PTTSourceController _sourceController;
        Timer _sourceTimer;
        PTTAudioQualityChannel _targetChannel;
        AQPTTTaskDescriptor _taskDescriptor;
        bool _waitForCallToEnd;


        public PTTCallSetupSourceCycle(PTTAudioQualityChannel pttChannel, uint cycleNumber, uint durationSeconds, bool waitForCallToEnd)
            : base(pttChannel, cycleNumber, durationSeconds)
        {
            _taskDescriptor = pttChannel.TaskDescriptor as AQPTTTaskDescriptor;
            // The target channel is looked up by the descriptor's ExternalDeviceChannelIndex and
            // handed to the source controller together with this channel.
            _targetChannel = (PTTAudioQualityChannel)PTTChannel.TaskManager.GetChannelByIndex(_taskDescriptor.ExternalDeviceChannelIndex);
            _sourceController = new PTTSourceController(pttChannel, _targetChannel);
            _waitForCallToEnd = waitForCallToEnd;
            _cycleDurationSeconds = durationSeconds;
        }

        public override void Start()
        {
            string sourceFilePath = FileHelpers.GetAudioFilePath(PTT_LATENCY_FILE_NAME);

            if (!string.IsNullOrEmpty(sourceFilePath))
            {
                PTTChannel.AudioChannel.SourceFilePath = sourceFilePath;
            }

            _sourceController.ReadyToSendAudio += OnReadyToSendAudio;
            _sourceController.Error += OnPTTSourceError;

            uint callWaitTime = _taskDescriptor.RedialWaitTimeSeconds;

            // Waiting for the call to end uses the descriptor's redial wait; otherwise the
            // controller gets the fixed 4-second latency wait.
            if (!_waitForCallToEnd)
            {
                callWaitTime = LATENCY_WAIT_TIME_SECONDS;
            }

            _sourceController.StartSourceProcess(callWaitTime, _taskDescriptor.Target);
        }

        void OnPTTEventRx(object sender, Welsaro.Components.PTT.PTTEventArgs e)
        {
            if (e.HasError)
            {
                return;
            }

            PTTEvent pttEvent = e.EventType;

            switch (pttEvent)
            {
                case PTTEvent.CALL_ENDED:
                    Stop();
                    break;
            }
        }


        public override void Stop()
        {
            PTTChannel.PTTEventRx -= OnPTTEventRx;

            // Interlocked.Exchange takes the timer and nulls the field in one step. If Stop is
            // reached from several paths (timer, call-ended event, controller error), only one
            // caller disposes the timer.
            Timer sourceTimer = Interlocked.Exchange(ref _sourceTimer, null);
            if (sourceTimer != null)
            {
                sourceTimer.Dispose();
            }

            StopSourceController();
            base.Stop();
        }

        void OnPTTSourceError(object sender, EventArgs e)
        {
            Stop();
        }

        void OnReadyToSendAudio(object sender, EventArgs e)
        {
            // PTT events are watched only from here on, so a CALL_ENDED before audio starts does
            // not stop this cycle.
            PTTChannel.PTTEventRx += OnPTTEventRx;

            StopSourceController();
            PTTChannel.Status = "Sourcing Audio";
            PTTChannel.AudioChannel.PlaySourceFile(true);

            base.Start();

            // Timeout.Infinite disables repeats, so a 30-second cycle fires once after 30000 ms.
            _sourceTimer = new Timer(SourceTimerCallback, null, _cycleDurationSeconds * 1000, Timeout.Infinite);
        }

        void SourceTimerCallback(object data)
        {
            PTTChannel.Status = "Waiting for target to end call";
            PTTChannel.AudioChannel.PlaySourceFile(false);
            PTTChannel.RequestPTTUp();

            // When waiting for the call to end, Stop comes instead from the CALL_ENDED handler.
            if (!_waitForCallToEnd)
            {
                Stop();
            }
        }

        /// <summary>
        /// Can be called repeatedly: after the first call the null check returns, and any exception
        /// from unsubscribing or Dispose is swallowed.
        /// </summary>
        void StopSourceController()
        {
            try
            {
                if (_sourceController == null)
                {
                    return;
                }

                _sourceController.ReadyToSendAudio -= OnReadyToSendAudio;
                _sourceController.Error -= OnPTTSourceError;
                _sourceController.Dispose();
                _sourceController = null;
            }
            catch { }
        }
    }
}
