/*
 * Writes text to one file through a single StreamWriter, with each write method building a string
 * and handing it to Write or WriteLine, which take a shared lock and flush after every call. Open
 * must run first, since writes before it or after Close are silently dropped. Close releases the
 * writer under the same lock.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Welsaro.Components.LogFileWriter
{
    public class TextLogFileWriter
    {
        protected bool _isOpen;
        protected StreamWriter _writer;
        protected string _filePath;
        protected object _lockObject = new object();

        public TextLogFileWriter(string filePath)
        {
            _filePath = filePath;
        }

        public void Open()
        {
            // Passing false for append overwrites any existing file, so calling Open again after
            // Close starts the log over empty.
            _writer = new StreamWriter(_filePath, false);
            _isOpen = true;
        }

        public void Write(string data)
        {
            lock (_lockObject)
            {
                if(!_isOpen)
                    return;
                if (_writer == null)
                    return;
                _writer.Write(data);
                _writer.Flush();
            }
        }

        public void WriteLine(string data)
        {
            lock (_lockObject)
            {
                if(!_isOpen)
                    return;
                if (_writer == null)
                    return;
                // Text already holding a line break is written as is, with no terminator added;
                // single-line text gets Environment.NewLine appended.
                if (data.Contains(Environment.NewLine))
                {
                    _writer.Write(data);
                }
                else
                {
                    _writer.WriteLine(data);
                }
                _writer.Flush();
            }
        }

        public void WriteMetaData(string startPattern, IEnumerable<LogFileMetaData> metaData)
        {
            StringBuilder sb = new StringBuilder();
            // Each entry becomes startPattern plus name="value" and a newline, all sent in one
            // Write call.
            foreach (LogFileMetaData md in metaData)
            {
                sb.Append(startPattern);
                sb.AppendLine(md.ToString());
            }

            Write(sb.ToString());
        }

        public void WriteDelimted(string delimiter, params object[] data)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i]);

                // The delimiter goes only between items: "," with 1, "a", 2 gives "1,a,2".
                if (i != data.Length - 1)
                {
                    sb.Append(delimiter);
                }
            }

            Write(sb.ToString());
        }

        public void WriteDelimitedLine(string delimiter, params object[] data)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i]);

                if (i != data.Length - 1)
                {
                    sb.Append(delimiter);
                }
            }

            WriteLine(sb.ToString());
        }

        public void WriteUTCLine(string data)
        {
            // The "/" and AM/PM designator follow the current culture; a comma always separates
            // the stamp from data.
            WriteLine(
                DateTime.UtcNow.ToString("M/d/yyyy h:mm:ss tt") + "," +
                data);
        }

        public void WriteUTC(string data)
        {
            Write(
                DateTime.UtcNow.ToString("M/d/yyyy h:mm:ss tt") + "," +
                data);
        }

        public void WriteUTCDelimitedLine(string delimiter, params object[] data)
        {
            var sb = new StringBuilder(DateTime.UtcNow.ToString("M/d/yyyy h:mm:ss tt"));
            // Here the caller's delimiter follows the timestamp, so with no data items the line is
            // the stamp plus one trailing delimiter.
            sb.Append(delimiter);
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i]);
                if (i != data.Length - 1)
                {
                    sb.Append(delimiter);
                }
            }
            WriteLine(sb.ToString());
        }

        public void Close()
        {
            if (_lockObject == null)
                return;
            try
            {
                lock (_lockObject)
                {
                    if(!_isOpen)
                        return;
                    // The flag is cleared first, so a second Close or any later write returns at
                    // once; exceptions from flushing or closing are swallowed.
                    _isOpen = false;
                    if (_writer == null)
                        return;
                    _writer.Flush();
                    _writer.Close();
                    _writer = null;
                }
            }
            catch
            {
            }
        }
    }
}
