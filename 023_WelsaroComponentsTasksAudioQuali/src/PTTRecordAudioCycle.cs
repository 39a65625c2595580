/*
 * Receiving side of a push-to-talk cycle. Start only subscribes to the channel's PTT events and
 * arms a talk-burst wait timer. Recording through the base cycle begins on the first
 * TARGET_FIRST_PKT_RCVD event, together with a one-shot 12-second timer. The cycle stops when both
 * that timer has fired and TALK_BURST_ENDED has arrived, in either order. It also stops at once on
 * a dropped call, or when no first packet arrives within the wait time. Every stop signals
 * PttWorkItemFinished.
 */
using System;
using System.Threading;
using log4net;
using Welsaro.Components.MOS;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.PTT;
using Welsaro.Components.WaveData;
using Miroria.Components.Shared;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class PTTRecordAudioCycle : RecordAudioCycle
    {
        #region Private Static Readonly Fields
        private static readonly ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof (PTTRecordAudioCycle).Name));
        #endregion

        #region Private Static Const Fields
        /// <summary>
        /// Used when the device is not yet in a call: 45 s compared with 40 s for a device already
        /// in a call.
        /// </summary>
        private const Int32 NEW_CALL_TALK_BURST_WAIT_TIME_MS = 45000;
        private const Int32 TALK_BURST_WAIT_TIME_MS = 40000;
        #endregion

        #region Private Fields
        private Timer _cycleTimer;
        /// <summary>
        /// Set when the 12-second recording timer fires. TALK_BURST_ENDED checks it to decide
        /// whether to stop.
        /// </summary>
        private bool _cycleTimerCompleted;
        private Boolean _gotFirstPacket;
        private PTTAudioQualityChannel _pttChannel;
        /// <summary>
        /// May be set before or after recording starts. OnCycleTimerComplete reads it to decide
        /// whether to stop.
        /// </summary>
        private Boolean _talkburstEnded;
        private Timer _talkburstWaitTimer;
        #endregion

        #region Public Constructors
        /// <summary>
        /// The 12 passed to the base matches the 12-second timer in StartRecording. _pttChannel is
        /// null if the channel is not a PTTAudioQualityChannel.
        /// </summary>
        public PTTRecordAudioCycle(Object scoringLock, IAudioQualityChannel audioChannel, DateTime timeStampUTC, UInt32 cycleNumber, String referenceFilePath)
            : base(scoringLock, audioChannel, timeStampUTC, cycleNumber, 12)
        {
            ReferenceFilePath = referenceFilePath;
            _pttChannel = audioChannel as PTTAudioQualityChannel;
        }


        #endregion

        #region Public Event Handlers

        /// <summary>
        /// base.Start is not called here. It runs from StartRecording once the first packet
        /// arrives, so the base duration timer starts with the audio.
        /// </summary>
        public override void Start()
        {
            _pttChannel.PTTEventRx += OnPTTEvent;
            AudioQualityChannel.Status = "Waiting for first audio packet";
            StartTalkburstTimer();
        }

        private void StartRecording()
        {
            //Collect for cycleLengthSeconds:
            base.Start();

            // One-shot timer: it fires after 12 000 ms and never repeats.
            _cycleTimer = new Timer(OnCycleTimerComplete, null, 12 * 1000, Timeout.Infinite);
        }

        /// <summary>
        /// If the talk burst has already ended, the cycle stops here. Otherwise the later
        /// TALK_BURST_ENDED event stops it.
        /// </summary>
        private void OnCycleTimerComplete(object data)
        {
            StopCycleTimer();
            _cycleTimerCompleted = true;
            if (_talkburstEnded)
            {
                Stop(false);
            }
        }

        /// <summary>
        /// Can be reached from either timer thread or from a device event. Both timers are disposed
        /// before base.Stop raises WorkItemFinished.
        /// </summary>
        public override void Stop(bool stoppedExternally)
        {
            _pttChannel.PTTEventRx -= OnPTTEvent;
            StopTalkburstTimer();
            StopCycleTimer();
            base.Stop(stoppedExternally);

            PttWorkItemFinished.OnNext(true);
        }

        #endregion

        #region Private Event Handlers

        private void OnPTTEvent(object sender, PTTEventArgs e)
        {
            switch (e.EventType)
            {
                case PTTEvent.TARGET_FIRST_PKT_RCVD:
                    // Repeated first-packet events are ignored, so recording and its timer start
                    // only once.
                    if (!_gotFirstPacket)
                    {
                        _gotFirstPacket = true;
                        StopTalkburstTimer();
                        StartRecording();
                    }
                    break;
                case PTTEvent.TALK_BURST_ENDED:
                    _talkburstEnded = true;
                    // If the first packet has not arrived, this only sets the flag. The talk-burst
                    // timeout still decides the outcome.
                    if (_gotFirstPacket && _cycleTimerCompleted)
                    {
                        Stop(false);    //PTT is assumed to have been released
                    }
                    break;
                case PTTEvent.CALL_DROPPED:
                    _pttChannel.Status = "PTT call ended";
                    // A dropped call is recorded as a CALL_ENDED error. The cast needs the event
                    // to carry a timestamp.
                    LogPTTError(PTTEvent.CALL_ENDED, (DateTime)e.TimeStampUTC);
                    Stop(false);    //PTT is assumed to have been released
                    break;
            }
        }

        #endregion

        #region Private Methods

        private void LogPTTError(PTTEvent eventType, DateTime timeStampUTC)
        {
            _pttChannel.LogPTTEvent(_pttChannel.PTTDevice.Address, eventType, true, timeStampUTC);
        }

        private void StartTalkburstTimer()
        {
            StopTalkburstTimer();
            Int32 dueTime = TALK_BURST_WAIT_TIME_MS;
            // Example: a device already in a call waits 40 000 ms, and one that is not waits 45
            // 000 ms.
            if (!_pttChannel.PTTDevice.IsInCall)
            {
                dueTime = NEW_CALL_TALK_BURST_WAIT_TIME_MS;
            }
            _talkburstWaitTimer = new Timer(OnTalkburstTimeout, null, dueTime, Timeout.Infinite);
        }

        private void StopTalkburstTimer()
        {
            if (_talkburstWaitTimer != null)
            {
                _talkburstWaitTimer.Dispose();
                _talkburstWaitTimer = null;
            }
        }

        private void StopCycleTimer()
        {
            // Get rid of cycle timer if running
            if (_cycleTimer != null)
            {
                _cycleTimer.Dispose();
                _cycleTimer = null;
            }
        }

        /// <summary>
        /// This timer is disposed when the first packet arrives, so it fires only if no packet came
        /// in time.
        /// </summary>
        private void OnTalkburstTimeout(object data)
        {
            LogPTTError(PTTEvent.TALK_BURST_TIMEOUT, SharedCompnentInfo.Instance.NomadDateTimeUtc);
            LogTo.Warn("Talkburst timeout");
            StopTalkburstTimer();
            Stop(false);
        }

        #endregion
    }
}
