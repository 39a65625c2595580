// Stands in for Managed DirectX's DirectSound (Microsoft.DirectX.DirectSound): the playback device,
// PCM formats and looping secondary buffers that 023's live channel monitor writes into. There is no
// sound card here: a buffer holds the samples written to it, and while playing its play cursor runs
// through them in real time at the format's byte rate, wrapping at the end as DirectSound loops.
using System;
using System.Diagnostics;

namespace Microsoft.DirectX.DirectSound
{
    public enum CooperativeLevel
    {
        Normal = 1,
        Priority = 2,
        WritePrimary = 4
    }

    public enum WaveFormatTag : short
    {
        Pcm = 1
    }

    [Flags]
    public enum BufferDescriptionFlags
    {
        None = 0,
        ControlVolume = 0x80,
        GlobalFocus = 0x8000
    }

    [Flags]
    public enum BufferPlayFlags
    {
        Default = 0,
        Looping = 1
    }

    [Flags]
    public enum LockFlag
    {
        None = 0,
        FromWriteCursor = 1,
        EntireBuffer = 2
    }

    public class BufferLostException : Exception
    {
    }

    public class PriorityLevelNeededException : Exception
    {
    }

    public class Device
    {
        public CooperativeLevel CooperativeLevel { get; private set; }

        public void SetCooperativeLevel(IntPtr owner, CooperativeLevel level)
        {
            CooperativeLevel = level;
        }
    }

    public class WaveFormat
    {
        public WaveFormatTag FormatTag { get; set; }
        public int SamplesPerSecond { get; set; }
        public short BitsPerSample { get; set; }
        public short Channels { get; set; }
        public short BlockAlign { get; set; }
        public int AverageBytesPerSecond { get; set; }
    }

    public class BufferDescription
    {
        public BufferDescription(WaveFormat format)
        {
            Format = format;
        }

        public WaveFormat Format { get; private set; }
        public bool ControlVolume { get; set; }
        public int BufferBytes { get; set; }
        public BufferDescriptionFlags Flags { get; set; }
    }

    public class SecondaryBuffer : IDisposable
    {
        private readonly BufferDescription _description;
        private readonly byte[] _data;
        private readonly Stopwatch _playing = new Stopwatch();
        private int _startPosition;
        private bool _disposed;

        public SecondaryBuffer(BufferDescription description, Device device)
        {
            if (device.CooperativeLevel == 0)
                throw new PriorityLevelNeededException();
            _description = description;
            _data = new byte[description.BufferBytes];
        }

        /// <summary>Attenuation in hundredths of a decibel, -10000 (silent) to 0; needs ControlVolume.</summary>
        public int Volume { get; set; }

        public int PlayPosition
        {
            get
            {
                CheckLost();
                if (!_playing.IsRunning || _data.Length == 0)
                    return _startPosition;
                long advanced = (long)(_playing.Elapsed.TotalSeconds * _description.Format.AverageBytesPerSecond);
                return (int)((_startPosition + advanced) % _data.Length);
            }
        }

        public void Write(int offset, Array data, LockFlag flags)
        {
            CheckLost();
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            // Only EntireBuffer is acted on here. FromWriteCursor is ignored and the given offset
            // is used, whereas DirectSound would start writing at its write cursor.
            if ((flags & LockFlag.EntireBuffer) != 0)
                offset = 0;
            int bytes = Math.Min(Buffer.ByteLength(data), _data.Length - offset);
            if (offset < 0 || bytes < 0)
                throw new ArgumentException("offset");
            Buffer.BlockCopy(data, 0, _data, offset, bytes);
        }

        /// <summary>
        /// The priority and flags are ignored, so the play cursor always wraps as if Looping were
        /// given. DirectSound without Looping plays the buffer once and stops at its end.
        /// </summary>
        public void Play(int priority, BufferPlayFlags flags)
        {
            CheckLost();
            _playing.Restart();
        }

        public void Stop()
        {
            CheckLost();
            _startPosition = PlayPosition;
            _playing.Reset();
        }

        public void Dispose()
        {
            _disposed = true;
        }

        private void CheckLost()
        {
            if (_disposed)
                throw new BufferLostException();
        }
    }
}
