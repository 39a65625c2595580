/*
 * Tracks the telephony channels among a task's audio quality channels, answers whether all of them
 * are ready to hibernate and resets their hibernation state together.
 */
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;
using System.Collections.Generic;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class LandlineCallManager
    {
        /// <summary>
        /// Initializes a new instance of the LandlineCallManager class.
        /// </summary>
        public LandlineCallManager(TelephonySettings settings, List<IAudioQualityChannel> channels)
        {
            Settings = settings;
            Channels = new List<LandlineChannelInfo>();
            // Only channels whose AudioChannel implements ITelephonyChannel get an entry, so the
            // list can be empty; every entry shares the same settings.
            foreach (IAudioQualityChannel channel in channels)
            {
                if (channel.AudioChannel is ITelephonyChannel)
                {
                    Channels.Add(new LandlineChannelInfo(channel, Settings));
                }
            }
        }

        public TelephonySettings Settings
        {
            get;
            private set;
        }

        public List<LandlineChannelInfo> Channels
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns False if any channel is not ready for hibernation
        /// </summary>
        public bool IsReadyForHibernate()
        {
            // With no telephony channels this returns true.
            foreach (LandlineChannelInfo channel in Channels)
            {
                if (!channel.IsReadyForHibernate)
                {
                    return false;
                }
            }

            return true;
        }

        public void ClearHibernationStates()
        {
            foreach (LandlineChannelInfo channel in Channels)
            {
                // Resets each entry, as the base executor does when any landline channel reports a
                // ring.
                channel.ClearHibernationState();
            }
        }
    }
}
