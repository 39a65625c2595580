/*
 * Times one PTT cycle work item. Start resets the counters, takes the current time from
 * SharedCompnentInfo, starts a 250 ms timer and raises WorkItemStarted. Each tick moves the time
 * elapsed since the previous tick out of WorkItemTimeRemainingSeconds and into
 * ActualWorkItemDurationSeconds. Stop disposes the timer, raises WorkItemFinished and pushes true
 * to PttWorkItemFinished.
 */
using System;
using Welsaro.Components.Messages.PTT;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;
using Miroria.Components.Shared;

namespace Welsaro.Components.Tasks.AudioQuality.Model.AudioCycles {
    public class PTTCallSetupCycleBase : ITaskWorkItem {
        #region Events
        public override event EventHandler<EventArgs> WorkItemFinished;

        public override event EventHandler<EventArgs> WorkItemStarted;
        #endregion
        #region members
        private System.Threading.Timer _durationTimer;
        /// <summary>
        /// Time of the previous tick, or of Start before the first tick; each tick measures from
        /// here.
        /// </summary>
        private DateTime _lastTime;
        #endregion
        #region Properties
        PTTAudioQualityChannel pTTChannel;
        protected PTTAudioQualityChannel PTTChannel {
            get { return this.pTTChannel; }
            private set { this.SetProperty(ref this.pTTChannel, value); }
        }
        #endregion
        #region constructors
        /// <summary>
        /// cycleNumber becomes ItemID, and cycleDurationSeconds becomes the expected duration that
        /// Start copies into the remaining time.
        /// </summary>
        public PTTCallSetupCycleBase(PTTAudioQualityChannel pttChannel, uint cycleNumber, uint cycleDurationSeconds) {
            this.PTTChannel = pttChannel;
            this.ItemID = cycleNumber;
            this.ExpectedWorkItemDurationSeconds = cycleDurationSeconds;
        }
        #endregion
        #region ITaskWorkItem
        public override void Start() {
            ActualWorkItemDurationSeconds = 0;
            WorkItemTimeRemainingSeconds = ExpectedWorkItemDurationSeconds;

            // Set before the timer starts so that the first tick measures only from this Start.
            _lastTime = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            EnableDurationTimer(true);

            FireEvent(WorkItemStarted);
        }

        public override void Stop() {
            EnableDurationTimer(false);

            FireEvent(WorkItemFinished);

            PttWorkItemFinished.OnNext(true);
        }
        #endregion
        #region methods
        private void FireEvent(EventHandler<EventArgs> eventToFire) {
            if (eventToFire != null) {
                eventToFire(this, EventArgs.Empty);
            }
        }

        private void EnableDurationTimer(Boolean enable) {
            // Any earlier timer is disposed first, so repeated Start calls keep a single timer
            // ticking.
            if (_durationTimer != null) {
                _durationTimer.Dispose();
            }

            if (!enable) {
                return;
            }

            _durationTimer = new System.Threading.Timer(
                                DurationTimerCallback,
                                null,
                                250,
                                250);
        }

        private void DurationTimerCallback(object data) {
            DateTime now = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            // Example: ticks at 10.00 s and 10.26 s add 0.26 to the actual duration and subtract
            // 0.26 from the remaining time.
            float timeSinceLastThread = (float)(now - _lastTime).TotalSeconds;
            _lastTime = now;

            this.ActualWorkItemDurationSeconds += timeSinceLastThread;

            this.WorkItemTimeRemainingSeconds -= timeSinceLastThread;

            // Remaining time is clamped at zero once the cycle runs past its expected duration,
            // while the actual duration keeps growing.
            if (WorkItemTimeRemainingSeconds < 0) this.WorkItemTimeRemainingSeconds = 0;

        }
        #endregion
    }
}
