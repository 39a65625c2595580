using System.Collections.Generic;

using UplinkScoreService.Client;

namespace Welsaro.Components.OLSClient
{
    /// <summary>
    /// Fetches uplink scores of one channel from the uplink score service.
    /// </summary>
    public static class UplinkScoreCollectorHelper
    {
        private static log4net.ILog LogTo = log4net.LogManager.GetLogger("UplinkScoreCollectorHelper ");

        public static List<T> GetScores<T>(UplinkScoreCollectionConfig config, uint channel)
        {
            List<T> scores = UplinkScoreService.Client.UplinkScoreCollector.GetScores<T>(config);
            LogTo.InfoFormat("Channel {0}: {1} uplink scores from {2}", channel, scores.Count, config.UplinkHostName);
            return scores;
        }
    }

    /// <summary>
    /// The request body of the Nomad server's getmosresult call.
    /// </summary>
    public class UplinkConfig
    {
        public System.DateTime StartTimeUTC { get; set; }
        public System.DateTime EndTimeUTC { get; set; }
        public string NumberToDial { get; set; }
        public string NumberDialingFrom { get; set; }
    }

    /// <summary>
    /// One score of the Nomad server's getmosresult answer.
    /// </summary>
    public class MosScore
    {
        public System.DateTime RecordTime { get; set; }
        public double? MosValue { get; set; }
        public double? Attenuation { get; set; }
        public string RecordedFileName { get; set; }
    }
}
