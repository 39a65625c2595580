// Stand-in for the OLS data service (SOAP 1.1 over HTTP, the service behind 019's
// MuseDataServiceClient): answers GetUplinkScores with the scores it holds that fall in each range
// asked for, one result array per range.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using Welsaro.Components.OLSClient.WelsaroOLS;

namespace OLSService.StandIn
{
    public class OLSServiceStandIn : Stubs.SoapStandIn
    {
        /// <summary>One stored score of a call.</summary>
        public class StoredScore
        {
            public string ANI, DNIS;
            public PesqScore Score;
        }

        public List<StoredScore> Scores { get; } = new List<StoredScore>();

        /// <summary>The audio server alias of the last request.</summary>
        public string LastAudioServer { get; private set; }

        public void Start(string url)
        {
            Listen(url);
        }

        protected override object Answer(XmlNode call, XmlNamespaceManager ns, out Type resultType)
        {
            if (call.LocalName != "GetUplinkScores")
            {
                throw new NotSupportedException(call.LocalName);
            }
            var rangeSerializer = new DataContractSerializer(typeof(ScoreRange[]), "scoreRanges", Tempuri);
            var ranges = (ScoreRange[])rangeSerializer.ReadObject(new XmlNodeReader(call.SelectSingleNode("t:scoreRanges", ns)));
            LastAudioServer = call.SelectSingleNode("t:audioServer", ns)?.InnerText;

            resultType = typeof(PesqScore[][]);
            return ranges.Select(r => Scores
                .Where(s => s.ANI == r.ANI && s.DNIS == r.DNIS && s.Score.TimeStamp >= r.StartTime && s.Score.TimeStamp <= r.EndTime)
                .Select(s => s.Score).ToArray()).ToArray();
        }
    }
}
