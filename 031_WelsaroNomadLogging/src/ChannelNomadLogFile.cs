/*
 * Reads and writes one channel's text log: a header line, '#'-prefixed name=value metadata lines,
 * and one line per message. In Write mode the constructor opens a writer and emits the header,
 * after which OutputMetaData and WriteLine append to it until Close. In Read mode, or when text is
 * passed in, the lines are split, ParseMetaData fills StartTimeUTC, ChannelMetaData and
 * TaskDescriptor, and CreateMessageList turns the remaining lines into messages. Channel and task
 * entries are bracketed by %CMD and %TD START/END markers, which OutputMetaData writes in the
 * shape ParseMetaData reads. The _writer field is shared by the write path and both
 * WriteLogFileTextToFile overloads, which replace it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;

using Miroria.Components.Shared;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Nomad.Logging
{
    public class ChannelNomadLogFile : LogFileBase
    {
        #region Constants

        /// <summary>
        /// Must be the file's first line: LogFileFactory matches it exactly, and Read mode skips
        /// that line when parsing.
        /// </summary>
        internal const string FILE_HEADER = "%CHANNEL";
        /// <summary>
        /// Any line whose first character is this is metadata; every other line is handed to the
        /// message factory.
        /// </summary>
        private const char META_DATA_START_PATTERN = '#';
        private const int META_DATA_KEY_INDEX = 0;
        private const int META_DATA_VALUE_INDEX = 1;

        #endregion Constants

        /// <summary>
        /// Read or Write only; ReadFileText does nothing unless this is Read.
        /// </summary>
        private readonly FileAccess _fileAccess;
        /// <summary>
        /// Filled by splitting the file or the given text on Environment.NewLine with empty entries
        /// removed, so blank lines never reach the parsers.
        /// </summary>
        private string[] _logFileLines;
        private List<IMessage> _messageList;

        private TextLogFileWriter _writer;

        public ChannelMetaData ChannelMetaData { get; set; }

        public DateTime StartTimeUTC { get; set; }

        public uint ReconnectAttempts { get; set; }
        public uint ReconnectWaitTime { get; set; }

        public TaskDescriptor TaskDescriptor { get; set; } 

        public string DeviceName
        {
            // Throws if ChannelMetaData is null; a null part becomes an empty string, so make "X",
            // null model and role "Y" give "X  Y".
            get { return (ChannelMetaData.Make + " " + ChannelMetaData.Model + " " + ChannelMetaData.Role); }
        }

        public List<IMessage> MessageList
        {
            get
            {
                // Created on first access, so adding and parsing never see a null list.
                if(_messageList == null)
                    _messageList = new List<IMessage>();

                return _messageList; 
            }
        }

        public string[] LogFileLines { get { return _logFileLines; } }

        /// <summary>
        /// True once at least one metadata line after the header was handled with no later failure;
        /// stays false for a file with no metadata lines or after a parse failure.
        /// </summary>
        public bool IsValid { get; private set; }

        public ChannelNomadLogFile(string logFilePath, FileAccess fileAccess)
        {
            // The object either appends a new log through _writer or parses an existing one, never
            // both.
            if (fileAccess == FileAccess.ReadWrite)
                throw new ArgumentException("fileAccess cannot be ReadWrite");

            this.LogFilePath = logFilePath;
            _fileAccess = fileAccess;

            if (fileAccess == FileAccess.Write)
            {
                _writer = new TextLogFileWriter(LogFilePath);
                _writer.Open();
                // Starting with the header lets LogFileFactory recognise the file when it is read
                // back.
                _writer.WriteLine(FILE_HEADER);
            }
            else
            {
                ReadFileText();
                // Passing true skips index 0, the header line of a file on disk.
                ParseMetaData(true);
                CreateMessageList(true);
            }
       }

        public ChannelNomadLogFile(string logFilePath, string logFileText)
        {
            this.LogFilePath = logFilePath;

            // Text passed in is treated as having no header line, so parsing starts at index 0.
            _logFileLines = logFileText.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            ParseMetaData(false);
            CreateMessageList(false);
        }

        public void Close()
        {
            // A null writer (Read mode) is skipped, and anything thrown while closing is
            // swallowed.
            try
            {
                if (_writer != null)
                    _writer.Close();
            }
            catch(Exception)
            { }
        }

        public void OutputMetaData()
        {
            // Needs both descriptors and the writer opened by the Write-mode constructor; without
            // that writer the final call throws.
            if (TaskDescriptor == null) throw new InvalidOperationException("TaskDescriptor cannot be null");
            if (ChannelMetaData == null) throw new InvalidOperationException("ChannelMetaData cannot be null");

            var metaData = new List<LogFileMetaData>();

            metaData.Add(new LogFileMetaData("LogFilePath", LogFilePath));
            // Same format as the exact parse in ParseMetaData, so under the same culture the time
            // reads back without the fallback parse.
            metaData.Add(new LogFileMetaData("StartTimeUTC", StartTimeUTC.ToString("MM/dd/yyyy HH:mm:ss")));

            // ParseMetaData collects every line after a START marker up to the next line
            // containing the marker name, so entries must sit between these pairs.
            metaData.Add(new LogFileMetaData("%CMD", "START"));

            if (ChannelMetaData != null)
            {
                foreach (var currentMetaData in ChannelMetaData.GetLogFileMetaData())
                {
                    metaData.Add(new LogFileMetaData(currentMetaData.Key, currentMetaData.Value));
                }
            }

            metaData.Add(new LogFileMetaData("%CMD", "END"));

            metaData.Add(new LogFileMetaData("%TD", "START"));

            if (TaskDescriptor != null)
            {
                foreach (var currMetaData in TaskDescriptor.MetaData)
                {
                    metaData.Add(new LogFileMetaData(currMetaData.Key, currMetaData.Value));
                }
            }

            metaData.Add(new LogFileMetaData("%TD", "END"));

            // The '#' prefix is what makes ParseMetaData treat the written lines as metadata.
            _writer.WriteMetaData(META_DATA_START_PATTERN.ToString(), metaData);
        }

        public void WriteLine(IMessage message)
        {
            _writer.WriteLine(message.GetString(true));
        }

        public void AddMessages(List<IMessage> messages)
        {
            MessageList.AddRange(messages);

            var comparer = new MessageComparer();

            // Re-sorted by header timestamp after every call; List.Sort is not stable, so messages
            // with equal timestamps may change order.
            MessageList.Sort(comparer);
        }

        public void WriteLogFileTextToFile(string directory, string fileNamePrefix)
        {
            // Builds directory\prefix_index.txt, e.g. directory "C:\logs", prefix "run" and
            // channel 3 give "C:\logs\run_3.txt"; ChannelMetaData must be set.
            var filePath = new StringBuilder();
            
            filePath.Append(directory);
            filePath.Append("\\");
            filePath.Append(fileNamePrefix);
            filePath.Append("_");
            filePath.Append(ChannelMetaData.LogicalChannelIndex);
            filePath.Append(".txt");

            // Replaces any existing _writer; the lines are written as held, including the header
            // line when they came from a file.
            _writer = new TextLogFileWriter(filePath.ToString());
            _writer.Open();

            foreach (string line in _logFileLines)
                _writer.WriteLine(line);

            _writer.Close();
        }

        public void WriteLogFileTextToFile()
        {
            // Writes the held lines back to LogFilePath through a new writer, which replaces
            // _writer.
            _writer = new TextLogFileWriter(LogFilePath);
            _writer.Open();

            foreach (string line in _logFileLines)
                _writer.WriteLine(line);

            _writer.Close();
        }

        #region Helper Methods

        private void ReadFileText()
        {
            // Only the Read constructor loads from disk; a missing file leaves _logFileLines
            // unset.
            if (_fileAccess != FileAccess.Read)
                return;

            if (!File.Exists(LogFilePath))
                return;

            using (var reader = new StreamReader(LogFilePath))
            {
                string logFileData = reader.ReadToEnd();
                _logFileLines = logFileData.Split(new string[] { Environment.NewLine },
                    StringSplitOptions.RemoveEmptyEntries);

                reader.Close();
            }
        }

        private void ParseMetaData(bool skipFirstLine)
        {
            // Every line is visited, not just a leading block, so metadata may appear anywhere
            // among the messages.
            for (int index = skipFirstLine ? 1 : 0; index < _logFileLines.Length; index++)
            {
                string logFileLine = _logFileLines[index];

                // Indexing the first character relies on the RemoveEmptyEntries split having
                // dropped empty lines.
                if (logFileLine[0] == META_DATA_START_PATTERN)
                {
                    // Called outside the try, so a line with no '=' throws out of the constructor
                    // instead of reaching the error box.
                    LogFileMetaData metaData = SplitMetaData(logFileLine);

                    try
                    {
                        // Names other than these three, including END markers and the lines inside
                        // a block, match no case and only set IsValid.
                        switch (metaData.MetaDataName)
                        {
                            case "StartTimeUTC":
                                {
                                    DateTime startTime;

                                    // Tries the exact format OutputMetaData writes first, then a
                                    // culture-dependent parse.
                                    if (!DateTime.TryParseExact(metaData.MetaDataValue, "MM/dd/yyyy HH:mm:ss", 
                                        null, System.Globalization.DateTimeStyles.None, out startTime))
                                    {
                                        if (!DateTime.TryParse(metaData.MetaDataValue, out startTime))
                                        {
                                            throw new System.Exception("Failed to parse start time meta-data");    
                                        }
                                    }

                                    StartTimeUTC = startTime;
                                    break;
                                }

                            case "%CMD":
                                if (metaData.MetaDataValue == "START")
                                {
                                    var nameValuePairs = new Dictionary<string, string>();

                                    // Reads forward from the line after START until a line
                                    // containing "%CMD"; the outer loop still visits these inner
                                    // lines afterwards.
                                    var metaIndex = index + 1;
                                    string datum = _logFileLines[metaIndex++];

                                    while (!datum.Contains("%CMD"))
                                    {
                                        LogFileMetaData splitData = SplitMetaData(datum);
                                        // Keys keep their case here, and a repeated key makes Add
                                        // throw, which is reported through the catch below.
                                        nameValuePairs.Add(splitData.MetaDataName, splitData.MetaDataValue);

                                        datum = _logFileLines[metaIndex++];
                                    }

                                    ChannelMetaData = new NomadChannelMetaData(nameValuePairs);
                                }
                                break;

                            case "%TD":
                                if (metaData.MetaDataValue == "START")
                                {
                                    var nameValuePairs = new Dictionary<string, string>();

                                    var metaIndex = index + 1;
                                    string datum = _logFileLines[metaIndex++];

                                    while (!datum.Contains("%TD"))
                                    {
                                        LogFileMetaData splitData = SplitMetaData(datum);
                                        // Unlike the channel block, task keys are lowercased
                                        // before the factory sees them.
                                        nameValuePairs.Add(splitData.MetaDataName.ToLower(), splitData.MetaDataValue);

                                        datum = _logFileLines[metaIndex++];
                                    }

                                    TaskDescriptor = TaskDescriptorFactory.CreateTaskDescriptor(nameValuePairs);
                                }
                                break;
                        }

                        // Set after each handled line, so one good metadata line is enough to mark
                        // the file valid.
                        IsValid = true;
                    }
                    catch (Exception)
                    {
                        // Any failure, including running past the last line while looking for an
                        // END marker, shows a blocking error box and marks the file invalid.
                        var messageBoxText = new StringBuilder();
                        messageBoxText.AppendFormat("Failed to parse meta-data for file: {0}\r\n", Path.GetFileName(LogFilePath));
                        messageBoxText.AppendFormat("MetaDataName: {0}\r\n", metaData.MetaDataName);
                        messageBoxText.AppendFormat("MetaDataValue: {0}\r\n", metaData.MetaDataValue);
                        messageBoxText.AppendLine();
                        messageBoxText.AppendLine("This log file will not be added to the report generator.");
                        messageBoxText.AppendLine("If the problem persists please contact");
                        messageBoxText.AppendLine("Miroria Customer Support.");

                        MessageBox.Show(messageBoxText.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                        IsValid = false;
                        // Leaves the whole loop, so no later metadata is parsed and IsValid stays
                        // false.
                        break;
                    }
                }
            }
        }

        private void CreateMessageList(bool skipFirstLine)
        {
            // Metadata lines are skipped here; lines the factory returns null for are dropped.
            for (int index = skipFirstLine ? 1 : 0; index < _logFileLines.Length; index++)
            {
                string logFileLine = _logFileLines[index];

                if (string.IsNullOrEmpty(logFileLine) == false && logFileLine[0] != META_DATA_START_PATTERN)
                {
                    var message = MessageFactory.CreateMessage(logFileLine);

                    if (message != null)
                        MessageList.Add(message);
                }
            }
        }

        private static LogFileMetaData SplitMetaData(string metaDataLine)
        {
            // Example: "#Name = \"value\"" gives key "Name" and value "value". Only the text
            // between the first and second '=' becomes the value, quotes inside it turn into
            // spaces, and a line with no '=' throws IndexOutOfRangeException.
            string[] metaDataTokens = metaDataLine.Split(new[] { '=' });

            metaDataTokens[META_DATA_KEY_INDEX] = metaDataTokens[META_DATA_KEY_INDEX].Replace(META_DATA_START_PATTERN, ' ').Trim();
            metaDataTokens[META_DATA_VALUE_INDEX] = metaDataTokens[META_DATA_VALUE_INDEX].Replace('"', ' ').Trim();

            return new LogFileMetaData(metaDataTokens[META_DATA_KEY_INDEX], metaDataTokens[META_DATA_VALUE_INDEX]);
        }

        #endregion Helper Methods
    }
}
