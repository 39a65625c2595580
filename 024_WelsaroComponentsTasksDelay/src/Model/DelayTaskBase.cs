using log4net;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Miroria.Components.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Windows;

namespace Welsaro.Components.Tasks.Delay.Model
{
    /// <summary>
    /// Runs a fixed number of delay measurement cycles on a background thread. It keeps exactly two
    /// channels, source and destination, built from the descriptor. Subclasses supply the
    /// device-specific steps.
    /// </summary>
    public abstract class DelayTaskBase : ObservableObject, ITask
    {
        #region Events

        /// <summary>
        /// The event that is raised when the task has been started.
        /// </summary>
        public event TaskStartedEventHandler TaskStarted;

        /// <summary>
        /// The event that is raised when the task generates a status message.
        /// </summary>
        public event TaskMessageEventHandler TaskMessage;

        /// <summary>
        /// The event that is raised when the task has been completed.
        /// </summary>
        public event TaskCompletedEventHandler TaskCompleted;

        /// <summary>
        /// The event that is raised when the task generates a warning message.
        /// </summary>
        public event TaskMessageEventHandler TaskWarningMessage;

        /// <summary>
        /// The event that is raised when the task generates an error message.
        /// </summary>
        public event TaskMessageEventHandler TaskErrorMessage;

        #endregion

        #region Public Properties

        /// <summary>
        /// The total number of cycles for the task.
        /// </summary>
        public int TotalCycles { get; protected set; }

        /// <summary>
        /// The current cycle.
        /// </summary>
        public int CurrentCycle
        {
            get
            {
                return _currentCycle;
            }
            protected set
            {
                _currentCycle = value;
                // Every channel receives the cycle number before the change is announced, so bound
                // views see consistent values.
                foreach (var channel in Channels)
                {
                    channel.CurrentCycle = value;
                }
                OnPropertyChanged(() => CurrentCycle);
            }
        }

        /// <summary>
        /// The progress of the current cycle.
        /// </summary>
        public int CycleProgress
        {
            get
            {
                return _cycleProgress;
            }
            protected set
            {
                // Once progress has reached 100 it is frozen until it is set back to 0. This stops
                // late timer updates from lowering a completed cycle, for example 100 then 40 is
                // ignored but 100 then 0 is accepted.
                if ((_cycleProgress >= 100) && (value != 0))
                {
                    return;
                }

                _cycleProgress = value;
                foreach (var channel in Channels)
                {
                    channel.CycleProgress = value;
                }
                OnPropertyChanged(() => CycleProgress);
            }
        }

        /// <summary>
        /// A list of channels enabled for the task.
        /// </summary>
        public List<DelayTaskChannel> Channels { get; protected set; }

        /// <summary>
        /// The overall results for the task given the last completed cycle.
        /// </summary>
        public DelayCycleStatsMessage LastStatsMessage
        {
            get
            {
                return _lastStatsMessage;
            }
            protected set
            {
                _lastStatsMessage = value;
                OnPropertyChanged(() => LastStatsMessage);
            }
        }

        /// <summary>
        /// A list of the results for the last completed cycle.
        /// </summary>
        public List<DelayResultMessage> LastResults
        {
            get
            {
                return _lastResults;
            }
            protected set
            {
                _lastResults = value;
                OnPropertyChanged(() => LastResults);
            }
        }

        /// <summary>
        /// The name of the task.
        /// </summary>
        public string TaskName
        {
            get
            {
                // This requires a descriptor to be set. A null descriptor throws here.
                return _taskDescriptor.FriendlySummaryTaskClassName;
            }
        }

        /// <summary>
        /// The unique identifier of the task.
        /// </summary>
        public string TaskID { get; set; }

        /// <summary>
        /// The descriptor of the task.
        /// </summary>
        public TaskDescriptor TaskDescriptor
        {
            get
            {
                return _taskDescriptor;
            }
            set
            {
                // The cast throws InvalidCastException for any descriptor that is not a
                // DelayTaskDescriptor.
                _taskDescriptor = (DelayTaskDescriptor)value;
                OnPropertyChanged(() => TaskDescriptor);
            }
        }

