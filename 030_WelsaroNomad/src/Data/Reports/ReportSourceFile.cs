using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welsaro.Nomad.Data.LoggingSessions.Model;

namespace Welsaro.Nomad.Data.Reports
{
    /// <summary>
    /// A file a report is made from. Its folder also holds the per-channel device monitor exports
    /// ("&lt;name&gt;_&lt;channel&gt;.xlsx/.xls/.csv") that WirelessMetrixPages copies in.
    /// The file is a header line followed by one session file path a line (relative paths are
    /// taken from the source file's folder); the sessions are its channel files.
    /// </summary>
    public class ReportSourceFile
    {
        public const string FILE_HEADER = "%REPORT";

        public ReportSourceFile(string filePath)
        {
            FilePath = filePath;
            ChannelFiles = new List<LoggingSessionFile>();
        }

        public string FilePath { get; private set; }

        public List<LoggingSessionFile> ChannelFiles { get; private set; }

        /// <summary>
        /// True when the file exists and starts with the report line.
        /// </summary>
        public static bool IsReportSourceFile(string filePath)
        {
            return !string.IsNullOrEmpty(filePath) && File.Exists(filePath)
                && (File.ReadLines(filePath).FirstOrDefault() ?? string.Empty).StartsWith(FILE_HEADER, StringComparison.Ordinal);
        }

        /// <summary>
        /// Reads the source file and parses every session file it lists.
        /// </summary>
        public static ReportSourceFile Parse(string filePath)
        {
            var sourceFile = new ReportSourceFile(filePath);
            var folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            foreach (var line in File.ReadLines(filePath).Skip(1).Where(l => l.Trim().Length > 0))
            {
                sourceFile.ChannelFiles.Add(LoggingSessionFile.Parse(Path.Combine(folder, line.Trim())));
            }
            return sourceFile;
        }
    }
}
