/*
 * Drives a single-channel push-to-talk audio quality task as a chain of work items, each built
 * when the previous one asks for a successor. Start initialises the channel and signals
 * SourceEvent. A dedicated thread waits for the PTT session, then on each wake-up queues
 * AssignWorkItemThread on a pool thread, which builds the next item for the descriptor's scenario
 * under SourceLock and starts it. Each item sets SourceEvent again when it finishes, through its
 * WorkItemFinished event or a true value on PttWorkItemFinished, and that closes the loop. The
 * scenario builders share _task.CurrentCycle, _sourceCycle and the base timestamps, and choose
 * source or record cycles from the device role, the cycle parity or rotation position, and whether
 * the device is already in a call.
 */
namespace Welsaro.Components.Tasks.AudioQuality
{
    using System;
    using System.Threading;
    using Welsaro.Components.TaskFramework.Tasks;
    using Model;
    using Welsaro.Components.Tasks.AudioQuality.Model.AudioCycles;
    using Miroria.Components.Shared;
    using Welsaro.Components.TaskFramework.Tasks.Interfaces;
    using log4net;
    using System.IO;
    using System.Reactive;

    public class PTTAQTaskExecutor : AudioQualityExecutorBase
    {
        private static ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(PTTAQTaskExecutor).Name));

        /// <summary>
        /// Number of positions in a group load-test rotation; CreateNextGroupWorkItem uses it as
        /// the modulus when deciding which channel transmits in a cycle.
        /// </summary>
        private const int GROUP_CALL_LOAD_CHANNEL_COUNT = 8;
        /// <summary>
        /// Rotation length for the normal and developer group call scenarios.
        /// </summary>
        private const int GROUP_CALL_CHANNEL_COUNT = 4;
        /// <summary>
        /// Length in seconds of each latency source or target cycle.
        /// </summary>
        private const uint LATENCY_CYCLE_DURATION_SECONDS = 4;
        /// <summary>
        /// Length in seconds of each manual record or source window; OnCycleDurationComplete stops
        /// the cycle when it elapses.
        /// </summary>
        private const uint MANUAL_WINDOW_SECONDS = 17;

        /// <summary>
        /// The constructor overwrites both names with the file name part of the descriptor's
        /// reference path.
        /// </summary>
        private string PTT_VQ_REF_FILE_NAME = "narrowband_ref.wav";
        private string PTT_MANUAL_VQ_REF_FILE_NAME = "narrowband_ref.wav";

        private PTTAudioQualityChannel _pttChannel = null;
        /// <summary>
        /// Every builder that advances the cycle keeps this in step with _task.CurrentCycle.
        /// </summary>
        private uint _sourceCycle = 0;
        private PTTAQTask _task;
        private AQPTTTaskDescriptor _taskDescriptor;

        /// <summary>
        /// Rejects any task that does not have exactly one channel, because every builder works on
        /// that single channel through _pttChannel.
        /// </summary>
        public PTTAQTaskExecutor(PTTAQTask task, AQPTTTaskDescriptor taskDescriptor, object scoringLock) : base(task.Channels, scoringLock)
        {
            if (task.Channels.Count != 1)
            {
                throw new Exception("PTT tasks may only have 1 channel per task");
            }

            _task = task;
            _taskDescriptor = taskDescriptor;

            // Only the file name is kept; FileHelpers.GetAudioFilePath resolves it to a full path
            // wherever it is used.
            PTT_VQ_REF_FILE_NAME = PTT_MANUAL_VQ_REF_FILE_NAME = Path.GetFileName(_taskDescriptor.ReferenceFilePath);

            _pttChannel = _task.Channels[0] as PTTAudioQualityChannel;

            // The thread is only created here; Start launches it.
            this.MainThread = new Thread(this.PTTThread);
            MainThread.Name = "PTTAQThread";
            this.MainThread.Priority = ThreadPriority.AboveNormal;
        }

        public override void Start()
        {
            // A second Start while running is ignored, so the thread is never started twice.
            if (IsRunning)
            {
                return;
            }

            IsRunning = true;

            // The count restarts at 0 because the latency, manual and contact builders treat cycle
            // 0 specially or choose by its parity.
            _task.CurrentCycle = 0;

            foreach (IAudioQualityChannel channel in Channels)
            {
                channel.Status = "Waiting";
                channel.AudioChannel.Initialize();
                // Every channel gets the resolved reference file as its playback source.
                channel.AudioChannel.SourceFilePath = FileHelpers.GetAudioFilePath(PTT_VQ_REF_FILE_NAME);
            }

            this.MainThread.Start();

            this.LastDateTime = SharedCompnentInfo.Instance.NomadDateTimeUtc;

            // SourceEvent is the same signal the finish handlers set to request the next work
            // item, so setting it here leads to the first one.
            this.SourceEvent.Set();
        }

        public override void Stop(bool stoppedExternally)
        {
            base.Stop(stoppedExternally);
        }

        private void PTTThread()
        {
            // Without a PTT device the session wait is skipped, and work items start as soon as
            // the thread runs.
            if (_pttChannel.PTTDevice != null)
            {
                while (!_pttChannel.PTTDevice.IsSessionStarted)
                {
                    _pttChannel.Status = "Waiting for PTT session to start";
                    Thread.Sleep(500);
                }

                // Wait a second for the AT commands to "settle"
                Thread.Sleep(1000);
            }

            int index;
            // Blocks until a handle fires. Index 0 queues a new work item assignment, index 2 ends
            // the thread, and any other index is ignored.
            while ((index = WaitHandle.WaitAny(this.MainThreadWaitHandles)) != 2)
            {
                if (index == 0)
                {
                    // Creation runs off this thread so the wait loop keeps watching for the exit
                    // handle while an item is built and started.
                    ThreadPools.QueueUserWorkItem(this.AssignWorkItemThread);
                }
            }
        }

        private void AssignWorkItemThread(object data)
        {
            // SourceLock stops two queued assignments from building and starting items for the
            // channel at the same time.
            lock (this.SourceLock)
            {
                try
                {
                    _pttChannel.ActiveItem = CreateNextWorkItem();
                    _pttChannel.ActiveItem.Start();
                }
                catch (Exception exception)
                {
                    // Failures are logged and not rethrown. If CreateNextWorkItem throws,
                    // ActiveItem keeps the old item; if Start throws, ActiveItem already holds the
                    // new one.
                    LogTo.Error("Assign work item", exception);
                }
            }
        }

        private ITaskWorkItem CreateNextWorkItem()
        {
            ITaskWorkItem nextWorkItem = null;

            // Contact and one-to-one scenarios alternate source and record cycles, the group
            // scenarios rotate through 4 or 8 positions, and the other three scenarios use their
            // own builders.
            switch (_taskDescriptor.Scenario)
            {
                case PTTScenario.CONTACT_MOBILITY:
                case PTTScenario.CONTACT_STATIONARY:
                case PTTScenario.DEV_ONE_TO_ONE_CALL:
                    nextWorkItem = CreateNextContactWorkItem();
                    break;
                case PTTScenario.GROUP_CALL:
                    nextWorkItem = CreateNextGroupWorkItem(GROUP_CALL_CHANNEL_COUNT, false);
                    break;
                case PTTScenario.DEV_GROUP_CALL:
                    nextWorkItem = CreateNextGroupWorkItem(GROUP_CALL_CHANNEL_COUNT, true);
                    break;
                case PTTScenario.GROUP_CALL_LOAD_TEST:
                    nextWorkItem = CreateNextGroupWorkItem(GROUP_CALL_LOAD_CHANNEL_COUNT, false);
                    break;
                case PTTScenario.CALL_SETUP_TIME:
                    nextWorkItem = this.CreateNextCallSetupItem();
                    break;
                case PTTScenario.MANUAL:
                    nextWorkItem = CreateNextManualWorkItem();
                    break;
                case PTTScenario.LATENCY:
                    nextWorkItem = CreateNextLatencyWorkItem();
                    break;
            }

            // Two completion paths are wired: this event, and the observable in
            // ActiveItemFinished. Each one sets SourceEvent, so either alone is enough to request
            // the next item.
            nextWorkItem.WorkItemFinished += OnWorkItemFinished;

            ActiveItemFinished(nextWorkItem);

            return nextWorkItem;
        }

        private void ActiveItemFinished(ITaskWorkItem nextItem)
        {
            // Only a true value sets SourceEvent; false values are ignored.
            nextItem.PttWorkItemFinished.Subscribe(
                item =>
                {
                    if (item)
                    {
                        SourceEvent.Set();
                    }
                });
        }

        private void OnWorkItemFinished(object sender, EventArgs e)
        {
            var cycle = sender as ITaskWorkItem;
            // Detaches the handler so the finished item no longer calls back into this executor;
            // SourceEvent is set even when the sender is not an ITaskWorkItem.
            if (cycle != null) cycle.WorkItemFinished -= OnWorkItemFinished;
            SourceEvent.Set();
        }

        private ITaskWorkItem CreateNextLatencyWorkItem()
        {
            ITaskWorkItem nextWorkItem = null;

            // Parity is read before the increment. Example: a SOURCE device at cycle 0 sees an
            // even number and builds a source cycle numbered 1; at cycle 1 it builds a target
            // cycle numbered 2. A device in the other role gets the opposite choice each time, so
            // the two sides take turns.
            var even = _task.CurrentCycle % 2 == 0;
            var source = _taskDescriptor.DeviceRole == PTTRole.SOURCE;
            _task.CurrentCycle++;
            _sourceCycle = _task.CurrentCycle;

            LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);

            if ((even && source) || (!even && !source))
            {
                // Source
                SourceCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                nextWorkItem = new PTTCallSetupSourceCycle(_pttChannel, _task.CurrentCycle, LATENCY_CYCLE_DURATION_SECONDS, false);
            }
            else
            {
                // Recording
                RecordCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                nextWorkItem = new PTTCallSetupTargetCycle(_pttChannel, _task.CurrentCycle, LATENCY_CYCLE_DURATION_SECONDS, false);
            }

            return nextWorkItem;
        }

        private ITaskWorkItem CreateNextContactWorkItem()
        {
            ITaskWorkItem nextWorkItem = null;

            // isSource is the device's fixed role; isNextSource reflects the item that just
            // finished.
            var isSource = _taskDescriptor.DeviceRole == PTTRole.SOURCE;

            var isNextSource = false;

            // On the first cycle no item has run, so the inverse of the role stands in for the
            // previous item. An in-call SOURCE device then builds a source cycle first, and any
            // other device builds a record cycle first.
            if (_task.CurrentCycle == 0)
            {
                isNextSource = !isSource;
            }
            else
            {
                isNextSource = _pttChannel.ActiveItem is PTTSourceAudioCycle;
            }

            // Outside a call the role alone decides the item and the cycle always advances. The
            // channel index passed to the source cycle here is LogicalChannelIndex + 3, while the
            // in-call branch below passes 1.
            if (!_pttChannel.PTTDevice.IsInCall)
            {
                _task.CurrentCycle++;
                _sourceCycle = _task.CurrentCycle;

                LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);

                if (isSource)
                {
                    SourceCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                    // Need to make sure that the source channel is the next channel up after the current PTT device
                    nextWorkItem = new PTTSourceAudioCycle(ScoringLock, _pttChannel, SourceCycleTimeStamp, _task.CurrentCycle,
                                                           FileHelpers.GetAudioFilePath(PTT_VQ_REF_FILE_NAME),
                                                           _pttChannel.LogicalChannelIndex + 3,
                                                           _taskDescriptor.ScoringModel);
                }
                else
                {
                    RecordCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                    nextWorkItem = new PTTRecordAudioCycle(ScoringLock, _pttChannel, RecordCycleTimeStamp, _task.CurrentCycle, FileHelpers.GetAudioFilePath(PTT_VQ_REF_FILE_NAME));
                }
            }
            else if (isNextSource)
            {
                if (!isSource)
                {
                    _task.CurrentCycle++;
                    _sourceCycle = _task.CurrentCycle;

                    LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);
                }
                RecordCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;

                nextWorkItem = new PTTRecordAudioCycle(ScoringLock, _pttChannel, RecordCycleTimeStamp, _task.CurrentCycle, FileHelpers.GetAudioFilePath(PTT_VQ_REF_FILE_NAME));
            }
            else
            {
                if (isSource)
                {
                    _task.CurrentCycle++;
                    _sourceCycle = _task.CurrentCycle;

                    LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);
                }
                SourceCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;

                nextWorkItem = new PTTSourceAudioCycle(ScoringLock, _pttChannel, SourceCycleTimeStamp, _task.CurrentCycle,
                                                       FileHelpers.GetAudioFilePath(PTT_VQ_REF_FILE_NAME), 1,
                                                       _taskDescriptor.ScoringModel);
            }

            return nextWorkItem;
        }

        private ITaskWorkItem CreateNextGroupWorkItem(int totalChannels, bool isLocalOnly)
        {
            ITaskWorkItem nextWorkItem = null;

            // One increment always happens, so the cycle number changes on every call, in a call
            // or not.
            IncrementCurrentCycle();

            if (!_pttChannel.PTTDevice.IsInCall)
            {
                // Outside a call the cycle moves on to the next value that is 1 modulo the
                // rotation, the first position. Example with 4 channels: a cycle of 2 becomes 3
                // above, the loop then goes to 4 and 5, and 5 % 4 == 1 stops it.
                while ((_task.CurrentCycle % totalChannels) != 1)
                {
                    IncrementCurrentCycle();
                }

                // DeviceRole decides here; in a call, below, UnitRole and the channel index
                // decide.
                if (_taskDescriptor.DeviceRole == PTTRole.SOURCE)
                {
                    SourceCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;

                    nextWorkItem = new PTTSourceAudioCycle(ScoringLock,
                                                           _pttChannel, SourceCycleTimeStamp, _task.CurrentCycle, FileHelpers.GetAudioFilePath(PTT_VQ_REF_FILE_NAME), 8,
                                                           _taskDescriptor.ScoringModel);
                }
                else
                {
                    RecordCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                    nextWorkItem = new PTTRecordAudioCycle(ScoringLock, _pttChannel, RecordCycleTimeStamp, _task.CurrentCycle, FileHelpers.GetAudioFilePath(PTT_VQ_REF_FILE_NAME));
                }
            }
            else
            {
                var recordingChannel = false;

                // Position in the rotation at which this channel builds a source cycle; it
                // defaults to the logical channel index, and DEV_GROUP_CALL always keeps that
                // default.
                var itemSourceChannelIndex = _pttChannel.LogicalChannelIndex;

                if (_taskDescriptor.Scenario == PTTScenario.GROUP_CALL)
                {
                    if (_taskDescriptor.UnitRole == PTTRole.SOURCE)
                    {
                        // In GROUP_CALL a SOURCE unit's channels take positions 0 and 1, and a
                        // TARGET unit's channels take 2 and 3, by the parity of the channel index.
                        // Example: channel 3 on a TARGET unit gives 2 + 3 % 2 = 3.
                        itemSourceChannelIndex = _pttChannel.LogicalChannelIndex % 2;
                    }
                    else if (_taskDescriptor.UnitRole == PTTRole.TARGET)
                    {
                        itemSourceChannelIndex = 2 + (_pttChannel.LogicalChannelIndex % 2);
                    }
                }
                else if (_taskDescriptor.Scenario == PTTScenario.GROUP_CALL_LOAD_TEST)
                {
                    if (_taskDescriptor.UnitRole == PTTRole.TARGET)
                    {
                        // In the load test a TARGET unit's channels shift by 4, so indexes 0 to 3
                        // take positions 4 to 7; other units keep their index.
                        itemSourceChannelIndex = _pttChannel.LogicalChannelIndex + 4;
                    }
                }

                // Zero-based position of the current cycle. Example: cycle 8 with 4 channels gives
                // 7 % 4 = 3, so the channel at position 3 builds a source cycle and the others
                // record.
                var cycleIndex = ((_task.CurrentCycle - 1) % totalChannels);
                recordingChannel = (cycleIndex == itemSourceChannelIndex);

                LogTo.DebugFormat("Channel {0}: {1} % {2} = {3}, GCI: {4}, ISC: {5}", _pttChannel.LogicalChannelIndex, _task.CurrentCycle - 1, totalChannels, cycleIndex, itemSourceChannelIndex, recordingChannel);

                // A match builds the source cycle; every other position builds a record cycle.
                if (recordingChannel)
                {
                    SourceCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                    nextWorkItem = new PTTSourceAudioCycle(ScoringLock, _pttChannel, SourceCycleTimeStamp, _task.CurrentCycle,
                                                           FileHelpers.GetAudioFilePath(PTT_VQ_REF_FILE_NAME), 8,
                                                           _taskDescriptor.ScoringModel);
                }
                else
                {
                    RecordCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                    nextWorkItem = new PTTRecordAudioCycle(ScoringLock, _pttChannel, RecordCycleTimeStamp, _task.CurrentCycle, FileHelpers.GetAudioFilePath(PTT_VQ_REF_FILE_NAME));
                }
            }

            return nextWorkItem;
        }

        /// <summary>
        /// Shared step for the group builder; the other builders repeat the same three steps
        /// inline.
        /// </summary>
        private void IncrementCurrentCycle()
        {
            _task.CurrentCycle++;
            _sourceCycle = _task.CurrentCycle;
            LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);
        }

        private ITaskWorkItem CreateNextCallSetupItem()
        {
            ITaskWorkItem nextWorkItem = null;

            // The role alone picks the cycle type, so a SOURCE device always builds source cycles
            // and any other device always builds target cycles, each lasting 10 seconds.
            _task.CurrentCycle++;
            _sourceCycle = _task.CurrentCycle;
            LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);

            if (_taskDescriptor.DeviceRole == PTTRole.SOURCE)
            {
                SourceCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                nextWorkItem = new PTTCallSetupSourceCycle(_pttChannel, _task.CurrentCycle, 10, true);
            }
            else
            {
                RecordCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                nextWorkItem = new PTTCallSetupTargetCycle(_pttChannel, _task.CurrentCycle, 10, true);
            }

            return nextWorkItem;
        }

        private ITaskWorkItem CreateNextManualWorkItem()
        {
            ITaskWorkItem nextWorkItem = null;

            // Uses the same parity rule as the latency builder with the outcomes swapped: a SOURCE
            // device at cycle 0 records first, and at cycle 1 builds a source cycle. Before the
            // item is returned, a handler is attached that stops it once its duration timer
            // completes.
            var even = _task.CurrentCycle % 2 == 0;
            var source = _taskDescriptor.DeviceRole == PTTRole.SOURCE;
            _task.CurrentCycle++;
            _sourceCycle = _task.CurrentCycle;
            LogTo.InfoFormat("Current Cycle: {0}", _task.CurrentCycle);

            if ((even && source) || (!even && !source))
            {
                RecordCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                nextWorkItem = new RecordAudioCycle(ScoringLock, _pttChannel, RecordCycleTimeStamp, _task.CurrentCycle, MANUAL_WINDOW_SECONDS);
            }
            else
            {
                SourceCycleTimeStamp = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                nextWorkItem = new SourceAudioCycle(ScoringLock, false, _pttChannel, SourceCycleTimeStamp, _task.CurrentCycle,
                                                    null, null, MANUAL_WINDOW_SECONDS);
            }

            (nextWorkItem as AudioCycleBase).DurationTimerComplete += OnCycleDurationComplete;

            return nextWorkItem;
        }

        /// <summary>
        /// The handler is detached first so a repeated timer event cannot stop the cycle again. The
        /// cycle is then stopped with stoppedExternally false, which for a RecordAudioCycle means
        /// its recording is scored.
        /// </summary>
        private void OnCycleDurationComplete(object sender, EventArgs e)
        {
            (sender as AudioCycleBase).DurationTimerComplete -= OnCycleDurationComplete;
            (sender as AudioCycleBase).Stop(false);
        }
    }
}
