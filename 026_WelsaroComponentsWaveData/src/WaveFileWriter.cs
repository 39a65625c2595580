/*
 * Writes a wave file with a 44-byte header. Create writes the header with zero sizes, the
 * WriteSamples overloads append raw sample bytes and count samples, and Close patches the two size
 * fields and closes the file. All calls are serialised by syncLock, and writes before Create or
 * after Close return false.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Welsaro.Components.WaveData
{
    public class WaveFileWriter
    {
        /// <summary>
        /// With the 12 bytes Create writes between them (rate, byte rate, block align and bits),
        /// these templates form the 44-byte header: 24 bytes here and 8 in WaveHeaderBottom.
        /// </summary>
        private byte[] WaveHeaderTop = {
            /*                   */ 0x52, 0x49, 0x46, 0x46, //RIFF
                                        0x00, 0x00, 0x00, 0x00, //(filesize -8)
                                        0x57, 0x41, 0x56, 0x45, //WAVE
            /*                   */ 0x66, 0x6D, 0x74, 0x20, //fmt with space after it
                      0x10, 0x00, 0x00, 0x00,
                      0x01, 0x00,   /*Ch count*/  0x01, 0x00
        };
        private byte[] WaveHeaderBottom = {
                   0x64, 0x61, 0x74, 0x61,
                      0x00, 0x00, 0x00, 0x00 //filesize - 44 (Could be variable)
                      /*DATA STARTS*/
        };
        private bool isOpen;
        private uint sampleCount;
        private ushort bytesPerSample;
        private object syncLock = new object();
        private BinaryWriter writer;

        [DllImport("MuseAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void Convert32To24([In] int[] src, [Out] byte[] dst, int size);

        /// <summary>
        /// Rates not listed fall to the default 32000. Block align is bytesPerSample alone, one
        /// sample per frame: 16 sample bits at Rate16K give byte rate 32000 and block align 2. On
        /// failure the writer is closed and false returned; sampleCount is reset either way.
        /// </summary>
        public bool Create(string filePath, WaveSampleRate sampleRate, short sampleBits)
        {
            bool result = true;
            lock (syncLock)
            {
                try
                {
                    writer = new BinaryWriter(File.Create(filePath));
                    isOpen = true;
                    uint rate;
                    switch (sampleRate)
                    {
                        default:
                        case WaveSampleRate.Rate32K:
                            rate = 32000;
                            break;
                        case WaveSampleRate.Rate16K:
                            rate = 16000;
                            break;
                        case WaveSampleRate.Rate8K:
                            rate = 8000;
                            break;
                        case WaveSampleRate.Rate48K:
                            rate = 48000;
                            break;
                    }
                    bytesPerSample = (ushort)(sampleBits / 8);
                    writer.Write(WaveHeaderTop);
                    writer.Write(rate);
                    writer.Write(rate * bytesPerSample);
                    writer.Write(bytesPerSample);
                    writer.Write(sampleBits);
                    writer.Write(WaveHeaderBottom);
                }
                catch (SystemException)
                {
                    if (isOpen)
                    {
                        writer.Close();
                        isOpen = false;
                    }
                    result = false;
                }
                sampleCount = 0;
            }

            return result;
        }

        public bool WriteSamples(int[] samples)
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
                    // At 24 bits each int is packed by the native converter; at 32 bits it is
                    // copied as is. sampleCount counts samples, not bytes.
                    Int32 size = samples.Length;
                    byte[] bytes = new byte[size * bytesPerSample];
                    if (bytesPerSample == 3)
                    {
                        Convert32To24(samples, bytes, size);
                    }
                    else if (bytesPerSample == 4)
                    {
                        Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
                    }
                    else
                    {
                        return false;
                    }
                    writer.Write(bytes);
                    sampleCount += (uint)size;
                }
            }
            return result;
        }

        /// <summary>
        /// Seeks back to patch the sizes: 1000 samples at 2 bytes give 2000 at offset 40 and 2036
        /// at offset 4.
        /// </summary>
        public void Close()
        {
            lock (syncLock)
            {
                if (isOpen)
                {
                    uint count = sampleCount * bytesPerSample;
                    writer.Seek(4, SeekOrigin.Begin);
                    writer.Write(count + 36);
                    writer.Seek(40, SeekOrigin.Begin);
                    writer.Write(count);
                    writer.Close();
                    isOpen = false;
                }
            }
        }

        /// <summary>
        /// Writes two bytes per value in machine order; Close sizes the data as sampleCount times
        /// bytesPerSample, which matches the written bytes only for files created with 16 sample
        /// bits.
        /// </summary>
        public bool WriteSamples(short[] samples)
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
                    byte[] bytes = new byte[samples.Length * 2];
                    Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
                    writer.Write(bytes);
                    sampleCount += (uint)samples.Length;
                }
            }
            return result;
        }
    }
}
