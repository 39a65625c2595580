using System;
using Welsaro.Components.TaskFramework.Channels;

namespace Welsaro.Nomad.Data.LoggingSessions.Completion
{
    /// <summary>
    /// Completion of one channel of a logging session: the channel's logger, the file that marks
    /// the channel completed, and the servers and options its results are completed from.
    /// </summary>
    public class DataCompleter
    {
        public DataCompleter(TaskChannelLogger logger, string channelCompleteFilePath, string callServerAlias,
                             string audioServerAlias, bool useCDR, bool allowClientMTOverride)
        {
            Logger = logger;
            ChannelCompleteFilePath = channelCompleteFilePath;
            Info = new DataCompleterInfo(useCDR, callServerAlias, audioServerAlias, logger, null);
            AllowClientMTOverride = allowClientMTOverride;
            Status = DataCompleterStatus.NotStarted;
        }

        /// <summary>
        /// Raised when the channel's completion has ended, whatever its Status.
        /// </summary>
        public event EventHandler Complete;

        public TaskChannelLogger Logger { get; private set; }
        public string ChannelCompleteFilePath { get; private set; }
        public DataCompleterInfo Info { get; private set; }
        public bool AllowClientMTOverride { get; private set; }
        public DataCompleterStatus Status { get; set; }
        public string DatumBaseUrl { get; set; }

        public uint LogicalChannelIndex
        {
            get { return Logger.ChannelMetaData.LogicalChannelIndex; }
        }

        /// <summary>
        /// The handlers now attached to Complete, to attach to a completer that replaces this one.
        /// </summary>
        public EventHandler CloneHandler()
        {
            var handler = Complete;
            return handler == null ? null : (EventHandler)handler.Clone();
        }
    }
}
