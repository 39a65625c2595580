using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Welsaro.Nomad.Logging
{
    ///<summary>
    ///Splits an aggregate log file into a <see cref="ChannelNomadLogFile"/> for each channel it contains,
    ///written to a subdirectory named after the aggregate file.
    ///</summary>
    public class UnifiedNomadLogFile : LogFileBase
    {
        #region Constructors

        /// <summary>
        /// Reads aggregate log file, separating out all channel logs.
        /// </summary>
        /// <param name="unifiedLogFilePath">path of parent log file, that contains all session and channel log rows separated by %CHANNEL, %SESSION delimiters.</param>
        public UnifiedNomadLogFile(string unifiedLogFilePath)
        {
            List<ChannelNomadLogFile> channelFileList = new List<ChannelNomadLogFile>();

            LogFilePath = unifiedLogFilePath;

            // The split files go into a folder beside the log, named after the log without its
            // extension; for C:\logs\run1.txt that is C:\logs\run1.
            string subdirectory = Path.GetDirectoryName(LogFilePath) + @"\" + Path.GetFileNameWithoutExtension(LogFilePath);
            if (!Directory.Exists(subdirectory))
                Directory.CreateDirectory(subdirectory);

            string logData = string.Empty;
            using (StreamReader sr = new StreamReader(LogFilePath))
            {
                logData = sr.ReadToEnd();
                int newLineIndex = logData.IndexOf(Environment.NewLine);
                // Drops the first line, the session header, with its line break. A file with no
                // line break is treated as holding only a header, so nothing is split.
                logData = newLineIndex < 0 ? string.Empty : logData.Remove(0, newLineIndex + Environment.NewLine.Length);
                sr.Close();
            }

            // Returning here leaves ChannelFileList null rather than empty.
            if (string.IsNullOrEmpty(logData))
                return;

            // Each piece after a %CHANNEL marker becomes one channel; empty pieces are dropped, so
            // indexes count only non-empty pieces.
            string[] channelList = logData.Split(new string[] { "%CHANNEL" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < channelList.Length; i++)
            {
                string channelContents = channelList[i];
                // The file suffix is the piece's index, not its position in the list, so numbers
                // can skip where an invalid piece was not kept.
                ChannelNomadLogFile channelFile = new ChannelNomadLogFile(subdirectory + @"\" + Path.GetFileNameWithoutExtension(LogFilePath) + $"_{i}.txt", channelContents);
                if (channelFile.IsValid)
                    channelFileList.Add(channelFile);
            }

            ChannelFileList = new ReadOnlyCollection<ChannelNomadLogFile>(channelFileList);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// .txt file for each channel of a nomad session, split up for each unit (Channel to Channel log)
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ChannelNomadLogFile> ChannelFileList { get; private set; }

        /// <summary>
        /// Key for the file header line located at the top of a file, indicating information on the session.
        /// </summary>
        private const string FILE_HEADER = "%SESSION";

        #endregion Properties
    }
}
