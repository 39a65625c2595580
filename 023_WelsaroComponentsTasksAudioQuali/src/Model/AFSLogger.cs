using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Welsaro.Components.Messages;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    /// <summary>
    /// Settings of the audio file selection: how many recordings to pick per score band, and the
    /// bounds of the great (at least GreatMOS) and good (at least GoodMOS) bands.
    /// </summary>
    public class AFSConfig
    {
        public bool Enabled { get; set; }

        public uint Count { get; set; }

        public float GoodMOS { get; set; }

        public float GreatMOS { get; set; }
    }

    /// <summary>
    /// Audio file selection of one channel: collects the downlink scores of a run (file, cycle,
    /// score), is saved beside the channel log (LogFile) and writes into the log's directory the
    /// recordings picked for listening, Count of each band (great, good, poor). The audio server
    /// account they are fetched with is held for the run only (not saved).
    /// </summary>
    public class AFSLogger
    {
        private readonly List<MOSSummaryResultBaseMessage> _scores = new List<MOSSummaryResultBaseMessage>();

        public AFSLogger(string channelLogFilePath, AFSConfig config, uint channelIndex, string userName, string password)
        {
            LogFile = channelLogFilePath + ".afs";
            Config = config;
            ChannelIndex = channelIndex;
            UserName = userName;
            Password = password;
        }

        public string LogFile { get; private set; }

        public AFSConfig Config { get; private set; }

        public uint ChannelIndex { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public void AddScore(MOSSummaryResultBaseMessage message)
        {
            lock (_scores)
            {
                if (!_scores.Any(score => score.CycleNumber == message.CycleNumber && score.FileName == message.FileName))
                    _scores.Add(message);
            }
        }

        public static void Save(AFSLogger logger)
        {
            lock (logger._scores)
            {
                new XElement("AFS",
                    new XAttribute("channel", logger.ChannelIndex),
                    new XAttribute("count", logger.Config.Count),
                    new XAttribute("goodMOS", logger.Config.GoodMOS),
                    new XAttribute("greatMOS", logger.Config.GreatMOS),
                    logger._scores.Select(score => new XElement("Score",
                        new XAttribute("cycle", score.CycleNumber),
                        new XAttribute("time", score.TimeStampUTC.ToString("o")),
                        new XAttribute("mos", score.Score),
                        new XAttribute("file", score.FileName ?? string.Empty)))).Save(logger.LogFile);
            }
        }

        public static AFSLogger Load(string logFile)
        {
            var root = XElement.Load(logFile);
            var config = new AFSConfig
            {
                Enabled = true,
                Count = (uint)root.Attribute("count"),
                GoodMOS = (float)root.Attribute("goodMOS"),
                GreatMOS = (float)root.Attribute("greatMOS")
            };
            var logger = new AFSLogger(logFile.Substring(0, logFile.Length - ".afs".Length), config, (uint)root.Attribute("channel"), null, null);
            foreach (var score in root.Elements("Score"))
            {
                logger._scores.Add(new P862SummaryResultMessage(new MessageHeader(), (uint)score.Attribute("cycle"),
                    DateTime.Parse((string)score.Attribute("time"), null, System.Globalization.DateTimeStyles.RoundtripKind),
                    AudioTransferDirection.Downlink, (float)score.Attribute("mos"), 0, 0, (string)score.Attribute("file"),
                    AudioClassification.Normal, 0));
            }
            return logger;
        }

        /// <summary>Writes AFS_Channel{n}.txt into the directory: the picked files, lowest score first in each band.</summary>
        public void WriteDirectory(string directory)
        {
            List<MOSSummaryResultBaseMessage> scores;
            lock (_scores)
            {
                scores = _scores.OrderBy(score => score.Score).ToList();
            }

            var lines = new List<string>();
            foreach (var band in new[] { "Great", "Good", "Poor" })
            {
                var picked = scores.Where(score => Band(score.Score) == band).Take((int)Config.Count);
                lines.AddRange(picked.Select(score => string.Format("{0}\t{1}\t{2:F3}\t{3}", band, score.CycleNumber, score.Score, score.FileName)));
            }
            File.WriteAllLines(Path.Combine(directory, string.Format("AFS_Channel{0}.txt", ChannelIndex)), lines);
        }

        private string Band(float mos)
        {
            if (mos >= Config.GreatMOS)
                return "Great";
            return mos >= Config.GoodMOS ? "Good" : "Poor";
        }
    }
}
