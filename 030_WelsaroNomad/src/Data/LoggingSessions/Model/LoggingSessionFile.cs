using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Nomad.Data.LoggingSessions.Completion;

namespace Welsaro.Nomad.Data.LoggingSessions.Model
{
    /// <summary>
    /// A logging session file (.nmf): a first line "%SESSION" with the session's settings as
    /// key=[value] pairs, then the log of each channel, each starting with "%CHANNEL" as
    /// TaskChannelLogger writes it (the unified log layout that UnifiedNomadLogFile splits).
    /// Channel data of the session lives in the folder named after the file.
    /// </summary>
    public class LoggingSessionFile : IRepositoryItem
    {
        /// <summary>
        /// Key of the session line at the top of the file.
        /// </summary>
        public const string FILE_HEADER = "%SESSION";

        private const string META_DATA_STRING_FORMAT = "{0}=[{1}]";
        private static readonly Regex MetaDataPattern = new Regex(@"(\w+)=\[([^\]]*)\]");

        public LoggingSessionFile(string filePath)
        {
            ID = Guid.NewGuid();
            FilePath = filePath;
            ChannelLoggers = new List<TaskChannelLogger>();
            DataCompleters = new List<DataCompleter>();
            AppVersion = string.Empty;
        }

        public Guid ID { get; set; }

        public string FilePath { get; private set; }

        public string FileName
        {
            get { return Path.GetFileName(FilePath); }
        }

        public DateTime StartTimeUTC { get; set; }
        public DateTime EndTimeUTC { get; set; }
        public string CallServerAlias { get; set; }
        public string AudioServerAlias { get; set; }
        public bool UseCDR { get; set; }
        public bool AllowClientMTOverride { get; set; }
        public string AppVersion { get; set; }
        public bool IsComplete { get; set; }

        public List<TaskChannelLogger> ChannelLoggers { get; private set; }

        /// <summary>
        /// One completer per channel logger, rebuilt by ResetCompletionLogic.
        /// </summary>
        public List<DataCompleter> DataCompleters { get; private set; }

        /// <summary>
        /// The repository's entry: the session's ID and the path of its file.
        /// </summary>
        public XElement GetXElement()
        {
            return new XElement(LoggingSessionRepository.ITEM_ELEMENT_NAME, new XAttribute("id", ID), new XAttribute("path", FilePath));
        }

        public void AddChannelLogger(TaskChannelLogger logger)
        {
            ChannelLoggers.Add(logger);
        }

        /// <summary>
        /// Writes the session line and every channel's log to FilePath, replacing the file.
        /// </summary>
        public void Save()
        {
            var text = new StringBuilder();
            text.Append(FILE_HEADER);
            foreach (var data in GetMetaData())
            {
                text.Append(' ');
                text.AppendFormat(META_DATA_STRING_FORMAT, data.Key, data.Value);
            }
            text.AppendLine();

            foreach (var logger in ChannelLoggers)
            {
                text.Append(logger.GetFileText());
            }

            File.WriteAllText(FilePath, text.ToString());
        }

        /// <summary>
        /// True when the file exists and starts with the session line.
        /// </summary>
        public static bool IsLoggingSessionFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }

            using (var reader = new StreamReader(filePath))
            {
                var firstLine = reader.ReadLine();
                return firstLine != null && firstLine.StartsWith(FILE_HEADER, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Reads a session written by Save: its settings and a logger for each channel log.
        /// </summary>
        public static LoggingSessionFile Parse(string filePath)
        {
            var fileText = File.ReadAllText(filePath);
            var newLineIndex = fileText.IndexOf(Environment.NewLine, StringComparison.Ordinal);
            var header = newLineIndex < 0 ? fileText : fileText.Substring(0, newLineIndex);
            var channels = newLineIndex < 0 ? string.Empty : fileText.Substring(newLineIndex + Environment.NewLine.Length);

            var session = new LoggingSessionFile(filePath);
            var metaData = MetaDataPattern.Matches(header).Cast<Match>()
                .ToDictionary(match => match.Groups[1].Value, match => match.Groups[2].Value);
            session.ParseMetaData(metaData);

            foreach (var channelText in channels.Split(new[] { TaskChannelLogger.FILE_HEADER }, StringSplitOptions.RemoveEmptyEntries))
            {
                // ParseFileText expects the channel header in front of the metadata sections.
                session.AddChannelLogger(TaskChannelLogger.ParseFileText(TaskChannelLogger.FILE_HEADER + channelText));
            }

            return session;
        }

        /// <summary>
        /// The logger of the channel with this logical index, or null.
        /// </summary>
        public TaskChannelLogger GetChannelLoggerByChannel(uint logicalChannelIndex)
        {
            return ChannelLoggers.FirstOrDefault(logger => logger.ChannelMetaData.LogicalChannelIndex == logicalChannelIndex);
        }

        private Dictionary<string, string> GetMetaData()
        {
            return new Dictionary<string, string>
            {
                { "StartTimeUTC", StartTimeUTC.ToString("o", CultureInfo.InvariantCulture) },
                { "EndTimeUTC", EndTimeUTC.ToString("o", CultureInfo.InvariantCulture) },
                { "CallServerAlias", CallServerAlias ?? string.Empty },
                { "AudioServerAlias", AudioServerAlias ?? string.Empty },
                { "UseCDR", UseCDR.ToString() },
                { "AllowClientMTOverride", AllowClientMTOverride.ToString() },
                { "AppVersion", AppVersion ?? string.Empty },
                { "IsComplete", IsComplete.ToString() }
            };
        }

        private void ParseMetaData(Dictionary<string, string> metaData)
        {
            string value;
            if (metaData.TryGetValue("StartTimeUTC", out value)) StartTimeUTC = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (metaData.TryGetValue("EndTimeUTC", out value)) EndTimeUTC = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (metaData.TryGetValue("CallServerAlias", out value)) CallServerAlias = value;
            if (metaData.TryGetValue("AudioServerAlias", out value)) AudioServerAlias = value;
            if (metaData.TryGetValue("UseCDR", out value)) UseCDR = bool.Parse(value);
            if (metaData.TryGetValue("AllowClientMTOverride", out value)) AllowClientMTOverride = bool.Parse(value);
            if (metaData.TryGetValue("AppVersion", out value)) AppVersion = value;
            if (metaData.TryGetValue("IsComplete", out value)) IsComplete = bool.Parse(value);
        }
    }
}