        /// <summary>
        /// The log object for writing information to the application log.
        /// </summary>
        protected ILog Log { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the task with its source and destination channels.
        /// </summary>
        /// <param name="taskDescriptor"></param>
        protected DelayTaskBase(DelayTaskDescriptor taskDescriptor)
        {
            _taskDescriptor = taskDescriptor;
            Channels = new List<DelayTaskChannel>();
            // If the source and destination indexes are equal, both channels share that logical
            // index. Lookups by index then always find the first one.
            var sourceMetaData = new ChannelMetaData((uint)_taskDescriptor.SourceChannelIndex, true);
            var destinationMetaData = new ChannelMetaData((uint)_taskDescriptor.DestinationChannelIndex, true);
            var sourceChannel = new DelayTaskChannel(new DelayChannelDescriptor((uint)_taskDescriptor.SourceChannelIndex)
            {
                MetaData = sourceMetaData,
                TaskDescriptor = _taskDescriptor
            });
            // Order matters: Channels[0] is the configured source and Channels[1] is the
            // configured destination.
            Channels.Add(sourceChannel);
            var destinationChannel = new DelayTaskChannel(new DelayChannelDescriptor((uint)_taskDescriptor.DestinationChannelIndex)
            {
                MetaData = destinationMetaData,
                TaskDescriptor = _taskDescriptor
            });
            Channels.Add(destinationChannel);
            Log = LogManager.GetLogger($"{GetType()} ");
        }

        #endregion

        #region Protected/Private Members

        /// <summary>
        /// The current cycle for the task.
        /// </summary>
        protected int _currentCycle;

        /// <summary>
        /// The progress of the current cycle.
        /// </summary>
        protected int _cycleProgress;

        /// <summary>
        /// The thread of execution used to run the task.
        /// </summary>
        protected Thread _delayThread;

        /// <summary>
        /// A flag indicating whether or not the task is currently executing.
        /// </summary>
        protected bool _isRunning;

        /// <summary>
        /// A list of the results for the last completed cycle.
        /// </summary>
        protected List<DelayResultMessage> _lastResults;

        /// <summary>
        /// The overall results for the task given the last completed cycle.
        /// </summary>
        protected DelayCycleStatsMessage _lastStatsMessage;

        /// <summary>
        /// The path of the log file for the task.
        /// </summary>
        protected string _logFilePath;

        /// <summary>
        /// The descriptor of the task.
        /// </summary>
        protected DelayTaskDescriptor _taskDescriptor;

        /// <summary>
        /// Pauses the task.
        /// </summary>
        public abstract void Pause();

        /// <summary>
        /// Prepares the task for measurement.
        /// </summary>
        protected abstract void Prime();
        
        /// <summary>
        /// Starts the timer used to watch for task progress.
        /// </summary>
        protected abstract void StartTimer();

        /// <summary>
        /// Loads the hardware device necessary for task execution.
        /// </summary>
        protected abstract void LoadDevice();

        /// <summary>
        /// Resets the measurement progress of the task.
        /// </summary>
        protected abstract void ResetProgress();

        /// <summary>
        /// Clears all results and resets the task.
        /// </summary>
        protected abstract void ResetMeasurements();

        /// <summary>
        /// Sets the output channel level of the hardware device.
        /// </summary>
        /// <param name="outputLevel"></param>
        protected abstract void SetOutputLevel(byte outputLevel);

        /// <summary>
        /// Sets the input channel level of the hardware device.
        /// </summary>
        /// <param name="inputLevel"></param>
        protected abstract void SetInputLevel(byte inputLevel);

        /// <summary>
        /// A callback that is executed whenever the timer expires.
        /// </summary>
        /// <param name="data"></param>
        protected abstract void ProgressTimerCallback(object data);

        /// <summary>
        /// Cancels the current measurement.
        /// </summary>
        protected abstract void CancelDelayMeasurement();

        /// <summary>
        /// Selects the algorithm to use for delay measurements.
        /// </summary>
        protected abstract void SelectMeasurementMethod();

        /// <summary>
        /// Executes a measurement cycle.
        /// </summary>
        protected abstract void MeasureDelay();

        /// <summary>
        /// Processes the results returned by the API.
        /// </summary>
        /// <returns>A list of delay results.</returns>
        protected abstract List<DelayResultMessage> ProcessDelayResults();

        /// <summary>
        /// Sets the output level for the specified channel.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="level"></param>
        protected abstract void SetOutputLevelByChannelIndex(int channelIndex, byte level);

        /// <summary>
        /// Sets the input level for the specified channel.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="level"></param>
        protected abstract void SetInputLevelByChannelIndex(int channelIndex, byte level);

        /// <summary>
        /// HACK: Performs delay measurements to fix a delay issue.
        /// </summary>
        protected abstract void HackMeasureDelay();

        /// <summary>
        /// The source channel index for the current measurement cycle.
        /// </summary>
        protected int SourceChannelIndex { get; private set; }

        /// <summary>
        /// The destination channel index for the current measurement cycle.
        /// </summary>
        protected int DestinationChannelIndex { get; private set; }

        /// <summary>
        /// The source task channel for the current measurement cycle.
        /// </summary>
        protected DelayTaskChannel SourceChannel { get; private set; }

        /// <summary>
        /// The destination task channel for the current measurement cycle.
        /// </summary>
        protected DelayTaskChannel DestinationChannel { get; private set; }

        /// <summary>
        /// The first task channel for the current measurement cycle.
        /// </summary>
        protected DelayTaskChannel Channel { get; private set; }

        /// <summary>
        /// Initializes the task and associated hardware.
        /// </summary>
        protected void Initialize()
        {
            // Call order: the device is loaded before the channels start, and progress is reset
            // after both. TotalCycles and CurrentCycle are set last so the thread starts from
            // cycle 0.
            Log.Info("Initializing delay task");
            // Load the device and reset the delay measurement state.
            LoadDevice();
            // Resets all the console output controls.
            foreach (var channel in Channels)
            {
                // Each channel gets two fresh identifiers for every start, so runs are never
                // merged.
                channel.Start(_logFilePath, Guid.NewGuid(), Guid.NewGuid());
            }
            // A failed progress reset is logged and does not stop initialization.
            try
            {
                Log.Info("Resetting delay API progress");
                // Reset the progress of the delay measurement.
                ResetProgress();
            }
            catch (Exception exception)
            {
                Log.Error("Error Resetting delay", exception);
            }
            TotalCycles = _taskDescriptor.Cycles;
            CurrentCycle = 0;
            LastResults = null;
        }

        /// <summary>
        /// Logs a message to the application wide logger.
        /// </summary>
        /// <param name="message"></param>
        protected void LogMessage(IMessage message)
        {
            // Messages are forwarded as a TaskMessage event only. Nothing is written to Log here.
            OnTaskMessage(message.GetString(false));
        }

        /// <summary>
        /// The thread in which measurement cycles take place.
        /// </summary>
        [STAThread]
        private void DelayTaskThread()
        {
            // While the task is running and we aren't at our total cycle count
            // start a new measurement cycle.
            while (CurrentCycle++ < TotalCycles && _isRunning)
            {
                // For Nomads only, prime the measurement if the option was toggled.
                if (this is NomadDelayTask)
                {
                    // Priming runs before ResetProgress, so priming activity does not count toward
                    // the cycle's progress.
                    if (_taskDescriptor.IsAudioPrimingEnabled)
                    {
                        Prime();
                    }
                }
                Log.Info($"Current cycle: {CurrentCycle}");
                ResetProgress();
                // The indexes are restored from the descriptor every cycle, so a swap applies only
                // to the cycle that made it.
                SourceChannelIndex = _taskDescriptor.SourceChannelIndex;
                DestinationChannelIndex = _taskDescriptor.DestinationChannelIndex;

                // If channel alternation is enabled swap the source and
                // destination channels every other cycle.
                if (_taskDescriptor.AlternateChannels && CurrentCycle % 2 == 0)
                {
                    SourceChannelIndex = _taskDescriptor.DestinationChannelIndex;
                    DestinationChannelIndex = _taskDescriptor.SourceChannelIndex;
                }
                Log.Info($"Source channel index: {SourceChannelIndex}");
                Log.Info($"Destination channel index: {DestinationChannelIndex}");

                // Set up the source and destination based on how the task was configured.
                Channel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == _taskDescriptor.SourceChannelIndex);
                SourceChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == SourceChannelIndex);
                DestinationChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == DestinationChannelIndex);
                // Log source and destination channel input levels 
                Log.Info("Updating audio levels");
                // The lookups above return null if no channel has the index, and these lines then
                // throw on the background thread.
                Log.Info($"Input Level: {DestinationChannel.InputLevel} on channel {DestinationChannelIndex}");
                Log.Info($"Output Level: {SourceChannel.OutputLevel} on channel {SourceChannelIndex}");
                // Levels are cast to byte, so any value above 255 wraps around.
                SetOutputLevel((byte)SourceChannel.OutputLevel);
                SetInputLevel((byte)DestinationChannel.InputLevel);
                // Choose the measurement method.
                SelectMeasurementMethod();

