/*
 * Audio quality channel for push-to-talk tasks. The constructor rejects descriptors other than
 * AQPTTTaskDescriptor and turns off the delay MOS correction. Except in the manual scenario, Start
 * binds to the session PTT device whose address matches the descriptor. It then logs that device's
 * events and re-raises them through PTTEventRx, and it creates the latency statistics. Cycles call
 * into the channel to press and release PTT, to log TPT latency, and to supply PTH start and end
 * times. Once both PTH times are present, the channel logs the PTH latency and raises
 * PTHLatencyResult.
 */
using System;
using System.Linq;
using log4net;
using Welsaro.Components.PTT;
using Welsaro.Components.Tasks.AudioQuality.Model;
using Welsaro.Components.Tasks.AudioQuality.Model.PTT;
using Welsaro.Components.Tasks.AudioQuality.ViewModel;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.Messages;
using Welsaro.Components.Messages.PTT;
using Miroria.Components.Shared;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class PTTAudioQualityChannel : AudioQualityChannel
    {
        #region Public Constructors
        public PTTAudioQualityChannel(AudioQualityChannelDescriptor cd)
            : base(cd)
        {
            // This check runs after base(cd), so the base constructor has already used the
            // descriptor.
            if (!(cd.TaskDescriptor is AQPTTTaskDescriptor))
            {
                throw new Exception("Task descriptor must be of type AQPTTTaskDescriptor");
            }

            //Do not perform the MOS correction for delay in PTT
            cd.RuntimeConfigurationSettings.IsDelayMOSCorrectionEnabled = false;

            // This cast cannot yield null, because the type was checked above.
            _pttTaskDescriptor = cd.TaskDescriptor as AQPTTTaskDescriptor;
        }

        #endregion

        #region Public Event Handlers

        public event EventHandler<GenericEventArgs<TPTLatencyMessage>> TPTLatencyResult;

        public event EventHandler<GenericEventArgs<PTHLatencyMessage>> PTHLatencyResult;

        public event EventHandler<PTTEventArgs> PTTEventRx;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Created again on every Start and null before the first one.
        /// </summary>
        public PTTLatencyStats LatencyStats { get; private set; }


        /// <summary>
        /// Stays null in the manual scenario, where no device is bound. RequestPTTDown,
        /// RequestPTTUp and cycles that read PTTDevice.Address all need a bound device.
        /// </summary>
        internal IPTTDevice PTTDevice { get; private set; }

        #endregion

        #region Public Methods

        public override void Start(string baseLogFilePath, Guid sessionGuid, Guid campaignGuid)
        {
            base.Start(baseLogFilePath, sessionGuid, campaignGuid);

            if (_pttTaskDescriptor.Scenario != PTTScenario.MANUAL)
            {
                // The match ignores case and surrounding spaces, so " ab12 " matches "AB12". If
                // several devices share an address, the first one wins.
                PTTDevice = TaskManager.PTTProvider.SessionDevices.FirstOrDefault(d => d.Address.Trim().ToUpper() == _pttTaskDescriptor.PTTDeviceAddress.Trim().ToUpper());

                if (PTTDevice == null)
                {
                    // base.Start has already run by the time this throws.
                    throw new Exception("Could not locate PTT device");
                }

                PTTDevice.PTTEventRx += OnPTTEvent;
            }
            //initialize latency objects and view model
            LatencyStats = new PTTLatencyStats(this);
            // The view model exists only if GetViewModel was called earlier for CALL_SETUP_TIME or
            // LATENCY. Otherwise the stats are created but not handed to any view.
            if (_viewmodel != null)
            {
                _viewmodel.InitializeStats(LatencyStats);
            }
        }


        /// <summary>
        /// Unsubscribes before base.Stop, so device events no longer reach this channel during
        /// shutdown.
        /// </summary>
        public override void Stop()
        {
            if (PTTDevice != null)
            {
                PTTDevice.PTTEventRx -= OnPTTEvent;
            }
            base.Stop();
        }

        #endregion

        #region Private Event handlers

        /// <summary>
        /// The order is: write the event as a message, log it at debug level, then raise PTTEventRx
        /// so the cycles see it.
        /// </summary>
        private void OnPTTEvent(object sender, PTTEventArgs e)
        {
            LogPTTEvent(e);
            LogTo.DebugFormat("Channel {0}: {1}", LogicalChannelIndex, e.EventType);
            OnPTTEventRx(e);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Used for failures found locally, such as a refused PTT request. Errors also go to the
        /// error log, while normal events go only to the message logger.
        /// </summary>
        internal void LogPTTEvent(string senderAddress, PTTEvent eventType, bool isError, DateTime timeStampUTC)
        {
            IMessage pttEventMessage = null;
            if (isError)
            {
                pttEventMessage = new PTTErrorMessage(GetMessageHeader(), CurrentCycle, eventType, senderAddress);
                LogTo.Error(pttEventMessage.GetString(true));
            }
            else
            {
                pttEventMessage = new PTTEventMessage(GetMessageHeader(), CurrentCycle, eventType, senderAddress, timeStampUTC);
            }
            Logger.LogMessage(pttEventMessage);

        }

        /// <summary>
        /// An error event becomes a PTTErrorMessage without a timestamp. Otherwise TimeStampUTC is
        /// cast from a nullable value, so a non-error event without a timestamp makes the cast
        /// throw.
        /// </summary>
        internal void LogPTTEvent(PTTEventArgs e)
        {
            IMessage pttEventMessage = null;
            if (e.HasError)
            {
                pttEventMessage = new PTTErrorMessage(GetMessageHeader(), CurrentCycle, e.EventType, e.SenderAddress);
            }
            else
            {
                pttEventMessage = new PTTEventMessage(GetMessageHeader(), CurrentCycle, e.EventType, e.SenderAddress, (DateTime)e.TimeStampUTC);
            }
            Logger.LogMessage(pttEventMessage);

        }


        /// <summary>
        /// Each value is logged under CurrentCycle and then passed to TPTLatencyResult subscribers.
        /// </summary>
        internal void LogTPTLatency(float latencyMS)
        {
            TPTLatencyMessage latencyMessage = new TPTLatencyMessage(GetMessageHeader(), CurrentCycle, latencyMS);
            Logger.LogMessage(latencyMessage);
            OnTPTLatencyMessage(latencyMessage);
        }


        /// <summary>
        /// Drops a half-collected PTH pair so a stale start or end time is not paired with the next
        /// cycle's time.
        /// </summary>
        internal void ClearPTHFlags()
        {
            _gotPTHStart = false;
            _gotPTHEnd = false;
        }

        /// <summary>
        /// A second start before the pair is complete overwrites the first, and only a debug note
        /// records it.
        /// </summary>
        internal void StorePTHStartTime(DateTime startTimeUTC)
        {
            if (_gotPTHStart)
            {
                LogTo.DebugFormat("PTH start already stored");
            }
            _gotPTHStart = true;
            _pthStartTime = startTimeUTC;
            LogTo.InfoFormat("Storing PTH start time: {0}, {1}", LogicalChannelIndex, startTimeUTC.ToLongTimeString());
            CalculatePTHLatency();
        }

        /// <summary>
        /// The latency is later reported under this cycle argument, not under CurrentCycle.
        /// </summary>
        internal void StorePTHEndTime(uint cycle, DateTime endTimeUTC)
        {
            if (_gotPTHEnd)
            {
                LogTo.DebugFormat("PTH end already stored");
            }
            _gotPTHEnd = true;
            _pthEndTime = endTimeUTC;
            _lastPTHCycle = cycle;
            LogTo.InfoFormat("Storing PTH end time: {0}, {1}", LogicalChannelIndex, endTimeUTC.ToLongTimeString());
            CalculatePTHLatency();
        }

        /// <summary>
        /// Latency is end minus start in milliseconds. For example, a start at 00:00:00.200 and an
        /// end at 00:00:01.450 give 1250. Both flags are cleared before reporting, so each pair is
        /// reported once and the next report needs both times again.
        /// </summary>
        private void CalculatePTHLatency()
        {
            var latency = 0F;
            if (!_gotPTHStart || !_gotPTHEnd)
            {
                LogTo.DebugFormat("Skip latency calc: {0}, {1}", _gotPTHStart, _gotPTHEnd);
                return;
            }
            _gotPTHEnd = false;
            _gotPTHStart = false;
            latency = (float)(_pthEndTime - _pthStartTime).TotalMilliseconds;
            LogTo.InfoFormat("PTH latency for cycle {0}: {1},{2},{3}", _lastPTHCycle, latency, _pthStartTime, _pthEndTime);
            LogPTHLatency(_lastPTHCycle, latency);
        }

        private void LogPTHLatency(uint cycle, float latencyMS)
        {
            PTHLatencyMessage latencyMessage = new PTHLatencyMessage(GetMessageHeader(), cycle, latencyMS);
            Logger.LogMessage(latencyMessage);
            OnPTHLatencyMessage(latencyMessage);
        }

        /// <summary>
        /// Only CALL_SETUP_TIME and LATENCY get the PTT view model. It is kept so that Start can
        /// pass it the latency stats. Other scenarios use the base view model.
        /// </summary>
        public override ITaskChannelViewModel GetViewModel()
        {
            switch (_pttTaskDescriptor.Scenario)
            {
                case PTTScenario.CALL_SETUP_TIME:
                case PTTScenario.LATENCY:
                    _viewmodel = new PTTAudioQualityChannelViewModel(this);
                    return _viewmodel;
                default:
                    return base.GetViewModel();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A refused press is logged as a PTT_DOWN_FAILED error event stamped with the shared
        /// component clock. There is no retry here.
        /// </summary>
        internal void RequestPTTDown()
        {
            if (!PTTDevice.RequestPTTDown())
            {
                LogPTTEvent(PTTDevice.Address, PTTEvent.PTT_DOWN_FAILED, true, SharedCompnentInfo.Instance.NomadDateTimeUtc);
            }
        }

        /// <summary>
        /// A refused release is logged as a PTT_UP_FAILED error event, and the caller carries on.
        /// </summary>
        internal void RequestPTTUp()
        {
            if (!PTTDevice.RequestPTTUp())
            {
                LogPTTEvent(PTTDevice.Address, PTTEvent.PTT_UP_FAILED, true, SharedCompnentInfo.Instance.NomadDateTimeUtc);
            }
        }

        #endregion

        #region Event Handlers subscribed/invoked within this class

        private void OnTPTLatencyMessage(TPTLatencyMessage message)
        {
            // The delegate is copied first so a subscriber removed on another thread between the
            // check and the call cannot cause a null invocation.
            var handler = TPTLatencyResult;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<TPTLatencyMessage>(message));
            }
        }

        private void OnPTHLatencyMessage(PTHLatencyMessage message)
        {
            var handler = PTHLatencyResult;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<PTHLatencyMessage>(message));
            }
        }

        private void OnPTTEventRx(PTTEventArgs e)
        {
            var handler = PTTEventRx;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region Private Static Readonly Fields

        private readonly ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(PTTAudioQualityChannel).Name));

        #endregion

        #region Private Static Const Fields

        private const int MAX_PTT_RETRIES = 3;

        private const int PTT_RETRY_INTERVAL_MS = 4000;

        #endregion

        #region Private Fields
        /// <summary>
        /// Set by StorePTHEndTime and cleared by CalculatePTHLatency once a pair is reported, or by
        /// ClearPTHFlags.
        /// </summary>
        private Boolean _gotPTHEnd;
        private Boolean _gotPTHStart;

        /// <summary>
        /// The cycle number that came with the latest end time, used when the PTH latency is
        /// reported.
        /// </summary>
        private UInt32 _lastPTHCycle;
        private DateTime _pthEndTime;

        private DateTime _pthStartTime;
        private AQPTTTaskDescriptor _pttTaskDescriptor;

        private PTTAudioQualityChannelViewModel _viewmodel;

        #endregion
    }
}
