using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Data;
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Nomad.Data.CDR;

namespace Welsaro.Nomad.Data.LoggingSessions.Completion
{
    /// <summary>
    /// Completion of one channel of a logging session: the channel's logger, the file that marks
    /// the channel completed, and the servers and options its results are completed from.
    /// </summary>
    public class DataCompleter
    {
        public static readonly ILog LogTo = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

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
        /// Completes the channel: its task's own completion through the logger, for a mobile-to-mobile
        /// channel the uplink scores from the far end's downlink scores, and with UseCDR the call detail
        /// records of its calls (from the far end's log for mobile to mobile, else from the CDR proxy),
        /// added to its log. The logger is then marked complete or not and written to the completed
        /// file; Status ends Success, Incomplete (the task or the CDR lookup left it incomplete) or
        /// Error (the task's completion failed or threw), and Complete is raised.
        /// </summary>
        public void CompleteData(List<TaskChannelLogger> channelLoggers)
        {
            Status = DataCompleterStatus.InProgress;
            try
            {
                var result = Logger.CompleteData(channelLoggers);
                var isComplete = result.State == CompletionState.Complete;
                var farEnd = GetMobileToMobileFarEnd(channelLoggers);
                if (farEnd != null)
                {
                    if (Logger.TaskDescriptor.TaskType == TaskType.CPMO2MTVQ)
                        M2MODataCompleter.CompleteM2MOChannel(Logger, farEnd);
                    else
                        M2MTDataCompleter.CompleteM2MTChannel(Logger, farEnd);
                }

                var calls = Logger.GetMessages<CallResultMessageBase>().ToList();
                if (Info.UseCDR && calls.Any())
                {
                    var cdrResults = farEnd != null
                        ? CDRFromLogger.GetCDRResults(farEnd, farEnd.ChannelMetaData.LogicalChannelIndex)
                        : CDRClient.GetCDRResults(LogicalChannelIndex, Info.CallServerAlias, Logger.ChannelMetaData.NumberToDial,
                            Logger.ChannelMetaData.NumberDialingFrom, calls.First().ClientStartTimeUTC, Logger.Messages.Last().Header.DateTime);
                    if (cdrResults == null)
                    {
                        LogTo.WarnFormat("No call detail records found for channel {0}", LogicalChannelIndex + 1);
                        isComplete = false;
                    }
                    else
                    {
                        // A completion run again adds only the records the log does not hold yet.
                        var held = Logger.GetMessages<CDRResultMessage>().ToList();
                        foreach (var cdr in cdrResults.Where(cdr => !held.Any(message => message.StartTimeUTC == cdr.StartTimeUTC && message.EndTimeUTC == cdr.EndTimeUTC)))
                        {
                            Logger.AddMessage(cdr);
                        }
                    }
                }

                Logger.MarkAsComplete(isComplete);
                Directory.CreateDirectory(Path.GetDirectoryName(ChannelCompleteFilePath));
                Logger.Save(ChannelCompleteFilePath);
                Status = result.State == CompletionState.Error ? DataCompleterStatus.Error
                    : isComplete ? DataCompleterStatus.Success : DataCompleterStatus.Incomplete;
            }
            catch (Exception ex)
            {
                LogTo.Error("exception completing channel data", ex);
                Status = DataCompleterStatus.Error;
            }

            var handler = Complete;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The other side of a mobile-to-mobile call test: the logger of the channel the task names as
        /// its external device; null for every other task.
        /// </summary>
        private TaskChannelLogger GetMobileToMobileFarEnd(List<TaskChannelLogger> channelLoggers)
        {
            var descriptor = Logger.TaskDescriptor;
            if (descriptor.SelectedExternalDevice != ExternalDevice.MobileToMobile && descriptor.SelectedExternalDevice != ExternalDevice.MobileToMobileSlave)
                return null;
            return channelLoggers.FirstOrDefault(logger => logger != Logger && logger.ChannelMetaData.LogicalChannelIndex == descriptor.ExternalDeviceChannelIndex);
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
