/*
 * Builds one row of the RTTM cache from a call result or MOS score and the RTTM reports matched to
 * that call. Each public constructor first runs the private one, which fills the channel fields
 * and the report count and time range, then takes cycle, result or score, and times from its own
 * message. The parameterless constructor lets a row be created empty, as XML deserialization
 * needs.
 */
using System;
using System.Linq;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;

namespace Welsaro.Nomad.Data.RTTM
{
    /// <summary>
    /// A row of the RTTM cache (rttm.xml, rttm_vq.xml): one call or score of a channel with the
    /// RF reports of its time. Public members are XML elements by name.
    /// </summary>
    [Serializable]
    public class RttmCompletionRow
    {
        public RttmCompletionRow()
        {
        }

        public RttmCompletionRow(CallResultWithCDRMessage callResult, RttmCallMessages callMessages, TaskChannelLogger channelLogger)
            : this(channelLogger, callMessages)
        {
            // With a null call result only the channel and report fields are set; cycle stays 0
            // and both times keep their default.
            if (callResult == null) return;
            CycleNumber = callResult.Header.TaskID;
            Result = callResult.Result.ToString();
            // Start and end come straight from the client times this message carries, not derived
            // as in the overload below.
            StartTimeUTC = callResult.ClientStartTimeUTC;
            EndTimeUTC = callResult.ClientEndTimeUTC;
        }

        public RttmCompletionRow(CallResultMessageBase callResult, RttmCallMessages callMessages, TaskChannelLogger channelLogger)
            : this(channelLogger, callMessages)
        {
            if (callResult == null) return;
            CycleNumber = callResult.Header.TaskID;
            Result = callResult.Result.ToString();
            // Start is worked back from the end: header 12:00:30, ActualDuration 20 and AccessTime
            // 5 give 12:00:05.
            StartTimeUTC = callResult.Header.DateTime.AddSeconds(-callResult.ActualDuration - callResult.AccessTime);
            EndTimeUTC = callResult.Header.DateTime;
        }

        public RttmCompletionRow(MOSResultBaseMessage score, RttmCallMessages callMessages, TaskChannelLogger channelLogger)
            : this(channelLogger, callMessages)
        {
            if (score == null) return;
            CycleNumber = score.CycleNumber;
            Score = score.Score;
            TransferDirection = score.TransferDirection.ToString();
            // The score's own time stamp opens the span and the header time closes it.
            StartTimeUTC = score.TimeStampUTC;
            EndTimeUTC = score.Header.DateTime;
        }

        private RttmCompletionRow(TaskChannelLogger channelLogger, RttmCallMessages callMessages)
        {
            ChannelIndex = channelLogger.OriginalChannelIndex;
            DeviceCode = channelLogger.ChannelMetaData.DeviceCode;
            TaskType = channelLogger.TaskDescriptor.TaskType.ToString();
            // Without reports the count stays 0 and both report times stay null.
            if (callMessages != null && callMessages.RttmMessages.Any())
            {
                RttmMessageCount = callMessages.RttmMessages.Count;
                FirstRttmTimeUTC = callMessages.RttmMessages.Min(message => message.TimeStampUTC);
                LastRttmTimeUTC = callMessages.RttmMessages.Max(message => message.TimeStampUTC);
            }
        }

        public uint ChannelIndex { get; set; }
        public string DeviceCode { get; set; }
        public string TaskType { get; set; }
        public uint CycleNumber { get; set; }
        public string Result { get; set; }
        public float? Score { get; set; }
        public string TransferDirection { get; set; }
        public DateTime StartTimeUTC { get; set; }
        public DateTime EndTimeUTC { get; set; }
        public int RttmMessageCount { get; set; }
        public DateTime? FirstRttmTimeUTC { get; set; }
        public DateTime? LastRttmTimeUTC { get; set; }
    }
}
