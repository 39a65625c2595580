namespace Welsaro.Components.TaskFramework.Channels
{
    using Comparers;
    using Data;
    using Devices;
    using Welsaro.Components.MVVM.Classes;
    using Welsaro.Components.Messages;
    using Welsaro.Components.TaskFramework.Tasks;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    ///     Logger that is specialized for logging; encapsulates info on channels, tests, and any
    ///     extended meta data.
    /// </summary>
    public class TaskChannelLogger : ObservableObject
    {
        public static log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("TaskChannelLogger "));

        /// <summary>
        ///     First line of a channel log file
        /// </summary>
        public const string FILE_HEADER = "%CHANNEL";

        /// <summary>
        ///     Delimiter for channel metadata segment
        /// </summary>
        private const string CHANNEL_META_DATA_DELIMTER = "%CMD";

        /// <summary>
        ///     Delimiter for task metadata segment
        /// </summary>
        private const string TASK_META_DATA_DELIMITER = "%TDMD";

        /// <summary>
        ///     Delimiter for extended meta data segments
        /// </summary>
        private const string EXTENDED_META_DATA_DELIMITER = "%EMD";

        /// <summary>
        ///     Formatting of meta data strings; in this way we can recover
        ///     the key as well as the value.
        /// </summary>
        private const string META_DATA_STRING_FORMAT = "{0}=[{1}]";

        /// <summary>
        ///     So that we can add a message to the collection without concurrency issues
        /// </summary>
        private readonly object _messageLock = new object();

        private bool _isOpen;
        private StreamWriter _writer;

        /// <summary>
        /// This is the snapshot filled by CloneSortedList. It is read by GetMessages while it is
        /// non-empty.
        /// </summary>
        private readonly SortedList<long, IMessage> savedSortedMessages = new SortedList<long, IMessage>();
        private ChannelMetaData channelMetaData;
        private Dictionary<string, string> extendedMetaData;

        private string filePath;

        private uint originalChannelIndex;

        private string probePairId;

        #region Properties

        /// <summary>
        ///     Defines if this logger has completed the test. If not, even if the task descriptor says it is complete, data will
        ///     continue to be added
        /// </summary>
        public bool IsComplete
        {
            get => isComplete;
            private set => SetProperty(ref isComplete, value, nameof(IsComplete));
        }

        /// <summary>
        ///     Is only true if it was manually terminated instead of ending naturally
        /// </summary>
        public bool IsForcedComplete
        {
            get => isForcedComplete;
            private set => SetProperty(ref isForcedComplete, value, nameof(IsForcedComplete));
        }

        /// <summary>
        ///     Ordered collection of messages received on this channel.
        /// </summary>
        public SortedList<long, IMessage> SortedMessages
        {
            get => sortedMessages;
            set => SetProperty(ref sortedMessages, value, nameof(SortedMessages));
        }

        /// <summary>
        ///     Defines the criteria that identifies what data is put into this channel
        /// </summary>
        public TaskDescriptor TaskDescriptor
        {
            get => taskDescriptor;
            private set => SetProperty(ref taskDescriptor, value, nameof(TaskDescriptor));
        }

        private bool isComplete;
        private bool isForcedComplete;
        private SortedList<long, IMessage> sortedMessages;
        private TaskDescriptor taskDescriptor;

        /// <summary>
        ///     Metadata of the channel/device the messages were recorded on.
        /// </summary>
        public virtual ChannelMetaData ChannelMetaData
        {
            get => channelMetaData;
            set => SetProperty(ref channelMetaData, value, nameof(ChannelMetaData));
        }

        /// <summary>
        ///     Additional meta data that is not necessarily provided in the task descriptor. Users can
        ///     add their own meta data to this to annotate the session they are saving.
        /// </summary>
        public Dictionary<string, string> ExtendedMetaData
        {
            get => extendedMetaData;
            private set => SetProperty(ref extendedMetaData, value, nameof(ExtendedMetaData));
        }

        /// <summary>
        ///     Where to save the log file
        /// </summary>
        public string FilePath
        {
            get => filePath;
            set => SetProperty(ref filePath, value, nameof(FilePath));
        }

        /// <summary>
        ///     So that multiple parties can convey how a file was originally created and processed.
        /// </summary>
        public uint OriginalChannelIndex
        {
            get => originalChannelIndex;
            set => SetProperty(ref originalChannelIndex, value, nameof(OriginalChannelIndex));
        }

        #endregion

        /// <summary>
        ///     Collection of messages contained in this logger
        /// </summary>
        public virtual IEnumerable<IMessage> Messages => SortedMessages.Values;

        public bool IsLandline { get; set; }

        public string ProbePairId
        {
            get => probePairId;
            set => SetProperty(ref probePairId, value, nameof(ProbePairId));
        }

        public void CloneSortedList()
        {
            lock (_messageLock)
            {
                this.savedSortedMessages.Clear();

                // Keys are copied unchanged from the live list, so Add cannot collide here.
                foreach (var message in this.SortedMessages) this.savedSortedMessages.Add(message.Key, message.Value.Clone());
            }
        }

        /// <summary>
        ///     Add a range of messages to the log. Will respect timestamps for their location in the log.
        /// </summary>
        /// <param name="messages"></param>
        public void AddRange(IEnumerable<IMessage> messages)
        {
            foreach (var message in messages) AddMessage(message);
        }

        /// <summary>
        ///     Throws the message into the task channel logger (if created)
        ///     Will not write to disk though
        /// </summary>
        /// <param name="message"></param>
        public void AddMessage(IMessage message)
        {
            lock (_messageLock)
            {
                //Results can arrive with identical timestamps; a duplicate is shifted by one tick
                //so that the sorted list accepts it
                if (SortedMessages.ContainsKey(message.Header.DateTime.Ticks))
                {
                    // The lock is re-entrant, so this recursive call may take it again. The retry
                    // stores the clone, not the caller's instance, and repeats until a free tick
                    // is found. Three results at tick 1000 end up at 1000, 1001 and 1002.
                    var newMessage = message.Clone();
                    newMessage.Header.DateTime = message.Header.DateTime.AddTicks(1);
                    this.AddMessage(newMessage);
                }
                else
                {
                    // This runs only on the branch that actually inserts, so a tick-shifted clone
                    // still clears the placeholders of its cycle.
                    ClearPlaceholders(message);
                    SortedMessages.Add(message.Header.DateTime.Ticks, message);
                }
            }
        }

        /// <summary>
        ///     Throws the message into the task channel logger (if created)
        ///     Will not write to disk though
        /// </summary>
        /// <param name="message"></param>
        public void AddMessage(IMessage message, bool isLandLine)
        {
            //Only landline audio results are taken; they are marked as received
            if (false == isLandLine)
                return;
            // For a landline call, any message that is not a MOS result is dropped without notice.
            if (message is MOSResultBaseMessage mosMessage)
            {
                mosMessage.TransferDirection = AudioTransferDirection.Downlink;
                lock (_messageLock)
                {
                    //Results can arrive with identical timestamps; a duplicate is shifted by one tick
                    //so that the sorted list accepts it
                    if (SortedMessages.ContainsKey(mosMessage.Header.DateTime.Ticks))
                    {
                        var newMessage = mosMessage.Clone();
                        newMessage.Header.DateTime = mosMessage.Header.DateTime.AddTicks(1);
                        // The retry goes through the one-argument overload, so the landline check
                        // and the direction assignment are not applied a second time.
                        this.AddMessage(newMessage);
                    }
                    else
                    {
                        ClearPlaceholders(mosMessage);
                        SortedMessages.Add(mosMessage.Header.DateTime.Ticks, mosMessage);
                    }
                }
            }
        }

        public void ChangeTransferDirectionAndAddMessagesLandLine(IEnumerable<MOSResultBaseMessage> llmessages)
        {
            lock (_messageLock)
            {
                foreach (var mosMessage in llmessages)
                    try
                    {
                        // This path skips tick shifting and placeholder clearing. A message whose
                        // tick is already taken makes Add throw, and the empty catch drops it and
                        // goes on to the next. Transfer direction is left as it is.
                        if (mosMessage.MessageType == MessageTypes.AUDIO_CYCLE_DETAILED_RESULT || mosMessage.MessageType == MessageTypes.AUDIO_CYCLE_SUMMARY_RESULT)
                            SortedMessages.Add(mosMessage.Header.DateTime.Ticks, mosMessage);
                    }
                    catch (Exception)
                    {
                    }
            }
        }

        /// <summary>
        ///     Thread safe way to remove a message from the collection of messages in this log
        /// </summary>
        /// <param name="message"></param>
        public void RemoveMessage(IMessage message)
        {
            lock (_messageLock)
            {
                // Removal is by timestamp tick only, so whatever message sits at that tick is
                // removed, even if it is a different instance.
                if (false == SortedMessages.ContainsKey(message.Header.DateTime.Ticks)) return;
                SortedMessages.Remove(message.Header.DateTime.Ticks);
            }
        }

        public void ClearMessages()
        {
            lock (_messageLock)
            {
                SortedMessages.Clear();
            }
        }

        /// <summary>
        ///     Create a new task channel logger specifically designed for taking created tasks and
        ///     their results and places them into this channel
        /// </summary>
        /// <param name="outputFilePath"></param>
        /// <param name="taskChannel">Task channel that is assigned to a given logger</param>
        public TaskChannelLogger(string outputFilePath, ITaskChannel taskChannel)
        {
            FilePath = outputFilePath;
            SortedMessages = new SortedList<long, IMessage>();
            ExtendedMetaData = new Dictionary<string, string>();
            ChannelMetaData = taskChannel.MetaData;
            TaskDescriptor = taskChannel.TaskDescriptor;
            IsComplete = false;
            IsForcedComplete = false;
            OriginalChannelIndex = taskChannel.LogicalChannelIndex;
            ProbePairId = TaskDescriptor.ProbePairId;
        }

        /// <summary>
        ///     Create a new task channel logger specifically designed for taking created tasks and
        ///     their results and places them into this channel
        /// </summary>
        /// <param name="outputFilePath"></param>
        public TaskChannelLogger(string outputFilePath, uint logicalChannelIndex, TaskDescriptor taskDescriptor)
        {
            FilePath = outputFilePath;
            SortedMessages = new SortedList<long, IMessage>();
            ExtendedMetaData = new Dictionary<string, string>();
            ChannelMetaData = new ChannelMetaData(logicalChannelIndex, !taskDescriptor.IsAudioOverAnalog);
            TaskDescriptor = taskDescriptor;
            IsComplete = false;
            IsForcedComplete = false;
            OriginalChannelIndex = logicalChannelIndex;
            this.ProbePairId = this.TaskDescriptor.ProbePairId;
        }

        /// <summary>
        ///     Create a new task channel logger specifically designed for taking created tasks and
        ///     their results and places them into this channel. Path is configured later.
        /// </summary>
        public TaskChannelLogger(uint logicalChannelIndex, TaskDescriptor taskDescriptor)
        {
            FilePath = string.Empty;
            SortedMessages = new SortedList<long, IMessage>();
            ExtendedMetaData = new Dictionary<string, string>();
            ChannelMetaData = new ChannelMetaData(logicalChannelIndex, !taskDescriptor.IsAudioOverAnalog);
            TaskDescriptor = taskDescriptor;
            IsComplete = false;
            IsForcedComplete = false;
            OriginalChannelIndex = logicalChannelIndex;
            this.ProbePairId = this.TaskDescriptor.ProbePairId;
        }

        /// <summary>
        ///     Creates a new debug logger(e.g.np-file parser) this is only used to
        ///     recreate log files from an input text file. In this way we
        ///     can get a complete Task descriptor from
        ///     a file instead of needing to know the task descriptor prior to
        ///     file parsing.
        /// </summary>
        /// <param name="taskDescriptor"></param>
        /// <param name="channelMetaData"></param>
        /// <param name="extendedMetaData"></param>
        /// <param name="messages"></param>
        internal TaskChannelLogger(TaskDescriptor taskDescriptor, ChannelMetaData channelMetaData, Dictionary<string, string> extendedMetaData, List<IMessage> messages)
        {
            TaskDescriptor = taskDescriptor;
            ChannelMetaData = channelMetaData;
            ExtendedMetaData = extendedMetaData;
            SortedMessages = new SortedList<long, IMessage>();

            foreach (var message in messages.Where(message => null != message)) AddMessage(message);

            // The landline device type overrides a stored "False". bool.Parse accepts only "True"
            // or "False", ignoring case, and throws otherwise.
            if (this.ExtendedMetaData.ContainsKey("IsLandline")) this.IsLandline = bool.Parse(this.ExtendedMetaData["IsLandline"]);
            if (TaskDescriptor.SelectedExternalDevice == ExternalDevice.LandLineRemoteReceiver) //LL Audio debug
                this.IsLandline = true;
            if (ExtendedMetaData.ContainsKey("IsComplete")) IsComplete = bool.Parse(ExtendedMetaData["IsComplete"]);

            if (ExtendedMetaData.ContainsKey("IsForcedComplete"))
                IsForcedComplete = bool.Parse(ExtendedMetaData["IsForcedComplete"]);
            else
                IsForcedComplete = false;

            if (ExtendedMetaData.ContainsKey("FilePath")) FilePath = ExtendedMetaData["FilePath"];

            // channelMetaData is read only when the key is absent. In a file written by this class
            // the key is always present.
            if (ExtendedMetaData.ContainsKey("OriginalChannelIndex"))
                OriginalChannelIndex = uint.Parse(ExtendedMetaData["OriginalChannelIndex"]);
            else
                OriginalChannelIndex = channelMetaData.LogicalChannelIndex;
            if (ExtendedMetaData.ContainsKey("ProbePairId"))
                ProbePairId = ExtendedMetaData["ProbePairId"];
            else
                ProbePairId = taskDescriptor.ProbePairId;
        }

        // Parameterless constructor is here for external libraries that make use of this class
        protected TaskChannelLogger()
        {
            // Should not be used anywhere in realtime code
        }

        /// <summary>
        ///     Open the logger so that as messages are written to it, the
        ///     system will not error out.
        /// </summary>
        public void Open()
        {
            if (_isOpen) return;

            try
            {
                // FileMode.Create truncates an existing log. FileShare.Read lets other readers
                // follow the file, and AutoFlush pushes each line out as it is written.
                _writer = new StreamWriter(File.Open(FilePath, FileMode.Create, FileAccess.Write, FileShare.Read)) { AutoFlush = true };

                lock (_writer)
                {
                    // Write the meta information to the log file
                    _writer.Write(GetMetaData());
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Failed to open stream writer", ex);
                throw ex;
            }

            // Prepare messages to be stored
            _isOpen = true;
        }

        public void Close()
        {
            lock (_messageLock)
            {
                if (false == _isOpen) return;

                // Cleared before closing, so a Close that throws is not attempted again.
                _isOpen = false;

                try
                {
                    lock (_writer)
                    {
                        _writer.Flush();
                        _writer.Close();
                    }
                }
                catch (Exception ex)
                {
                    LogTo.Error("Failed to close writer", ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        ///     Given a log file path, reads all of the messages and meta data
        ///     from the file and creates the appropriate debug-task channel logger
        ///     to recreate the logs and metadata in the file
        /// </summary>
        /// <param name="inputFile"></param>
        /// <returns></returns>
        public static TaskChannelLogger ParseFile(string inputFile)
        {
            string fileText = string.Empty;

            using (var reader = new StreamReader(inputFile))
                fileText = reader.ReadToEnd();

            return ParseFileText(fileText);
        }

        public static TaskChannelLogger ParseFileText(string fileText)
        {
            var messages = new List<IMessage>();

            // Lines are split on Environment.NewLine, which matches what the
            // StreamWriter.WriteLine calls in this class produce.
            var lines = fileText.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            var channelMetaDataSections = fileText.Split(new[] { CHANNEL_META_DATA_DELIMTER }, StringSplitOptions.RemoveEmptyEntries);
            var taskMetaDataSections = fileText.Split(new[] { TASK_META_DATA_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
            var extendedMetaDataSections = fileText.Split(new[] { EXTENDED_META_DATA_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
            ChannelMetaData channelMetaData = null;
            TaskDescriptor taskDescriptor = null;
            Dictionary<string, string> extendedMetaData = new Dictionary<string, string>();

            // Each section is framed by its delimiter before and after, so piece 1 is the content
            // between the two. For "%CHANNEL\n%CMD\nA=[1]\n%CMD\n%TDMD..." the pieces are
            // "%CHANNEL\n", "\nA=[1]\n" and the rest. The header line in front is what keeps index
            // 1 on the content, since RemoveEmptyEntries would drop an empty first piece.
            if (channelMetaDataSections.Length >= 2)
                channelMetaData = ParseChannelMetaDataSection(channelMetaDataSections[1].Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));

            // Without a task section, taskDescriptor stays null, and the constructor at the end
            // reads its SelectedExternalDevice. Such a file therefore cannot be loaded.
            if (taskMetaDataSections.Length >= 2)
                taskDescriptor = ParseTaskMetaDataSection(taskMetaDataSections[1].Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));

            if (extendedMetaDataSections.Length >= 2)
                extendedMetaData = ParseExtendedMetaDataSection(extendedMetaDataSections[1].Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));

            foreach (var line in lines)
            {
                // Every other line goes to MessageFactory, metadata lines included. A line that
                // throws is logged, and a null result is skipped.
                if (false == line.Contains("QxdmInterfaces"))
                {
                    IMessage message = null;

                    try
                    {
                        message = MessageFactory.CreateMessage(line);
                    }
                    catch (Exception ex)
                    {
                        LogTo.Error(string.Format("Failed to CreateMessage from line : {0}", line), ex);
                    }

                    if (null != message)
                        messages.Add(message);
                }
            }

            return new TaskChannelLogger(taskDescriptor, channelMetaData, extendedMetaData, messages);
        }

        /// <summary>
        ///     Filters down a list of messages to what a user is requesting
        /// </summary>
        public IEnumerable<T> GetMessages<T>()
        {
            lock (_messageLock)
            {
                // Once CloneSortedList has stored a non-empty snapshot, reads return that snapshot
                // instead of the live messages. ClearMessages does not reset it.
                if (this.savedSortedMessages.Count > 0)
                    return savedSortedMessages.Values.OfType<T>().ToList();
                return SortedMessages.Values.OfType<T>().ToList();
            }
        }

        /// <summary>
        ///     Removes the placeholder audio results of the same cycle and transfer direction
        ///     once a result for them is added to the log.
        /// </summary>
        private void ClearPlaceholders(IMessage message)
        {
            // Placeholders() is lazy, and RemoveMessage changes SortedMessages. The ToList on the
            // query must stay so that the list is not modified while it is being enumerated. The
            // incoming message is not yet stored, so it is never among the removed placeholders.
            if (message is MOSResultBaseMessage voiceCycle)
            {
                //get all other messages in the log that are of this type, for this cycle, and for the same transfer direction

                var existingPlaceholders = Placeholders().Where(baseMessage => baseMessage.CycleNumber == voiceCycle.CycleNumber && baseMessage.TransferDirection == voiceCycle.TransferDirection).ToList();

                if (!existingPlaceholders.Any()) return;

                foreach (var placeholder in existingPlaceholders) RemoveMessage(placeholder);
            }
        }

        /// <summary>
        ///     Find messages in the log that are placeholders.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MOSResultBaseMessage> Placeholders()
        {
            lock (_messageLock)
            {
                // The lock only covers building the query. The filter runs later, when the caller
                // enumerates it, and by then the lock is released.
                return Messages.OfType<MOSResultBaseMessage>().Where(message => message.IsPlaceholder());
            }
        }

        /// <summary>
        ///     Save this log file.
        /// </summary>
        /// <param name="outputFilePath"></param>
        public void Save(string outputFilePath)
        {
            // The target file is truncated by FileMode.Create. Building the text refreshes the
            // completion keys in ExtendedMetaData.
            var wasOpen = _isOpen;
            _isOpen = true;

            using (var writer = new StreamWriter(File.Open(outputFilePath, FileMode.Create)))
            {
                writer.WriteLine(GetFileText());
            }

            _isOpen = wasOpen;
        }

        /// <summary>
        ///     Appends a given message to the task channel logger. If you will be
        ///     writing to a sortedMessages concurrently, you should make use of the
        ///     _messageLock. Also, it is assumed that you have called open
        ///     before you try to write messages.
        /// </summary>
        /// <param name="message"></param>
        public void LogMessage(IMessage message)
        {
            // When the logger is not open, the message is neither written nor kept in memory.
            if (false == _isOpen) return;

            lock (_messageLock)
            {
                AddMessage(message);
            }

            try
            {
                lock (_writer)
                {
                    // The line is built from the passed message, not from the tick-shifted clone
                    // that AddMessage may have stored.
                    _writer.WriteLine(message.GetString(true));
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Failed to writeline", ex);
                throw ex;
            }
        }

        /// <summary>
        ///     Used for the message of the last cycle: adds it to the log and writes it
        ///     to the log file, opening the file first if it is not yet open.
        /// </summary>
        /// <param name="message"></param>
        public void LogMessageLastCycle(IMessage message)
        {
            lock (_messageLock)
            {
                AddMessage(message);
            }

            try
            {
                if (false == _isOpen)
                {
                    // Unlike Open, this path writes no %CHANNEL header or metadata sections before
                    // the message line. FileMode.Append keeps any existing file content.
                    _writer = new StreamWriter(File.Open(FilePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                    { AutoFlush = true };
                    _isOpen = true;
                }

                lock (_writer)
                {
                    _writer.WriteLine(message.GetString(true));
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Failed to writeline", ex);
                throw ex;
            }
        }

        /// <summary>
        ///     Given another logger, merge the contents of the other one into
        ///     this one as long as tasks are of the same friendly name
        ///     or one of them is a landline task
        /// </summary>
        /// <param name="sourceTaskChannelLogger"></param>
        /// <returns></returns>
        public bool MergeTaskChannelLogger(TaskChannelLogger sourceTaskChannelLogger)
        {
            //1.9.0.54 allow Landline merge with other tasks
            if (TaskDescriptor.FriendlyTaskClassName != "Landline" && sourceTaskChannelLogger.TaskDescriptor.FriendlyTaskClassName != "Landline"
                && TaskDescriptor.FriendlyTaskClassName != sourceTaskChannelLogger.TaskDescriptor.FriendlyTaskClassName)
                return false;

            // A merge is accepted when either side is named "Landline" or both names match. For
            // LLMTVQ, only the source's MOS results are taken, and they are marked Received. The
            // source list is copied with ToList, but its own lock is not taken.
            var messageComparer = new Comparers.MessageComparer();

            lock (_messageLock)
            {
                //1.4.1 bugfix to side A result logging
                if (TaskDescriptor.TaskType == TaskType.LLMTVQ || sourceTaskChannelLogger.TaskDescriptor.TaskType == TaskType.LLMTVQ)
                    sourceTaskChannelLogger.SortedMessages.ToList().ForEach(pair => { AddMessage(pair.Value, true); });
                else
                    sourceTaskChannelLogger.SortedMessages.ToList().ForEach(pair => { AddMessage(pair.Value); });
                return true;
            }
        }

        public bool SmarterReplace(MOSSummaryResultBaseMessage newMessage)
        {
            lock (_messageLock)
            {
                //Match: ChannelIndex, CycleNumber, TaskId, TransferDirection and TimeStampUTC
                var existingMessage = Messages.OfType<MOSSummaryResultBaseMessage>().FirstOrDefault(message =>
                           message.Header.ChannelIndex == newMessage.Header.ChannelIndex
                           && message.CycleNumber == newMessage.CycleNumber
                           && message.Header.TaskID == newMessage.Header.TaskID
                           && message.TransferDirection == newMessage.TransferDirection
                            && message.TimeStampUTC == newMessage.TimeStampUTC
                            );

                if (null != existingMessage)
                {
                    //To avoid duplication of items we will keep the old timestamp and substitute the old message with the new message
                    newMessage.Header = existingMessage.Header;
                    // The new message takes the existing header, so its tick equals the existing
                    // key and the indexer overwrites instead of adding. When nothing matches,
                    // nothing is stored and the caller gets false.
                    SortedMessages[newMessage.Header.DateTime.Ticks] = newMessage;

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void ReplaceAudioCycleMessageByTimestamp(MOSSummaryResultBaseMessage newMessage)
        {
            lock (this._messageLock)
            {
                var existingMessage = this.Messages.OfType<MOSSummaryResultBaseMessage>()
                    .FirstOrDefault(message => (null != message) && message.TimeStampUTC.Equals(newMessage.TimeStampUTC));

                if (null != existingMessage)
                {
                    // The match is on TimeStampUTC alone, and the first hit wins. Only DateTime is
                    // taken from the existing header, so the replacement lands on the existing
                    // key.
                    newMessage.Header.DateTime = existingMessage.Header.DateTime;
                    this.SortedMessages[existingMessage.Header.DateTime.Ticks] = newMessage;
                }
            }
        }

        public void ReplaceAudioCycleMessageByTimestamp(MOSDetailResultBaseMessage newMessage)
        {
            lock (this._messageLock)
            {
                var existingMessage = this.Messages.OfType<MOSDetailResultBaseMessage>()
                    .FirstOrDefault(message => (null != message) && message.TimeStampUTC.Equals(newMessage.TimeStampUTC));

                if (null != existingMessage)
                {
                    // Same rule as the summary overload: match on TimeStampUTC only and reuse the
                    // existing tick.
                    newMessage.Header.DateTime = existingMessage.Header.DateTime;
                    this.SortedMessages[existingMessage.Header.DateTime.Ticks] = newMessage;
                }
            }
        }

        public void ReplaceGpsInformation(TaskChannelLogger pristineLogger)
        {
            lock (this._messageLock)
            {
                try
                {
                    //for CallResultMessageBase
                    if (null != pristineLogger)
                    {
                        var pristineMessages = pristineLogger.GetMessages<CallResultMessageBase>();
                        foreach (var smessage in this.SortedMessages)
                        {
                            if (smessage.Value is ClientCallResultMessage)
                            {
                                var clientCallResMessage = smessage.Value as ClientCallResultMessage;

                                // This reads pristineLogger through GetMessages, so its saved
                                // snapshot is used when it has one.
                                var filteredMessages = pristineMessages.Where(presul => presul.CallID == clientCallResMessage.CallID).ToList();
                                if (filteredMessages.Count == 0)
                                    continue;
                                var filteredMessage = filteredMessages[0];
                                var timeDiff = GetTimeDiff(filteredMessages[0], clientCallResMessage);
                                if ((null != filteredMessages) && (filteredMessages.Count() > 1))
                                {
                                    foreach (var fmessage in filteredMessages)
                                    {
                                        var tempTimeDiff = GetTimeDiff(fmessage, clientCallResMessage);

                                        // The candidate with the same CallID and the closest
                                        // ClientStartTimeUTC wins, and on a tie the first is kept.
                                        // With gaps of 300 ms and 120 ms, the second candidate is
                                        // used.
                                        if (tempTimeDiff < timeDiff)
                                        {
                                            filteredMessage = fmessage;
                                            timeDiff = tempTimeDiff;
                                        }
                                    }
                                }

                                if (null != filteredMessage)
                                {
                                    // The stored message's header is updated in place.
                                    clientCallResMessage.Header.GPSLat = filteredMessage.Header.GPSLat;
                                    clientCallResMessage.Header.GPSLon = filteredMessage.Header.GPSLon;
                                    clientCallResMessage.Header.IsGPSValid = filteredMessage.Header.IsGPSValid;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is swallowed. Messages updated before the failure keep their
                    // new position values.
                    LogTo.Error("We could not replace the gps information", ex);
                }
            }
        }

        private static int GetTimeDiff(CallResultMessageBase pResult, ClientCallResultMessage res)
        {
            // The clamp keeps the cast from overflowing. Gaps of int.MaxValue ms (about 24.8 days)
            // or more all compare as equal.
            return (int)Math.Min(int.MaxValue, Math.Abs((pResult.ClientStartTimeUTC - res.ClientStartTimeUTC).TotalMilliseconds));
        }

        public void MarkAsComplete(bool isComplete, bool isForceComplete = false)
        {
            // For LocalMobile, the channel index is replaced before the flags are set, so metadata
            // written later carries ExternalDeviceChannelIndex. OriginalChannelIndex stays as it
            // was.
            if (this.TaskDescriptor.SelectedExternalDevice == ExternalDevice.LocalMobile)
                this.ChannelMetaData.LogicalChannelIndex = this.TaskDescriptor.ExternalDeviceChannelIndex;
            IsComplete = isComplete;
            IsForcedComplete = isForceComplete;
        }

        /// <summary>
        ///     Generate the full text of the file including metadata and messages.
        /// </summary>
        /// <returns></returns>
        public string GetFileText()
        {
            var buf = new System.Text.StringBuilder();

            // Output Meta-Data
            buf.Append(GetMetaData());

            // Output messages
            buf.AppendLine(GetMessageListAsString());

            return buf.ToString();
        }

        public string GetSessionName()
        {
            if (FilePath == null) return null;
            var fileName = System.IO.Path.GetFileNameWithoutExtension(FilePath);
            // Everything from the last underscore on is dropped: "Drive_01_ch3" becomes
            // "Drive_01". A name with no underscore is returned whole.
            var separatorIndex = fileName.LastIndexOf('_');
            if (separatorIndex < 0) return fileName;
            return fileName.Substring(0, separatorIndex);
        }

        public string GetMetaDataIdentifierString()
        {
            var ret = new System.Text.StringBuilder();
            if (null != this.ChannelMetaData.Make)
            {
                ret.Append(this.ChannelMetaData.Make);
                ret.Append(" ");
            }

            if (null != this.ChannelMetaData.Model)
            {
                ret.Append(this.ChannelMetaData.Model);
                ret.Append(" ");
            }

            if (null != this.ChannelMetaData.Role)
            {
                ret.Append(this.ChannelMetaData.Role);
                ret.Append(" ");
            }

            if (null != this.ChannelMetaData.HardwareID)
            {
                ret.Append(this.ChannelMetaData.HardwareID);
                ret.Append(" ");
            }

            if (null != this.ChannelMetaData.DeviceCode)
            {
                ret.Append(this.ChannelMetaData.DeviceCode);
                ret.Append(" ");
            }

            // Null parts are skipped, and the trailing space is trimmed. Make "X", a null Model
            // and Role "A" give "X A".
            return ret.ToString().Trim();
        }

        /// <summary>
        ///     Given a set of channel loggers, find data across them to run this function against. Can be implemented
        ///     differently in inheritors
        /// </summary>
        public DataCompletionResult CompleteData(List<TaskChannelLogger> channelLoggers)
        {
            var result = TaskDescriptor.CompleteData(this, channelLoggers);
            // Every call overwrites IsComplete, so a later run can set it back to false.
            IsComplete = result.State == CompletionState.Complete;
            return result;
        }

        /// <summary>
        ///     Create a single string for all messages with a trailing line feed
        /// </summary>
        /// <returns></returns>
        private string GetMessageListAsString()
        {
            var messageText = new System.Text.StringBuilder();

            lock (_messageLock)
            {
                foreach (var pair in SortedMessages)
                {
                    var messageString = pair.Value.GetString(true);
                    messageText.AppendLine(messageString);
                }
            }

            return messageText.ToString();
        }

        private static ChannelMetaData ParseChannelMetaDataSection(IEnumerable<string> channelMetaDataLines)
        {
            var metadata = new Dictionary<string, string>();

            foreach (var meta in channelMetaDataLines)
            {
                var segments = meta.Split('=');

                if (1 < segments.Length)
                {
                    var key = segments[0];
                    var values = segments[1].Split('[', ']');

                    // A value is the text between the first pair of brackets after the first '='.
                    // "K=[v]" gives "v". "Path=[a=b]" gives only "a". "K=v" has no brackets, so
                    // values[1] throws. A repeated key makes Add throw.
                    metadata.Add(key, values[1]);
                }
            }

            return new ChannelMetaData(metadata);
        }

        private static Dictionary<string, string> ParseExtendedMetaDataSection(IEnumerable<string> extendedMetaDataLines)
        {
            var metadata = new Dictionary<string, string>();

            foreach (var meta in extendedMetaDataLines)
            {
                var segments = meta.Split('=');

                if (1 < segments.Length)
                {
                    var key = segments[0];
                    var values = segments[1].Split('[', ']');

                    // Parsed the same way as the channel section. Duplicate keys or a value
                    // without brackets throw here as well.
                    metadata.Add(key, values[1]);
                }
            }

            return metadata;
        }

        private static TaskDescriptor ParseTaskMetaDataSection(IEnumerable<string> taskMetaDataLines)
        {
            var metadata = new Dictionary<string, string>();

            foreach (var meta in taskMetaDataLines)
            {
                var segments = meta.Split('=');

                if (1 < segments.Length)
                {
                    var key = segments[0];
                    var values = segments[1].Split('[', ']');

                    // Parsed the same way as the channel section, and the resulting dictionary is
                    // handed to TaskDescriptorFactory.
                    metadata.Add(key, values[1]);
                }
            }

            return TaskDescriptorFactory.CreateTaskDescriptor(metadata);
        }

        /// <summary>
        ///     Retreive all of the relevant metadata for this log.
        /// </summary>
        /// <returns></returns>
        private string GetMetaData()
        {
            var buf = new System.Text.StringBuilder();

            buf.AppendLine(FILE_HEADER);
            buf.Append(GetChannelMetaDataSection());
            buf.Append(GetTaskMetaDataSection());
            buf.Append(GetExtendedMetaDataSection());

            return buf.ToString();
        }

        /// <summary>
        ///     Create the segment of the log file that deteails channel/device related information
        /// </summary>
        private string GetChannelMetaDataSection()
        {
            return GetMetaDataSectionString(CHANNEL_META_DATA_DELIMTER, this.ChannelMetaData.GetLogFileMetaData());
        }

        /// <summary>
        ///     Create the segment of the log file that details the test/task information
        /// </summary>
        private string GetTaskMetaDataSection()
        {
            return GetMetaDataSectionString(TASK_META_DATA_DELIMITER, TaskDescriptor.MetaData);
        }

        /// <summary>
        ///     Create the arbitrary segment of the log that can provide anything a user may be interested
        ///     in storing with the log file
        /// </summary>
        private string GetExtendedMetaDataSection()
        {
            // Make sure the user knows whether or not complete-ness was met
            AddExtendedMetaDataValue("IsComplete", IsComplete.ToString());
            AddExtendedMetaDataValue("IsForcedComplete", IsForcedComplete.ToString());
            // FilePath must not be null here. The protected constructor leaves it null.
            AddExtendedMetaDataValue("FilePath", FilePath.ToString());
            AddExtendedMetaDataValue("OriginalChannelIndex", OriginalChannelIndex.ToString());
            AddExtendedMetaDataValue("IsLandline", this.IsLandline.ToString());
            AddExtendedMetaDataValue("ProbePairId", this.ProbePairId);

            return GetMetaDataSectionString(EXTENDED_META_DATA_DELIMITER, ExtendedMetaData);
        }

        private void AddExtendedMetaDataValue(string key, string value)
        {
            if (ExtendedMetaData.ContainsKey(key))
                ExtendedMetaData[key] = value;
            else
                ExtendedMetaData.Add(key, value);
        }

        private void OutputMetaDataSection(StreamWriter writer, string delimiter,
           Dictionary<string, string> metaData)
        {
            writer.WriteLine(GetMetaDataSectionString(delimiter, metaData));
        }

        /// <summary>
        ///     Generic string generation for the file format up to the first new line character
        ///     each segment of the log has a format
        ///     %DELIM
        ///     Meta=data
        ///     Meta2=data
        ///     %DELIM
        /// </summary>
        private string GetMetaDataSectionString(string delimiter, Dictionary<string, string> metaData)
        {
            var buf = new System.Text.StringBuilder();

            // The delimiter is written both before and after the section, which ParseFileText
            // relies on. A value containing a newline or ']' does not read back whole.
            buf.AppendLine(delimiter);
            foreach (var data in metaData)
                if (false == string.Equals("adapter", data.Key, StringComparison.CurrentCultureIgnoreCase) || this.TaskDescriptor.NeedsAudioAdapter)
                    //requires adapter and key = adapter
                    buf.AppendLine(string.Format(META_DATA_STRING_FORMAT, data.Key, data.Value));
            buf.AppendLine(delimiter);

            return buf.ToString();
        }

        public TaskChannelLogger Clone()
        {
            // The constructor builds a fresh ChannelMetaData, which the next line replaces with a
            // clone. IsLandline and the saved snapshot start at their defaults in the copy.
            var channel = new TaskChannelLogger(FilePath, this.ChannelMetaData.LogicalChannelIndex, TaskDescriptor.Clone());
            channel.ChannelMetaData = this.ChannelMetaData.Clone();
            channel.ExtendedMetaData = new Dictionary<string, string>(ExtendedMetaData);
            channel.FilePath = FilePath;
            channel.IsComplete = IsComplete;
            channel.IsForcedComplete = IsForcedComplete;
            channel.OriginalChannelIndex = OriginalChannelIndex;
            channel.ProbePairId = ProbePairId;

            // Messages are re-added in tick order through AddMessage, so placeholder clearing runs
            // again. A placeholder that comes before a result of the same cycle and direction is
            // not carried over.
            foreach (var pair in SortedMessages)
                channel.AddMessage(pair.Value.Clone());

            return channel;
        }
    }
}
