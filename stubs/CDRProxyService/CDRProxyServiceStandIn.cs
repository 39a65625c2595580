// Stand-in for the CDR proxy service (SOAP 1.1 over HTTP, the service behind 030's CDRProxyServiceClient):
// answers GetCDRRecords with the call detail records it holds for that call server whose dialled number
// ends with the number asked (callers send the whole number or its last digits) and whose call ended in
// the time range (a call still going counts by its start).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using Welsaro.Nomad.Data.CDRProxy;

namespace CDRProxyService.StandIn
{
    public class CDRProxyServiceStandIn : Stubs.SoapStandIn
    {
        /// <summary>One record a call server keeps.</summary>
        public class StoredCall
        {
            public string CallServerAlias;
            public Call Call;
        }

        public List<StoredCall> Calls { get; } = new List<StoredCall>();

        public void Start(string url)
        {
            Listen(url);
        }

        protected override object Answer(XmlNode call, XmlNamespaceManager ns, out Type resultType)
        {
            if (call.LocalName != "GetCDRRecords")
            {
                throw new NotSupportedException(call.LocalName);
            }
            var alias = call.SelectSingleNode("t:callServerAlias", ns).InnerText;
            var start = XmlConvert.ToDateTime(call.SelectSingleNode("t:startTimeUtc", ns).InnerText, XmlDateTimeSerializationMode.Utc);
            var end = XmlConvert.ToDateTime(call.SelectSingleNode("t:endTimeUtc", ns).InnerText, XmlDateTimeSerializationMode.Utc);
            var number = call.SelectSingleNode("t:numberDialed", ns).InnerText;

            resultType = typeof(Call[]);
            Call[] result;
            lock (Calls)
            {
                result = Calls.Where(c => c.CallServerAlias == alias && c.Call.DNIS != null && c.Call.DNIS.EndsWith(number))
                    .Where(c => (c.Call.EndTimeUTC ?? c.Call.StartTimeUTC) >= start && (c.Call.EndTimeUTC ?? c.Call.StartTimeUTC) <= end)
                    .Select(c => c.Call).ToArray();
            }
            return result;
        }
    }
}
