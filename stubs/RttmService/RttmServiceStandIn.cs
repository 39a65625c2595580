// Stand-in for the Datum RTTM web service (RF measurement reports of the test devices) that 030's
// RttmCompleter asks: GET {url}/{service}/{deviceCode}/rttm?startDate=...&endDate=... (or
// RttmTimeSpan=hh:mm:ss) answers the reports it holds for that device and time range, as an XML
// document whose root element carries the reports' XML as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace RttmService.StandIn
{
    public class RttmServiceStandIn : Stubs.StandInListener
    {
        /// <summary>One RF report of a device: when it was taken and its values.</summary>
        public class Report
        {
            public string DeviceCode;
            public DateTime TimeStampUTC;
            public Dictionary<string, string> Values = new Dictionary<string, string>();
        }

        public List<Report> Reports { get; } = new List<Report>();

        /// <summary>The path and query of each request, in order.</summary>
        public List<string> Requests { get; } = new List<string>();

        public string Url { get; private set; }

        public void Start(int port)
        {
            Url = "http://127.0.0.1:" + port;
            Listen(Url + "/");
        }

        protected override void Handle(HttpListenerContext context)
        {
            lock (Requests) Requests.Add(context.Request.Url.PathAndQuery);
            var segments = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            var query = context.Request.QueryString;
            DateTime start;
            if (context.Request.HttpMethod != "GET" || segments.Length < 3 || segments[segments.Length - 1] != "rttm"
                || !DateTime.TryParseExact(query["startDate"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out start))
            {
                Answer(context, 400, "<Error>bad request</Error>");
                return;
            }

            var deviceCode = segments[segments.Length - 2];
            var end = query["endDate"] != null
                ? DateTime.ParseExact(query["endDate"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                : start + TimeSpan.Parse(query["RttmTimeSpan"] ?? "0", CultureInfo.InvariantCulture);

            List<Report> found;
            lock (Reports)
            {
                found = Reports.Where(r => r.DeviceCode == deviceCode && r.TimeStampUTC >= start && r.TimeStampUTC <= end).ToList();
            }
            var inner = new XElement("RttmMessages", found.Select(r => new XElement("RttmMessage",
                new XAttribute("TimeStamp", r.TimeStampUTC.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)),
                r.Values.Select(v => new XAttribute(v.Key, v.Value)))));
            Answer(context, 200, new XElement("RttmResponse", inner.ToString(SaveOptions.DisableFormatting)).ToString());
        }

        private static void Answer(HttpListenerContext context, int status, string xml)
        {
            var body = Encoding.UTF8.GetBytes(xml);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/xml";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
