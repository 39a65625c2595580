/*
 * Splits one logger's messages into voice quality data when the session is built. P862 summary
 * results become audio cycles in a downlink or an uplink list, chosen by transfer direction.
 * Results whose score is NaN are dropped. User event messages are gathered into their own list.
 * Every list keeps the order the messages have in the logger.
 */
using System.Collections.Generic;
using System.Linq;

using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;

namespace Welsaro.Nomad.ReportGenerator
{
    public class VoiceQualitySession : Session
    {
        #region Constructors

        public VoiceQualitySession(TaskChannelLogger logger) : base (logger)
        {
            DownlinkCycles = new List<AudioCycle>();
            UplinkCycles = new List<AudioCycle>();
            EventMessages = new List<UserEventMessage>();

            // Only the type test filters here; the Cast below then turns each selected message
            // into the summary type.
            var p862SummaryMessages = 
                from m 
                in logger.Messages
                where m is P862SummaryResultMessage
                select m;

            foreach (P862SummaryResultMessage message in p862SummaryMessages.Cast<P862SummaryResultMessage>())
            {
                // Single.Equals treats NaN as equal to NaN, so this drops results with a NaN
                // score, which a == test would not do.
                if (!message.Score.Equals(float.NaN))
                {
                    // Directions other than Downlink and Uplink fall to the default case and are
                    // dropped.
                    switch (message.TransferDirection)
                    {
                        case AudioTransferDirection.Downlink:
                            DownlinkCycles.Add(new AudioCycle(message));
                            break;
                        case AudioTransferDirection.Uplink:
                            UplinkCycles.Add(new AudioCycle(message));
                            break;
                        default:
                            break;
                    }
                }
            }

            var events =
                from m
                in logger.Messages
                where m is UserEventMessage
                select m;

            // AddRange appends all user events after any added earlier, keeping their order in the
            // logger.
            EventMessages.AddRange(events.Cast<UserEventMessage>());
        }

        #endregion

        #region Public Properties

        public List<AudioCycle> DownlinkCycles { get; private set; }

        public List<AudioCycle> UplinkCycles { get; private set; }

        public List<UserEventMessage> EventMessages { get; private set; }

        public VoiceQualityStats Stats { get; private set; }

        #endregion

    }
}
