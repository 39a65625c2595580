/*
 * Wraps one DirectSound secondary buffer for listening to an audio quality channel. LoadBuffer
 * copies 16-bit samples into it, Play and Stop drive playback, Monitor mutes or unmutes by volume,
 * and Position reports playback progress scaled by sample rate. Every member returns quietly when
 * the buffer is null. DirectSound errors are logged rather than thrown. The buffer handed to the
 * constructor is disposed by this object.
 */
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Devices;

using System;

using Microsoft.DirectX.DirectSound;
using System.Windows;
using System.Windows.Media.Media3D;

using log4net;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
	public class MonitorChannel : IDisposable
	{
		private log4net.ILog LogTo = log4net.LogManager.GetLogger(string.Format("{0} ", typeof(MonitorChannel).Name));
		private int _bufferLength;
		private IAudioQualityChannel _channel;
		/// <summary>
		/// Read from the channel in the constructor. It sizes the data in LoadBuffer and picks the
		/// divisor in Position.
		/// </summary>
		private AudioSampleRate _sampleRate = AudioSampleRate.Rate8kHz;

		public MonitorChannel(IAudioQualityChannel channel, SecondaryBuffer buffer)
		{
			_channel = channel;
            _sampleRate = _channel.AudioChannel.SampleRate;
            Buffer = buffer;
		}

		internal uint LogicalChannelIndex { get { return _channel.LogicalChannelIndex; } }

		internal SecondaryBuffer Buffer { get; private set; }

		internal void LoadBuffer(short[] data)
		{
			try
			{
				if (Buffer == null)
				{
					return;
				}
                // Capacity in samples is ten times the numeric value of the sample-rate enum.
                // Longer input is cut to that length.
                int bufferSize = (int)_sampleRate * 10;
                int length = data.Length;
				if (length > bufferSize)
				{
					length = bufferSize;
				}

				// BlockCopy counts bytes and each short is two bytes, so 100 samples copy 200
				// bytes. The array keeps its full capacity with the unused tail left at zero, and
				// the whole buffer is written each time.
				_bufferLength = length * 2;
				var d = new short[bufferSize];
				System.Buffer.BlockCopy(data, 0, d, 0, _bufferLength);
				Buffer.Write(0, d, LockFlag.EntireBuffer);
			}
			catch (ArgumentNullException anex1)
			{
				LogTo.Warn("Argument Null Exception when writing to buffer: {0}", anex1);
			}
			catch (ArgumentException anex2)
			{
				LogTo.Warn("Argument Exception when writing to buffer: {0}", anex2);
			}
			catch (BufferLostException bex1)
			{
				LogTo.Warn("Buffer Lost Exception when writing to buffer: {0}", bex1);
			}
			catch (InvalidCastException iex1)
			{
				LogTo.Warn("Invalid Cast Exception when writing to buffer: {0}", iex1);
			}
			catch (NotSupportedException nsex1)
			{
				LogTo.Warn("Not Supported Exception when writing to buffer: {0}", nsex1);
			}
			catch (PriorityLevelNeededException plex1)
			{
				LogTo.Warn("Priority Level Needed Exception when writing to buffer: {0}", plex1);
			}
			catch (Exception ex)
			{
				LogTo.Error("Load buffer", ex);
			}
		}

		internal void Play()
		{
			try
			{
				if (Buffer == null)
				{
					return;
				}

				Buffer.Play(0, BufferPlayFlags.Default);
			}
			catch (Exception ex)
			{
				LogTo.Error("Play", ex);
			}
		}

		internal void Stop()
		{
			try
			{
				if (Buffer == null)
				{
					return;
				}

				Buffer.Stop();
			}
			catch (Exception ex)
			{
				LogTo.Error("Stop", ex);
			}
		}

		internal void Monitor(bool enable)
		{
			try
			{
				if (Buffer == null)
				{
					return;
				}

				// DirectSound volume is in hundredths of a decibel. 0 is full level and -10000 is
				// the minimum, which silences the channel while it keeps playing.
				Buffer.Volume = enable ? 0 : -10000;
			}
			catch (Exception ex)
			{
				LogTo.Error("Monitor", ex);
			}
		}

		internal uint Position()
		{
			if (Buffer == null)
			{
				return 0;
			}

			// PlayPosition is in bytes. The divisor grows with sample rate: 1 for rates not
			// listed, then 2, 4 and 8. At 16 kHz a position of 3200 reports 1600.
			int multiplyer = 1;
			switch (_sampleRate)
			{
				case AudioSampleRate.Rate16kHz:
					multiplyer = 2;
					break;
				case AudioSampleRate.Rate32kHz:
					multiplyer = 4;
					break;
				case AudioSampleRate.Rate48kHz:
					multiplyer = 8;
					break;
			}

			try
			{
				var position = Buffer.PlayPosition / multiplyer;
				return (uint)position;
			}
			catch (Exception ex)
			{
				LogTo.Error("Positon", ex);
				return 0;
			}
		}

		/// <summary>
		/// Disposes the buffer handed to the constructor, so that buffer belongs to this object
		/// once construction is done.
		/// </summary>
		public void Dispose()
		{
			try
			{
				if (Buffer != null)
				{
					Buffer.Dispose();
				}
			}
			catch (Exception ex)
			{
				LogTo.Error("Dispose", ex);
			}
		}
	}
}
