using System.Collections.Generic;
using Welsaro.Components.TaskFramework.Tasks;
using MethodTimer;

namespace Welsaro.Nomad.Data.CallProxy
{
    /// <summary>
    /// Settings for one call campaign. ChannelList starts empty and cannot be replaced, only
    /// filled.
    /// </summary>
    public class CallCampaignDescriptor
    {
        public System.Guid CampaignGuid { get; set; }
        public string Name { get; set; }
        public bool DisableAnswering { get; set; }

        /// <summary>
        /// Maximum amount of time all channels can reside in the CallQueue before all channels are considered to have failed
        /// </summary>
        public int AccessTimeoutSeconds { get; set; }

        /// <summary>
        /// Time each channel must wait inbetween call attempts
        /// </summary>
        public int WaitTimeSeconds { get; set; }

        /// <summary>
        /// Duration each call should last for
        /// </summary>
        public int DurationSeconds { get; set; }

        /// <summary>
        /// Number of times to attempt the call
        /// </summary>
        public int Attempts { get; set; }

        public CallInitMode CallInitiationMode { get; set; }

        public List<CallChannelDescriptor> ChannelList { get; private set; }

        /// <summary>
        /// Campaigns can be specified with a specific call server alias to override
        /// the default (foreignIPAddress) used in CDR matching
        /// </summary>
        public string CallServerAlias { get; set; }
        /// <summary>
        /// MethodTimer's [Time] measures this constructor.
        /// </summary>
        [Time]
        public CallCampaignDescriptor()
        {
            ChannelList = new List<CallChannelDescriptor>();
        }
    }
}
