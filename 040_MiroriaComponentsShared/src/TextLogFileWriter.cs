/*
 * Writes a text log through one StreamWriter guarded by a lock and flushes after every write. Open
 * must be called first; writes before Open or after Close are silently dropped. The delimited,
 * timestamped and metadata helpers build a string and pass it to Write or WriteLine, so they share
 * the same lock and open checks. Close flushes and releases the writer and swallows any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;

namespace Miroria.Components.Shared
{
  public class TextLogFileWriter
  {
    protected bool _isOpen = false;
    protected StreamWriter _writer = null;
    protected string _filePath;
    /// <summary>
    /// Serialises writes and Close so that a line is never interleaved with another or written to a
    /// closed writer.
    /// </summary>
    protected object _lockObject = new object();

    //
    // constructor
    //
    public TextLogFileWriter(string filePath)
    {
      _filePath = filePath;
    }

    public void Open()
    {
      // Passing false overwrites any existing file at the path instead of appending.
      _writer = new StreamWriter(_filePath, false);
      _isOpen = true;
    }

    public void Write(string data)
    {
      lock (_lockObject)
      {
        if (!_isOpen)
        {
          return;
        }
        if (_writer == null)
        {
          return;
        }

        _writer.Write(data);
        _writer.Flush();
      }
    }

    public void WriteLine(string data)
    {
      lock (_lockObject)
      {
        if (!_isOpen)
        {
          return;
        }
        if (_writer == null)
        {
          return;
        }
         
        // Text that already contains a line break is written as is without a terminator, so
        // "a\r\nb" ends without a newline.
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
      StringBuilder data = new StringBuilder();
      // Each entry becomes its own line: with startPattern "# " an entry renders as #
      // Device="Nomad". An empty sequence writes an empty string.
      foreach (LogFileMetaData md in metaData)
      {
        data.Append(startPattern);
        data.AppendLine(md.ToString());
      }

      Write(data.ToString());
    }

    public void WriteDelimted(string delimiter, params object[] data)
    {
      StringBuilder delimitedData = new StringBuilder();
      // Delimiters go only between items: delimiter "," with 1, "a", 2 gives 1,a,2, and no items
      // gives an empty string.
      for (int i = 0; i < data.Length; i++)
      {
        delimitedData.Append(data[i]);
        if (i != data.Length - 1)
        {
          delimitedData.Append(delimiter);
        }
      }

      Write(delimitedData.ToString());
    }

    public void WriteDelimitedLine(string delimiter, params object[] data)
    {
      StringBuilder delimitedData = new StringBuilder();
      for (int i = 0; i < data.Length; i++)
      {
        delimitedData.Append(data[i]);
        if (i != data.Length - 1)
        {
          delimitedData.Append(delimiter);
        }
      }

      WriteLine(delimitedData.ToString());
    }

    public void WriteUTCLine(string data)
    {
      // The timestamp uses a 12-hour clock with an AM/PM designator from the current culture,
      // followed by a comma and the data.
      WriteLine(SharedCompnentInfo.Instance.NomadDateTimeUtc.ToString("M/d/yyyy h:mm:ss tt") + "," + data);
    }

    public void WriteUTC(string data)
    {
      Write(SharedCompnentInfo.Instance.NomadDateTimeUtc.ToString("M/d/yyyy h:mm:ss tt") + "," + data);
    }

    public void WriteUTCDelimitedLine(string delimiter, params object[] data)
    {
      // The timestamp is the first field, so it is followed by the delimiter even when no items
      // follow.
      StringBuilder builder = new StringBuilder(SharedCompnentInfo.Instance.NomadDateTimeUtc.ToString("M/d/yyyy h:mm:ss tt"));
      builder.Append(delimiter);

      for (int i = 0; i < data.Length; i++)
      {
        builder.Append(data[i]);
        if (i != data.Length - 1)
        {
          builder.Append(delimiter);
        }
      }

      WriteLine(builder.ToString());
    }

    public void Close()
    {
      if (_lockObject == null)
      {
        return;
      }
      try
      {
        lock (_lockObject)
        {
          if (!_isOpen)
          {
            return;
          }

          // Cleared before the writer check so any later Close or write returns early.
          _isOpen = false;
          if (_writer == null)
          {
            return;
          }
          _writer.Flush();
          _writer.Close();
          _writer = null;
        }
      }
      catch (ObjectDisposedException)
      {
      }
      catch (ThreadStateException)
      {
      }
      catch (Exception)
      {
      }
    }
  }
}
