// Stand-in for the uplink score REST service (ScoreService.svc), which computes uplink scores on the
// server side: it answers GET /UplinkScoreService/ScoreService.svc/{P862|P863}/{Details|Summary}/
// {DNIS}/{ANI}/{start.ToBinary()}/{end.ToBinary()} from the score records it holds, as
// DataContract XML lists of the 045 contracts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using UplinkScoreService.Data;

namespace UplinkScoreService.StandIn
{
    public class ScoreServiceStandIn : Stubs.StandInListener
    {
        public List<UplinkScore> P862Scores { get; } = new List<UplinkScore>();
        public List<P863UplinkScore> P863Scores { get; } = new List<P863UplinkScore>();

        /// <summary>"127.0.0.1:port", the host name the clients are given.</summary>
        public string HostName { get; private set; }

        public void Start(int port)
        {
            HostName = "127.0.0.1:" + port;
            Listen("http://" + HostName + "/UplinkScoreService/ScoreService.svc/");
        }

        protected override void Handle(HttpListenerContext context)
        {
            try
            {
                Answer(context);
            }
            catch (Exception)
            {
                context.Response.StatusCode = 400;
            }
        }

        private void Answer(HttpListenerContext context)
        {
            // .../ScoreService.svc/{algorithm}/{detail}/{dnis}/{ani}/{start}/{end}
            string[] s = context.Request.Url.AbsolutePath.Split('/');
            int i = Array.IndexOf(s, "ScoreService.svc");
            string algorithm = s[i + 1], detail = s[i + 2], dnis = s[i + 3], ani = s[i + 4];
            DateTime start = DateTime.FromBinary(long.Parse(s[i + 5]));
            DateTime end = DateTime.FromBinary(long.Parse(s[i + 6]));

            object result;
            if (algorithm == "P862")
            {
                var found = P862Scores.Where(x => x.DNIS == dnis && x.ANI == ani && x.TimeStamp >= start && x.TimeStamp <= end).ToList();
                result = detail == "Details"
                    ? (object)found.Select(x => new DetailP862Score(x)).ToList()
                    : found.Select(x => new SummaryP862Score(x)).ToList();
            }
            else if (algorithm == "P863")
            {
                var found = P863Scores.Where(x => x.DNIS == dnis && x.ANI == ani && x.TimeStampUTC >= start && x.TimeStampUTC <= end).ToList();
                result = detail == "Details"
                    ? (object)found.Select(x => new DetailP863Score(x)).ToList()
                    : found.Select(x => new SummaryP863Score(x)).ToList();
            }
            else
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = "application/xml";
            new DataContractSerializer(result.GetType()).WriteObject(context.Response.OutputStream, result);
        }
    }
}