                // Update the channel state.
                foreach (var channel in Channels)
                {
                    // The channel numbers are shown starting from 1, for example index 0 to index
                    // 1 is shown as "Channel 1 to Channel 2".
                    channel.State = $"Channel {SourceChannelIndex + 1} to Channel {DestinationChannelIndex + 1}";
                }
                // Measure the delay for the current cycle.
                Log.Info("Measuring delay from API");

                // This must block until the cycle's measurement finishes. The results are read
                // right after it.
                MeasureDelay();
                // Check if the measurement is complete even if the user has cancelled via the UI client.
                if (!_isRunning)
                {
                    break;
                }
                // Results are replaced as a whole each cycle, so only the last completed cycle is
                // kept.
                LastResults = ProcessDelayResults();
                // Check if the measurement is complete even if the user has cancelled via the UI client.
                if (!_isRunning)
                {
                    break;
                }
                // Cancel the current measurement and clean up.
                // Cancel should only happen now first before the next cycle.
                CancelDelayMeasurement();
                // Wait for 1 second before starting the next cycle.
                System.Threading.Thread.Sleep(1000);
            }

            // When the task is complete, queue a work item to stop the task.
            ThreadPools.QueueUserWorkItem((data) => StopThread(data));
        }

        /// <summary>
        /// The callback that is executed when the task has been completed.
        /// </summary>
        /// <param name="data"></param>
        private void StopThread(object data)
        {
            Stop(false);
        }

        /// <summary>
        /// HACK: Temporarily fix for delay measurement being 1ms higher when measured
        /// from channel 1 to channel 2.  To correct this we have to run the measurement
        /// in the opposite direction first.
        /// </summary>
        private void HackToFixDelayIssue()
        {
            // With destination 0, 2 or 4, the reverse direction is measured first and the
            // configured direction second. Any other destination uses the opposite order.
            if (_taskDescriptor.DestinationChannelIndex == 0
                || _taskDescriptor.DestinationChannelIndex == 2
                || _taskDescriptor.DestinationChannelIndex == 4)
            {
                SourceChannelIndex = _taskDescriptor.DestinationChannelIndex;
                DestinationChannelIndex = _taskDescriptor.SourceChannelIndex;

                // Set up the source and destination based on how the task was configured.
                SourceChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == SourceChannelIndex);
                DestinationChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == DestinationChannelIndex);

                SetOutputLevel((byte)SourceChannel.OutputLevel);
                SetInputLevel((byte)DestinationChannel.InputLevel);

                HackMeasureDelay();

                SourceChannelIndex = _taskDescriptor.SourceChannelIndex;
                DestinationChannelIndex = _taskDescriptor.DestinationChannelIndex;

                // Set up the source and destination based on how the task was configured.
                SourceChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == SourceChannelIndex);
                DestinationChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == DestinationChannelIndex);

                SetOutputLevel((byte)SourceChannel.OutputLevel);
                SetInputLevel((byte)DestinationChannel.InputLevel);

                // SourceChannel and DestinationChannel are left in the state of the last
                // measurement in each branch. The cycle loop then sets them again.
                HackMeasureDelay();
            }
            else
            {
                SourceChannelIndex = _taskDescriptor.SourceChannelIndex;
                DestinationChannelIndex = _taskDescriptor.DestinationChannelIndex;

                // Set up the source and destination based on how the task was configured.
                SourceChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == SourceChannelIndex);
                DestinationChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == DestinationChannelIndex);

                SetOutputLevel((byte)SourceChannel.OutputLevel);
                SetInputLevel((byte)DestinationChannel.InputLevel);

                HackMeasureDelay();

                SourceChannelIndex = _taskDescriptor.DestinationChannelIndex;
                DestinationChannelIndex = _taskDescriptor.SourceChannelIndex;

                // Set up the source and destination based on how the task was configured.
                SourceChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == SourceChannelIndex);
                DestinationChannel = Channels.FirstOrDefault(c => c.LogicalChannelIndex == DestinationChannelIndex);

                SetOutputLevel((byte)SourceChannel.OutputLevel);
                SetInputLevel((byte)DestinationChannel.InputLevel);

                HackMeasureDelay();
            }
        }

        /// <summary>
        /// Event invoker for the task TaskStarted event.
        /// </summary>
        protected void OnTaskStarted()
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from causing a null
            // call between the check and the invoke.
            var handler = TaskStarted;
            if (handler != null)
            {
                // The timestamp comes from the shared component clock, not the local machine time.
                handler(this, new TaskStartedEventArgs(SharedCompnentInfo.Instance.NomadDateTimeUtc));
            }
        }

        /// <summary>
        /// Event invoker for the task TaskCompleted event.
        /// </summary>
        protected void OnTaskCompleted()
        {
            var handler = TaskCompleted;
            if (handler != null)
            {
                handler(this, new TaskCompletedEventArgs(SharedCompnentInfo.Instance.NomadDateTimeUtc));
            }
        }

        /// <summary>
        /// Event invoker for the task TaskMessage event.
        /// </summary>
        /// <param name="message"></param>
        protected void OnTaskMessage(string message)
        {
            var handler = TaskMessage;
            if (handler != null)
            {
                handler(this, new TaskMessageEventArgs(message));
            }
        }

        /// <summary>
        /// Event invoker for the task TaskWarningMessage event.
        /// </summary>
        /// <param name="message"></param>
        protected void OnTaskWarning(string message)
        {
            var handler = TaskWarningMessage;
            if (handler != null)
            {
                handler(this, new TaskMessageEventArgs(message));
            }
        }

        /// <summary>
        /// Event invoker for the task TaskErrorMessage event.
        /// </summary>
        /// <param name="message"></param>
        protected void OnTaskError(string message)
        {
            var handler = TaskErrorMessage;
            if (handler != null)
            {
                handler(this, new TaskMessageEventArgs(message));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the task.
        /// </summary>
        public void Start(string logFilePath)
        {
            Log.Info("Starting delay task");
            // This changes the current directory for the whole process, so relative paths for the
            // extracted helper files resolve to the assembly folder.
            System.IO.Directory.SetCurrentDirectory(LibExtractor.LOCAL_DIRECTORY);

            _logFilePath = logFilePath;
            // Order matters: results are cleared, the two-direction pre-measurement runs, and then
            // Initialize resets progress and cycle counters before the thread starts.
            ResetMeasurements();
            HackToFixDelayIssue();
            Initialize();
            // _isRunning must be true before the thread starts, because the loop condition checks
            // it.
            _isRunning = true;
            _delayThread = new Thread(DelayTaskThread);
            // As a background thread, it does not keep the process alive on exit.
            _delayThread.IsBackground = true;
            _delayThread.Priority = ThreadPriority.Highest;
            _delayThread.Name = "DelayThread";
            _delayThread.Start();
            StartTimer();
            OnTaskStarted();
        }

        /// <summary>
        /// Stops the task.
        /// </summary>
        public void Stop(bool stoppedExternally)
        {
            // This makes Stop idempotent: a second call, whether external or from the finished
            // thread, does nothing.
            if (!_isRunning)
            {
                return;
            }

            Log.Info("Stopping");
            // Clearing the flag only signals the thread, which exits at its next check. Stop does
            // not wait for it.
            _isRunning = false;

            ResetMeasurements();

            OnTaskCompleted();
        }

        #endregion
        #region Protected/Private Static Members

        protected static double GetMedianDelay(double[] delays)
        {
            // This sorts the caller's array in place. An empty array throws at the index below.
            Array.Sort(delays);

            // Case in which only 1 delay result only - just return that one.
            if (delays.Length < 2)
            {
                return delays[0];
            }
            var mid = delays.Length/2;
            // For an odd length, the middle element is used. For an even length, the two middle
            // elements are averaged, for example {1, 2, 3, 4} gives (2 + 3) * 0.5 = 2.5.
            if ((delays.Length & 1) == 1)
            {
                return delays[mid];
            }
            return (delays[mid - 1] + delays[mid])*0.50;
        }

        protected static double GetStdDevDelays(double[] delays)
        {
            double tmp;
            double std = 0;
            for (var i = 0; i < delays.Length; i++)
            {
                tmp = delays[i] - delays.Average();
                std += tmp*tmp;
            }

            // This is the population standard deviation, dividing by n rather than n - 1. For
            // example, {1, 3} has a mean of 2, giving sqrt((1 + 1) / 2) = 1. An empty array gives
            // 0 / 0, which is NaN.
            std = Math.Sqrt(std/delays.Length);
            return std;
        }

        #endregion
    }
}
