/*
 * Keeps per-channel landline call state, driven by the audio-quality channel's downlink score
 * events. Each completed cycle advances counters that decide when to hang up, when to request a
 * redial, and when the channel may hibernate. The class also answers incoming rings automatically
 * and hangs up when a configured hangup tone is heard. The constructor wires the handlers and then
 * calls Initialize, which clears every counter. Other code reads the NeedsDialed and
 * IsReadyForHibernate flags and resets them through the public members.
 */
namespace Welsaro.Components.Tasks.AudioQuality
{
    using log4net;
    using Welsaro.Components.TaskFramework;
    using Welsaro.Components.TaskFramework.Devices;
    using Welsaro.Components.Messages;
    using System;

    public class LandlineChannelInfo
    {
        private static ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(LandlineChannelInfo).Name));
        private IAudioQualityChannel _aqChannel;
        private uint _callControlAttempts;
        private ITelephonyChannel _channel;
        private uint _consecutiveNullCycles;
        private uint _consecutiveSilentCycles;
        private uint _currentCallDurationCycles;
        private TelephonySettings _settings;
        private uint _waitCycleCount;

        internal event EventHandler RingDetected;

        public LandlineChannelInfo(IAudioQualityChannel channel, TelephonySettings settings)
        {
            this._aqChannel = channel;
            // Subscribing here means every downlink score, one per cycle, drives the call-control,
            // hibernation and silence checks.
            this._aqChannel.OnDownlinkScore += new EventHandler<GenericEventArgs<MOSSummaryResultBaseMessage>>(this.OnCycleCompleted);
            this._channel = channel.AudioChannel as ITelephonyChannel;

            ToneDetectionDescriptor toneSettings = settings.ToneDetectionSettings;
            // Tone detection is configured, and the hangup-tone handler attached, only when tone
            // settings are present; without them the channel never hangs up on a tone.
            if (toneSettings != null)
            {
                this._channel.IsToneDetectionEnabled = settings.ToneDetectionSettings.IsToneDetectionEnabled;
                this._channel.ToneDetectionConfig.DurationMs = (float)toneSettings.DurationMS;
                this._channel.ToneDetectionConfig.FrequencyHz = (float)toneSettings.Frequency;
                this._channel.ToneDetectionConfig.MinPowerdB = (float)toneSettings.MinimumPower;
                this._channel.ToneDetectionConfig.MinRatio = (float)toneSettings.PowerRation;
                this._channel.HangupToneDetected += new EventHandler<EventArgs>(this.OnHangupToneDetected);
            }
            
            this._channel.IsRingingChanged += new EventHandler<EventArgs>(this.OnRingChanged);
            this._settings = settings;
            this.LogicalChannelIndex = (uint)this._channel.ChannelIndex;
            // Initialize runs last because it reads _settings, which must already be assigned.
            this.Initialize();
        }

        public void Initialize()
        {
            LogTo.InfoFormat("Initializing landline settings for channel {0}", LogicalChannelIndex);
            this._consecutiveSilentCycles = 0;
            this._consecutiveNullCycles = 0;
            this.IsReadyForHibernate = false;
            this.NeedsDialed = false;
            this._currentCallDurationCycles = 0;
            this._callControlAttempts = 0;
            this._waitCycleCount = 0;

            // With DTMF call control on, a fresh or reinitialized channel starts out flagged as
            // needing a dial.
            if (this._settings.CallControlSettings.IsDTMFCallControlEnabled)
            {
                this.NeedsDialed = true;
            }
        }

        public uint LogicalChannelIndex { get; private set; }

        public bool NeedsDialed { get; private set; }

        public bool IsReadyForHibernate { get; private set; }

        public void OnCycleCompleted(object sender, GenericEventArgs<MOSSummaryResultBaseMessage> score)
        {
            // Call control runs first, then hibernation for any score type; silence detection runs
            // only for P862 results, because InsGain is read from that message type.
            this.CheckCallControl();
            this.CheckHibernation(score.ArgValue);
            if (score.ArgValue is P862SummaryResultMessage)
            {
                this.CheckSilenceDetection(score.ArgValue as P862SummaryResultMessage);
            }
        }

        public void OnHangupToneDetected(object sender, EventArgs e)
        {
            // Putting the channel on hook ends the call, so the next CheckCallControl counts it as
            // waiting.
            this._channel.IsOffHook = false;
        }

        public bool IsChannelOnHook()
        {
            return !this._channel.IsOffHook;
        }

        public void ClearHibernationState()
        {
            this.IsReadyForHibernate = false;
        }

        public void SetNeedsDialed(bool needsDialed)
        {
            this.NeedsDialed = needsDialed;
        }

        /// <summary>
        /// While off hook, each cycle adds to the call duration and clears the wait count, and the
        /// call is hung up once the duration reaches DurationCycles. While on hook, the wait count
        /// grows, and each time it reaches WaitTimeCycles a dial is requested, at most Attempts
        /// times per Initialize. Example: with WaitTimeCycles 3 and Attempts 2, on-hook cycles 3
        /// and 6 set NeedsDialed, but cycle 9 does not.
        /// </summary>
        private void CheckCallControl()
        {
            DTMFCallControlDescriptor callControlSetting = this._settings.CallControlSettings;
            if (callControlSetting.IsDTMFCallControlEnabled)
            {
                if (this._channel.IsOffHook)
                {
                    this._currentCallDurationCycles = this._currentCallDurationCycles + 1;
                    this._waitCycleCount = 0;
                    if (this._currentCallDurationCycles >= callControlSetting.DurationCycles)
                    {
                        LogTo.InfoFormat("Landline call control hanging up channel {0}", LogicalChannelIndex);
                        this._channel.IsOffHook = false;
                        // Clearing NeedsDialed on hang-up means a new dial is requested only after
                        // the on-hook wait count reaches its limit.
                        this.NeedsDialed = false;
                    }
                }
                else
                {
                    this._waitCycleCount = this._waitCycleCount + 1;
                    // The duration resets while on hook, so each new call counts from zero.
                    this._currentCallDurationCycles = 0;
                    if ((this._waitCycleCount >= callControlSetting.WaitTimeCycles) && (this._callControlAttempts < callControlSetting.Attempts))
                    {
                        LogTo.InfoFormat("Landline call control channel {0} needs dialed", LogicalChannelIndex);
                        this.NeedsDialed = true;
                        this._waitCycleCount = 0;
                        this._callControlAttempts = this._callControlAttempts + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Counts consecutive cycles classified NA, and any other classification restarts the
        /// count. Reaching HibernationThresholdCycles sets IsReadyForHibernate, which stays set
        /// until ClearHibernationState or Initialize, and the count starts over. Example: with a
        /// threshold of 4, the sequence NA, NA, other, NA, NA, NA, NA sets the flag on the seventh
        /// cycle.
        /// </summary>
        private void CheckHibernation(MOSSummaryResultBaseMessage score)
        {
            if (this._settings.HibernationSettings.IsHibernationEnabled)
            {
                AudioClassification classification = score.Classification;
                if (classification == AudioClassification.NA)
                {
                    this._consecutiveNullCycles = this._consecutiveNullCycles + 1;
                }
                else
                {
                    this._consecutiveNullCycles = 0;
                }
                if (this._consecutiveNullCycles >= this._settings.HibernationSettings.HibernationThresholdCycles)
                {
                    LogTo.InfoFormat("Landline channel {0} is ready for hibernation", LogicalChannelIndex);
                    this.IsReadyForHibernate = true;
                    this._consecutiveNullCycles = 0;
                }
            }
        }

        /// <summary>
        /// The line is answered only when it is ringing and still on hook, so a ring during an
        /// active call does not act on the line. RingDetected is raised on every ringing change,
        /// including when ringing stops.
        /// </summary>
        private void OnRingChanged(object sender, EventArgs e)
        {
            if (this._channel.IsRinging && !this._channel.IsOffHook)
            {
                LogTo.InfoFormat("Landline channel {0} answering ring", LogicalChannelIndex);
                this._channel.IsOffHook = true;
            }
            // Copying the handler to a local before the null check keeps an unsubscribe between
            // the check and the call from leaving a null handler.
            EventHandler ringDetected = this.RingDetected;
            if (ringDetected != null)
            {
                ringDetected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A cycle counts as silent when InsGain is at or below SilenceThresholddB.
        /// SilenceThresholdCycles silent cycles in a row put the line on hook, and any louder cycle
        /// resets the run. Example: with a threshold of 2, two quiet cycles in a row hang up, but
        /// quiet, loud, quiet does not.
        /// </summary>
        private void CheckSilenceDetection(P862SummaryResultMessage score)
        {
            if (this._settings.SilenceDetectionSettings.IsSilenceDetectionEnabled)
            {
                if (score.InsGain <= this._settings.SilenceDetectionSettings.SilenceThresholddB)
                {
                    this._consecutiveSilentCycles = this._consecutiveSilentCycles + 1;
                    if (this._consecutiveSilentCycles >= this._settings.SilenceDetectionSettings.SilenceThresholdCycles)
                    {
                        LogTo.InfoFormat("Landline channel {0} hanging up due to silence detection", LogicalChannelIndex);
                        this._channel.IsOffHook = false;
                        this._consecutiveSilentCycles = 0;
                    }
                }
                else
                {
                    this._consecutiveSilentCycles = 0;
                }
            }
        }
    }
}
