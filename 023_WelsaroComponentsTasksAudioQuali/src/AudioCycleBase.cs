/*
 * Runs one timed audio cycle for a quality channel. The constructor copies the source and
 * reference paths from the channel's task descriptor and sets the remaining time to the cycle
 * length. Start raises WorkItemStarted and starts a 100 ms periodic timer. Each tick subtracts the
 * measured elapsed time from the remaining seconds and adds it to the actual duration. When the
 * remaining time reaches zero, DurationTimerComplete is raised once and the actual duration is
 * fixed to the expected value. Stop disposes the timer and raises WorkItemFinished, and derived
 * cycles decide when Stop is called.
 */
using System;
using System.Threading;
using log4net;
using Welsaro.Components.WaveData;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.Messages;
using Welsaro.Components.MOS;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Miroria.Components.Shared;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public abstract class AudioCycleBase : IAudioCycle
    {
        #region Private Static Readonly Fields
        /// <summary>
        /// The logger is named after the class, with a trailing space in the name.
        /// </summary>
        private static readonly ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof (AudioCycleBase).Name));

        #endregion
        /// <summary>
        /// Created by Start and disposed by Stop, so it is null whenever the cycle is not timing.
        /// </summary>
        private System.Threading.Timer _cycleTimer;
        /// <summary>
        /// Never cleared, so one cycle instance raises DurationTimerComplete at most once, however
        /// many ticks follow after zero.
        /// </summary>
        private bool _firedDurationComplete;
        /// <summary>
        /// Holds the time of the previous tick, or of Start. Each tick measures its elapsed time
        /// from this value.
        /// </summary>
        private DateTime _lastTime;
        private float workItemTimeRemainingSeconds;
        private IAudioQualityChannel audioQualityChannel;
        private AQTaskDescriptor taskDescriptor;

        #region Private Static Const Fields

        /// <summary>
        /// With this period the remaining time is updated about ten times per second.
        /// </summary>
        private const Int32 CYCLE_TIMER_INTERVAL_MS = 100;

        #endregion

        #region Public Constructors

        /// <summary>
        /// The channel's TaskDescriptor must be an AQTaskDescriptor. Otherwise the cast gives null
        /// and reading the paths from it throws.
        /// </summary>
        public AudioCycleBase(IAudioQualityChannel aqChannel, DateTime timeStampUTC, UInt32 cycleNumber, UInt32 cycleLengthSeconds)
        {
            AudioQualityChannel = aqChannel;
            TaskDescriptor = AudioQualityChannel.TaskDescriptor as AQTaskDescriptor;

            SourceFilePath = TaskDescriptor.SourceFilePath;
            ReferenceFilePath = TaskDescriptor.ReferenceFilePath;
            TimeStampUTC = timeStampUTC;
            CycleNumber = cycleNumber;
            ExpectedWorkItemDurationSeconds = cycleLengthSeconds;
            // The remaining time starts at the full length, for example 12 for a 12-second cycle,
            // and the timer callback counts it down.
            WorkItemTimeRemainingSeconds = ExpectedWorkItemDurationSeconds;
        }

        #endregion
        #region Public Event Handlers
        public override event EventHandler<EventArgs> WorkItemFinished;

        public override event EventHandler<EventArgs> WorkItemStarted;

        /// <summary>
        /// Raised on a timer thread-pool thread, not on the thread that called Start.
        /// </summary>
        public event EventHandler<EventArgs> DurationTimerComplete;
        #endregion

        #region Public Methods

        public override void Start()
        {
            OnAudioCycleStarted();
            // This is set before the timer exists, so the first tick measures from Start and not
            // from the default DateTime, which would produce a huge first elapsed value.
            _lastTime = DateTime.Now;
            // The first tick comes after 100 ms and later ticks every 100 ms, all on thread-pool
            // threads.
            _cycleTimer = new Timer(CycleTimerCallback, null, CYCLE_TIMER_INTERVAL_MS, CYCLE_TIMER_INTERVAL_MS);
        }

        /// <summary>
        /// If Start never ran, the timer is null and only the event is raised. WorkItemFinished is
        /// raised on every call, including repeated ones.
        /// </summary>
        public override void Stop()
        {
            if (_cycleTimer != null)
            {
                _cycleTimer.Dispose();
                _cycleTimer = null;
            }

            OnEvent(WorkItemFinished);
        }

        /// <summary>
        /// The flag is ignored here. Derived cycles override this overload to act on it.
        /// </summary>
        public virtual void Stop(bool stoppedExternally)
        {
            Stop();
        }

        #endregion

        protected void OnAudioCycleStarted()
        {
            OnEvent(WorkItemStarted);
        }

        protected void LogMessage(string message)
        {
            LogTo.InfoFormat("Channel {0}: {1}", AudioQualityChannel.LogicalChannelIndex, message);
        }

        #region Private Methods
        /// <summary>
        /// Subscribers are read when the caller passes the event's current delegate, so handlers
        /// added later are not called for this raise.
        /// </summary>
        private void OnEvent(EventHandler<EventArgs> eventToFire)
        {
            var handler = eventToFire;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }

        private void CycleTimerCallback(Object data)
        {
            try
            {
                // Example: with a 12-second cycle, after about 120 ticks of 0.1 s the remaining
                // time is at or below zero. From then on, ticks only fix the actual duration.
                if (WorkItemTimeRemainingSeconds <= 0)
                {
                    if (!_firedDurationComplete)
                    {
                        _firedDurationComplete = true;
                        OnEvent(DurationTimerComplete);
                    }
                    //For some reason the collector timer increments at a slightly faster rate, 
                    //therefore, we just fix the actual duration to the expected duration, once we are within
                    //the expected duration
                    ActualWorkItemDurationSeconds = ExpectedWorkItemDurationSeconds;
                }
                else
                {
                    DateTime now = DateTime.Now;
                    // The elapsed time is measured rather than assumed to be 100 ms, because
                    // callbacks can run late. A tick 130 ms after the last one subtracts 0.13.
                    float elapsed = (float)(now - _lastTime).TotalSeconds;
                    _lastTime = now;
                    WorkItemTimeRemainingSeconds -= elapsed;
                    ActualWorkItemDurationSeconds += elapsed;
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Writes go through SetProperty with the property name. Only this class and derived cycles
        /// can set the value.
        /// </summary>
        public float WorkItemTimeRemainingSeconds
        {
            get { return workItemTimeRemainingSeconds; }
            protected set { this.SetProperty(ref workItemTimeRemainingSeconds, value, nameof(WorkItemTimeRemainingSeconds)); }
        }
        protected IAudioQualityChannel AudioQualityChannel
        {
            get { return audioQualityChannel; }
            private set { this.SetProperty(ref audioQualityChannel, value, nameof(AudioQualityChannel)); }
        }
        protected AQTaskDescriptor TaskDescriptor
        {
            get { return taskDescriptor; }
            private set { this.SetProperty(ref taskDescriptor, value, nameof(TaskDescriptor)); }
        }
        #endregion
    }
}
