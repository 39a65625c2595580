/*
 * Reads PCM wave files laid out with a 44-byte header. Open copies the whole file into a
 * MemoryStream, checks the header against a template, reads the format fields at fixed offsets
 * into Format, and leaves the stream at the first data byte. The ReadSamples overloads then return
 * consecutive blocks, converting sample widths through native functions. syncLock guards the
 * stream, and reopening the same path only rewinds instead of reloading. Channels are not
 * separated, so multichannel data arrives interleaved.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Welsaro.Components.WaveData
{

    public class WaveFileReader : ISampleReader
    {
        /// <summary>
        /// The offsets assume a 16-byte fmt chunk, the data tag at 36 and samples from 44.
        /// </summary>
        const int CHANNEL_COUNT_OFFSET = 22;
        const int CHANNEL_COUNT_SIZE = 2;
        const int SAMPLE_RATE_OFFSET = 24;
        const int SAMPLE_RATE_SIZE = 4;
        const int BYTE_RATE_OFFSET = 28;
        const int BYTE_RATE_SIZE = 4;
        const int BLOCK_ALIGN_OFFSET = 32;
        const int BLOCK_ALIGN_SIZE = 2;
        const int BITS_PER_SAMPLE_OFFSET = 34;
        const int BITS_PER_SAMPLE_SIZE = 2;
        const int DATA_OFFSET = 44;
        const int RIFF_OFFSET = 0;
        const int RIFF_SIZE = 4;
        const int WAVE_OFFSET = 8;
        const int WAVE_SIZE = 4;
        const int WAVE_DATA_SIZE_OFFSET = 40;
        const int WAVE_DATA_SIZE_SIZE = 4;
        const int WAVE_DATA_OFFSET = 44;

        /// <summary>
        /// Open compares file bytes 0 to 3 and 8 to 23 with this template; its other bytes are
        /// never compared.
        /// </summary>
        static readonly byte[] WaveHeader = {
            /*Offset 0*/    0x52, 0x49, 0x46, 0x46 //RIFF
                                        ,0x00, 0x00, 0x00, 0x00 //(filesize -8)
                                        , 0x57, 0x41, 0x56, 0x45 //WAVE
            /*Offset 12*/   ,0x66, 0x6D, 0x74, 0x20 //fmt with space after it
                      ,0x10, 0x00, 0x00, 0x00,0x01, 0x00,0x01, 0x00//Ch count
            /*Offset 24*/   ,0x40, 0x1F, 0x00, 0x00 //sample rate
                               ,0x80, 0x3E, 0x00, 0x00 //byte rate
            /*Offset 32*/       ,0x02, 0x00 //blockalign
                     ,0x10, 0x00 //bits per sample
            /*Offset 36*/       ,0x64, 0x61, 0x74, 0x61 //data
            /*Offset 40*/       ,0x00, 0x00, 0x00, 0x00 //filesize - 44 (Could be variable)
                       /*Offset 44  DATA STARTS */
                      };
        /// <summary>
        /// BitsPerSample / 8, the number of bytes each ReadSamples call consumes per value.
        /// </summary>
        int _bytesPerSample = 0;
        MemoryStream _memoryStream;
        WaveSampleRate _sampleRate;
        bool isOpen;

        string _filePath = string.Empty;

        [DllImport("MuseAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void Convert8To16([In] byte[] src, [Out] short[] dst, int samples);

        [DllImport("MuseAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void Convert24To16([In] byte[] src, [Out] short[] dst, int samples);

        [DllImport("MuseAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void Convert8To32([In] byte[] src, [Out] int[] dst, int samples);

        [DllImport("MuseAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void Convert16To32([In] byte[] src, [Out] int[] dst, int samples);

        [DllImport("MuseAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void Convert24To32([In] byte[] src, [Out] int[] dst, int samples);

        public WaveDataFormat Format { get; private set; }

        #region ISampleReader Members

        private object syncLock = new object();
        /// <summary>
        /// Does nothing on a closed reader. Disposal errors are swallowed, so isOpen is always
        /// cleared.
        /// </summary>
        public void Close()
        {
            lock (syncLock)
            {
                if (isOpen)
                {
                    try
                    {
                        _memoryStream.Seek(WAVE_DATA_OFFSET, SeekOrigin.Begin);
                        _memoryStream.Close();
                        _memoryStream.Dispose();
                        _memoryStream = null;
                    }
                    catch { }

                    isOpen = false;
                }
            }
        }

        /// <summary>
        /// Consumes samples.Length * _bytesPerSample bytes; 8- and 24-bit data go through the
        /// native converters, and 16-bit bytes are copied in machine order. Only a complete read
        /// converts. A short read zeros the array, returns false and leaves the stream at its end,
        /// so later calls fail until Open rewinds. With 1000 bytes of 16-bit data and 160-sample
        /// reads, three calls succeed (960 bytes), and the fourth gets 40 of 320 and returns false.
        /// </summary>
        public bool ReadSamples(short[] samples)
        {
            bool result = true;
            lock (syncLock)
            {
                if (!isOpen)
                {
                    result = false;
                }
                else
                {
                    byte[] buffer = new byte[samples.Length * _bytesPerSample];

                    if (_memoryStream.Read(buffer, 0, buffer.Length) == buffer.Length)
                    {
                        switch (_bytesPerSample)
                        {
                            case 1:
                                Convert8To16(buffer, samples, samples.Length);
                                break;
                            case 2:
                                Buffer.BlockCopy(buffer, 0, samples, 0, buffer.Length);
                                break;
                            case 3:
                                Convert24To16(buffer, samples, samples.Length);
                                break;
                        }
                    }
                    else
                    {
                        Array.Clear(samples, 0, samples.Length);
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same block logic as the short overload, widening 8-, 16- and 24-bit data to 32 bits
        /// through the native converters.
        /// </summary>
        public bool ReadSamples(int[] samples)
        {
            bool result = true;

            lock (syncLock)
            {

                if (!isOpen)
                {
                    result = false;
                }
                else
                {
                    byte[] buffer = new byte[samples.Length * _bytesPerSample];

                    if (_memoryStream.Read(buffer, 0, buffer.Length) == buffer.Length)
                    {
                        switch (_bytesPerSample)
                        {
                            case 1:
                                Convert8To32(buffer, samples, samples.Length);
                                break;
                            case 2:
                                Convert16To32(buffer, samples, samples.Length);
                                break;
                            case 3:
                                Convert24To32(buffer, samples, samples.Length);
                                break;
                        }
                    }
                    else
                    {
                        Array.Clear(samples, 0, samples.Length);
                        result = false;
                    }
                }
            }
            return result;
        }

        #endregion
        /// <summary>
        /// Each getter seeks to an absolute offset, so their order does not affect the stream; Open
        /// seeks back to the data afterwards.
        /// </summary>
        private void ReadFormatData(out WaveSampleRate sampleRate)
        {
            GetChannelCount();
            GetSampleRate(out sampleRate);
            GetByteRate();
            GetBlockAlign();
            GetBitsPerSample();
            GetDataSize();
        }

        private void GetChannelCount()
        {
            byte[] channelCountBytes = GetBytesFromMemoryStream(CHANNEL_COUNT_OFFSET, CHANNEL_COUNT_SIZE);
            Format.ChannelCount = BitConverter.ToUInt16(channelCountBytes, 0);
        }

        private void GetByteRate()
        {
            byte[] byteRateBytes = GetBytesFromMemoryStream(BYTE_RATE_OFFSET, BYTE_RATE_SIZE);
            Format.ByteRate = BitConverter.ToUInt32(byteRateBytes, 0);
        }

        private void GetBlockAlign()
        {
            byte[] blockAlignBytes = GetBytesFromMemoryStream(BLOCK_ALIGN_OFFSET, BLOCK_ALIGN_SIZE);
            Format.BlockAlign = BitConverter.ToUInt16(blockAlignBytes, 0);
        }

        private void GetBitsPerSample()
        {
            byte[] bitPerSampleBytes = GetBytesFromMemoryStream(BITS_PER_SAMPLE_OFFSET, BITS_PER_SAMPLE_SIZE);
            Format.BitsPerSample = BitConverter.ToUInt16(bitPerSampleBytes, 0);
            _bytesPerSample = (int)Format.BitsPerSample / 8;
        }

        /// <summary>
        /// Rates other than 8000, 16000, 32000 and 48000 leave the out value at Rate8K, so 44100
        /// reports Rate8K. Format.SampleRate is set separately, by parsing the raw rate's decimal
        /// text rather than from the switch.
        /// </summary>
        private void GetSampleRate(out WaveSampleRate sampleRate)
        {
            byte[] sampleRateBytes = GetBytesFromMemoryStream(SAMPLE_RATE_OFFSET, SAMPLE_RATE_SIZE);
            sampleRate = WaveSampleRate.Rate8K;
            UInt32 rawSampleRate = BitConverter.ToUInt32(sampleRateBytes, 0);
            switch (rawSampleRate)
            {
                case 8000:
                    sampleRate = WaveSampleRate.Rate8K;
                    break;
                case 16000:
                    sampleRate = WaveSampleRate.Rate16K;
                    break;
                case 32000:
                    sampleRate = WaveSampleRate.Rate32K;
                    break;
                case 48000:
                    sampleRate = WaveSampleRate.Rate48K;
                    break;
            }

            Format.RawSampleRate = rawSampleRate;
            Format.SampleRate = (WaveSampleRate)Enum.Parse(typeof(WaveSampleRate), rawSampleRate.ToString());
            _sampleRate = sampleRate;
        }

        /// <summary>
        /// Stores the 32-bit value at offset 40 as it is, without dividing by the bytes per sample.
        /// </summary>
        private void GetDataSize()
        {
            byte[] dataSizeSizeBytes = GetBytesFromMemoryStream(WAVE_DATA_SIZE_OFFSET, WAVE_DATA_SIZE_SIZE);
            Format.DataSampleCount = BitConverter.ToUInt32(dataSizeSizeBytes, 0);
        }

        /// <summary>
        /// Reads from the current position and stops at the first mismatch. At the end, ReadByte
        /// returns -1, which never equals a template byte, so a short file fails.
        /// </summary>
        private bool CompareToHeaderTemplate(int offset, int length)
        {
            bool result = true;
            for (int i = 0; i < length; i++)
            {
                int ch = _memoryStream.ReadByte();
                if (ch != WaveHeader[offset + i])
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Moves the stream to an absolute offset; a short read throws a plain Exception.
        /// </summary>
        private byte[] GetBytesFromMemoryStream(int offset, int bytesToRead)
        {
            byte[] bytes; ;
            _memoryStream.Seek(offset, SeekOrigin.Begin);
            bytes = new byte[bytesToRead];

            if (_memoryStream.Read(bytes, 0, bytesToRead) != bytesToRead)
            {
                throw new Exception("Could not read from memory stream");
            }
            return bytes;
        }

        /// <summary>
        /// Reopening the open path rewinds to the data and returns the cached rate without
        /// rereading the file. Any other path closes the current file and loads the new one.
        /// Returns false and reports Rate8K when the file cannot be read or the header does not
        /// match.
        /// </summary>
        public bool Open(string filePath, out WaveSampleRate waveSampleRate)
        {
            bool result = true;
            if (isOpen && filePath == _filePath)
            {
                lock (syncLock)
                {
                    _memoryStream.Seek(WAVE_DATA_OFFSET, SeekOrigin.Begin);
                }
                waveSampleRate = _sampleRate;
                return true;
            }

            lock (syncLock)
            {
                Close();
            }

            _filePath = filePath;

            Format = new WaveDataFormat();
            result = true;
            lock (syncLock)
            {
                try
                {
                    using (FileStream stream = File.OpenRead(filePath))
                    {
                        // SetLength sizes the stream and GetBuffer exposes its backing array, so
                        // one Read fills it in place; the position stays at 0 for the header
                        // checks.
                        _memoryStream = new MemoryStream();
                        _memoryStream.SetLength(stream.Length);
                        stream.Read(_memoryStream.GetBuffer(), 0, (int)_memoryStream.Length);
                    }
                    // Set before the checks, so the Close in the catch disposes the stream when
                    // the header is rejected.
                    isOpen = true;
                    if (!CompareToHeaderTemplate(RIFF_OFFSET, RIFF_SIZE))
                    {
                        throw new SystemException();
                    }
                    // Skips the RIFF size at bytes 4 to 7, which varies per file.
                    _memoryStream.Seek(WAVE_OFFSET, SeekOrigin.Begin);
                    // Bytes 8 to 23 must match the template, so the fmt chunk size and the four
                    // template bytes after it are fixed, as well as the tags.
                    if (!CompareToHeaderTemplate(WAVE_OFFSET, 16))
                    {
                        throw new SystemException();
                    }

                    ReadFormatData(out waveSampleRate);
                    _memoryStream.Seek(WAVE_DATA_OFFSET, SeekOrigin.Begin);
                }
                catch (System.SystemException)
                {
                    Close();
                    result = false;
                    waveSampleRate = WaveSampleRate.Rate8K;
                }
            }
            return result;
        }
    }
}
