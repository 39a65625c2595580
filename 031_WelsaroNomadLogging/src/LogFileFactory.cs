/*
 * Chooses a log file type from a file's first line alone: "%SESSION" gives UnifiedNomadLogFile,
 * the channel header gives a read-mode ChannelNomadLogFile, and an empty file or any other first
 * line gives null. The match is exact and case-sensitive.
 */
using System.IO;

namespace Welsaro.Nomad.Logging
{
    public static class LogFileFactory
    {
        public static LogFileBase CreateLogFile(string logFilePath)
        {
            string firstLine = null;

            using (var stream = new StreamReader(logFilePath))
            {
                firstLine = stream.ReadLine();
                stream.Close();
            }

            if (string.IsNullOrEmpty(firstLine))
                return null;

            switch (firstLine)
            {
                case "%SESSION":
                    return new UnifiedNomadLogFile(logFilePath);

                case ChannelNomadLogFile.FILE_HEADER:
                    return new ChannelNomadLogFile(logFilePath, FileAccess.Read);

                default:
                    return null;
            }
        }
    }
}
