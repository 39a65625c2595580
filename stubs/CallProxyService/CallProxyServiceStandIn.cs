// Stand-in for the call proxy service (SOAP 1.1 over HTTP, the service behind 030's
// CallProxyServiceClient): keeps the mobile-terminated call campaigns a Nomad session posts and plays
// the call server that dials them. Each channel's attempts follow the campaign's schedule (start time,
// then duration plus wait between attempts); a call connects after SetupSeconds unless its number has
// another outcome in Outcomes, and attempts scheduled after the session was terminated are not made.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using Welsaro.Nomad.Data.CallProxyService;

namespace CallProxyService.StandIn
{
    public class CallProxyServiceStandIn : Stubs.SoapStandIn
    {
        private readonly Dictionary<Guid, Guid> _sessionOfCampaign = new Dictionary<Guid, Guid>();
        private readonly Dictionary<Guid, DateTime> _terminated = new Dictionary<Guid, DateTime>();

        /// <summary>The outbound call servers, by alias, with the number that ends their campaigns.</summary>
        public List<OutboundCallServer> CallServers { get; } = new List<OutboundCallServer>();

        /// <summary>The campaigns posted, by ID.</summary>
        public Dictionary<Guid, CallCampaign> Campaigns { get; } = new Dictionary<Guid, CallCampaign>();

        /// <summary>How a call to a number ends when it is not answered (Busy, Voicemail …).</summary>
        public Dictionary<string, CampaignCallResult> Outcomes { get; } = new Dictionary<string, CampaignCallResult>();

        public int SetupSeconds { get; set; } = 3;

        public void Start(string url)
        {
            Listen(url);
        }

        protected override object Answer(XmlNode call, XmlNamespaceManager ns, out Type resultType)
        {
            Func<string, XmlNode> parameter = name => call.SelectSingleNode("t:" + name, ns);

            object result = null;
            resultType = null;
            lock (Campaigns)
            {
                switch (call.LocalName)
                {
                    case "GetServerTimes":
                        result = new ServerTimes { CallProxyTime = DateTime.UtcNow, CallServerTime = DateTime.UtcNow };
                        resultType = typeof(ServerTimes);
                        break;
                    case "GetCallServers":
                        result = CallServers.ToArray();
                        resultType = typeof(OutboundCallServer[]);
                        break;
                    case "AddSession":
                        var sessionId = Guid.Parse(parameter("sessionId").InnerText);
                        var campaigns = (CallCampaign[])new DataContractSerializer(typeof(CallCampaign[]), "campaigns", Tempuri)
                            .ReadObject(new XmlNodeReader(parameter("campaigns")));
                        foreach (var campaign in campaigns)
                        {
                            Campaigns[campaign.ID] = campaign;
                            _sessionOfCampaign[campaign.ID] = sessionId;
                        }
                        break;
                    case "TerminateSession":
                        _terminated[Guid.Parse(parameter("sessionId").InnerText)] = DateTime.UtcNow;
                        break;
                    case "GetCampaign":
                        result = Campaigns[Guid.Parse(parameter("campaignId").InnerText)];
                        resultType = typeof(CallCampaign);
                        break;
                    case "GetCallsByCampaign":
                        result = CallsOf(Guid.Parse(parameter("campaignId").InnerText));
                        resultType = typeof(CallChannel[]);
                        break;
                    default:
                        throw new NotSupportedException(call.LocalName);
                }
            }
            return result;
        }

        /// <summary>The attempts made so far on each channel of the campaign.</summary>
        private CallChannel[] CallsOf(Guid campaignId)
        {
            var campaign = Campaigns[campaignId];
            DateTime terminated;
            var until = _terminated.TryGetValue(_sessionOfCampaign[campaignId], out terminated) && terminated < DateTime.UtcNow ? terminated : DateTime.UtcNow;
            return campaign.Channels.Select(channel => new CallChannel
            {
                ChannelNo = channel.ChannelNo,
                DNIS = channel.DNIS,
                CallAttempts = Enumerable.Range(0, campaign.Attempts)
                    .Select(i => campaign.StartTime.AddSeconds(i * (campaign.Duration + campaign.WaitTime)))
                    .TakeWhile(start => start <= until)
                    .Select((start, i) => Attempt(campaign, channel, i + 1, start))
                    .ToArray()
            }).ToArray();
        }

        private CallAttempt Attempt(CallCampaign campaign, CallChannel channel, int number, DateTime start)
        {
            CampaignCallResult outcome;
            var attempt = new CallAttempt
            {
                ChannelNo = channel.ChannelNo,
                Attempt = number,
                DNIS = channel.DNIS,
                AttemptTime = start,
                ScheduledStartTime = start,
                ScheduledEndTime = start.AddSeconds(campaign.Duration)
            };
            if (Outcomes.TryGetValue(channel.DNIS, out outcome) && outcome != CampaignCallResult.Success)
            {
                attempt.Result = outcome;
                attempt.EndTime = outcome == CampaignCallResult.AccessTimeout ? (DateTime?)null : start.AddSeconds(SetupSeconds);
                return attempt;
            }
            attempt.ConnectTime = start.AddSeconds(SetupSeconds);
            attempt.EndTime = attempt.ConnectTime.Value.AddSeconds(campaign.Duration);
            attempt.Result = CampaignCallResult.Success;
            return attempt;
        }
    }
}
