// Stand-in for the Nomad server's getmosresult JSON endpoint: POST {url}/getmosresult with an
// UplinkConfig body answers the P.863 scores it holds for that call and time range.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Welsaro.Components.OLSClient;

namespace NomadServer.StandIn
{
    public class NomadServerStandIn : Stubs.StandInListener
    {
        /// <summary>One stored score of a call.</summary>
        public class StoredScore
        {
            public string NumberToDial, NumberDialingFrom;
            public MosScore Score;
        }

        public List<StoredScore> Scores { get; } = new List<StoredScore>();

        public string Url { get; private set; }

        public void Start(int port)
        {
            Url = "http://127.0.0.1:" + port;
            Listen(Url + "/");
        }

        protected override void Handle(HttpListenerContext context)
        {
            if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/getmosresult")
            {
                UplinkConfig config = JsonConvert.DeserializeObject<UplinkConfig>(new StreamReader(context.Request.InputStream).ReadToEnd());
                var found = Scores.Where(s => s.NumberToDial == config.NumberToDial && s.NumberDialingFrom == config.NumberDialingFrom
                    && s.Score.RecordTime >= config.StartTimeUTC && s.Score.RecordTime <= config.EndTimeUTC).Select(s => s.Score);
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(found));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }
    }
}
