using System;

namespace Welsaro.Components.AudioServer.Classes_Internal
{
    /// <summary>
    /// Event Arguments for Receiving Data Over a FTP Connection
    /// </summary>
	public class DownloadProgressEventArgs : EventArgs
	{
      /// <summary>
      /// Carries the byte counts and percent of a download in progress; the values are stored as
      /// given, not derived from one another.
      /// </summary>
      public DownloadProgressEventArgs(Int64 bytesReceived, Int32 progressPercent, Int64 totalBytes)
		{
			BytesReceived        = bytesReceived;
			ProgressPercentage   = progressPercent;
			TotalBytesToReceive = totalBytes;
		}

      /// <summary>
      /// Bytes Receieved Thus Far
      /// </summary>
		public Int64 BytesReceived { get; private set; }

      /// <summary>
      /// Percentage of file that has been received
      /// </summary>
		public Int32 ProgressPercentage { get; private set; }

      /// <summary>
      /// Total Bytes to receive.
      /// </summary>
		public Int64 TotalBytesToReceive { get; private set; }
	}

}
