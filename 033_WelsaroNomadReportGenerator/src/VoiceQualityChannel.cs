/*
 * Groups the voice quality sessions for one logical channel, making one session per logger whose
 * metadata names that channel.
 */
using System.Collections.Generic;

using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Nomad.Data.LoggingSessions.Model;

namespace Welsaro.Nomad.ReportGenerator
{
    public class VoiceQualityChannel : ReportChannelBase
    {
        #region Constructors

        public VoiceQualityChannel(List<TaskChannelLogger> loggers, uint logicalChannelIndex) : base (logicalChannelIndex)
        {
            Sessions = new List<VoiceQualitySession>();

            foreach (var logger in loggers)
            {
                // Each logger is tested against this channel only; for example, loggers on
                // channels 1, 0 and 1 give channel 1 two sessions in that same order.
                if (logger.ChannelMetaData.LogicalChannelIndex == logicalChannelIndex)
                {
                    Sessions.Add(new VoiceQualitySession(logger));
                }
            }
        }

        #endregion

        #region Public Properties

        public List<VoiceQualitySession> Sessions { get; private set; }

        #endregion
    }
}
