/*
 * Groups campaigns under a session GUID and a client ID. The list's setter is private, so callers
 * fill the list the constructor creates in place.
 */
using System;
using System.Collections.Generic;
using MethodTimer;

namespace Welsaro.Nomad.Data.CallProxy
{
    public class CallSessionDescriptor
    {
        public System.Guid SessionGuid { get; set; }

        public string ClientID { get; set; }

        public List<CallCampaignDescriptor> CampaignList { get; private set; }
        [Time]
        public CallSessionDescriptor()
        {
            CampaignList = new List<CallCampaignDescriptor>();
        }
    }
}
