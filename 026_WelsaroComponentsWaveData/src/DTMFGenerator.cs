/*
 * Produces a DTMF tone sequence as 16-bit samples, one tone per accepted character, each followed
 * by an equally long run of zeros. StartNewString cleans the string, picks a per-rate table of
 * sixteen tones and sets up the state. Each ReadSamples call then fills the caller's buffer,
 * switching between copying from the table and writing silence. Tables are loaded once per rate
 * into static fields that all instances share; when a table's file is missing from the working
 * directory, it is first written out from embedded resources.
 */
using Welsaro.Components.WaveData.Resources;
using System;
using System.IO;

namespace Welsaro.Components.WaveData
{
    public class DTMFGenerator : ISampleReader
    {
        /// <summary>
        /// Per-rate tone tables holding sixteen tones back to back, each digitLength samples long;
        /// null until first requested.
        /// </summary>
        private static short[] Rate32DTMF;
        private static short[] Rate16DTMF;
        private static short[] Rate8DTMF;
        private static object lockObj = new object();

        private int digitIndex;
        /// <summary>
        /// Samples per tone and per silence gap, a sixteenth of the table: 12288 / 16 = 768 at
        /// Rate8K.
        /// </summary>
        private int digitLength;
        private string dtmfString;
        private bool isRunning;
        private short[] sampleBuffer;
        /// <summary>
        /// -1 while no gap is in progress; otherwise the number of gap samples already written.
        /// </summary>
        private int silenceCount;
        /// <summary>
        /// Tone samples already copied for the current digit; reaching digitLength makes the next
        /// read start a new digit.
        /// </summary>
        private int srcCount;
        private int srcIndex;

        public bool IsRunning
        {
            get
            {
                return this.isRunning;
            }
        }

        /// <summary>
        /// Every call that returns true fills the whole buffer: it finishes any pending gap, starts
        /// or continues a tone, then pads with zeros that count toward the next gap. With 768
        /// samples per tone and a 160-sample buffer, a tone takes four full calls plus 128 samples
        /// of the fifth, whose last 32 zeros set silenceCount to 32.
        /// </summary>
        public bool ReadSamples(short[] buffer)
        {
            if (!this.isRunning)
            {
                return false;
            }
            int index = 0;
            int count;
            // Gap phase: writes up to the rest of the gap. If the gap ends here, the next digit
            // follows in the same buffer, or with no digits left the rest is zeroed.
            if (this.silenceCount >= 0)
            {
                count = this.digitLength - this.silenceCount;
                if (count > buffer.Length)
                {
                    count = buffer.Length;
                }
                Array.Clear(buffer, 0, count);
                this.silenceCount += count;
                if (this.silenceCount >= this.digitLength)
                {
                    this.silenceCount = -1;
                    // When the last gap ends, isRunning turns false but this call still returns
                    // true; the following call returns false.
                    this.isRunning = this.digitIndex < this.dtmfString.Length;
                    if (!this.isRunning && count < buffer.Length)
                    {
                        Array.Clear(buffer, count, buffer.Length - count);
                        return true;
                    }
                }
                if (count >= buffer.Length)
                {
                    return true;
                }
                index = count;
            }
            // The previous tone is complete, so the next character picks its tone: digits 0 to 9
            // give tones 0 to 9, '*' gives 10, A to D give 12 to 15, and anything else, which
            // after cleaning can only be '#', gives 11. For 'B' at 768 samples, srcIndex = 13 *
            // 768 = 9984.
            if (this.srcCount >= this.digitLength)
            {
                int digit = this.dtmfString[this.digitIndex++];
                if (digit >= '0' && digit <= '9')
                {
                    this.srcIndex = digit - '0';
                }
                else if (digit >= 'A' && digit <= 'D')
                {
                    this.srcIndex = (digit - 'A' + 12);
                }
                else if (digit == '*')
                {
                    this.srcIndex = 10;
                }
                else
                {
                    this.srcIndex = 11;
                }
                this.srcIndex *= this.digitLength;
                this.srcCount = 0;
            }
            count = this.digitLength - this.srcCount;
            int room = buffer.Length - index;
            if (count > room)
            {
                count = room;
            }
            Array.Copy(this.sampleBuffer, this.srcIndex, buffer, index, count);
            this.srcIndex += count;
            this.srcCount += count;
            // The tone ended before the buffer filled, so the remaining samples are zeroed and
            // counted as the start of the gap.
            if (count < room)
            {
                this.silenceCount = (room - count);
                Array.Clear(buffer, index + count, this.silenceCount);
            }
            else if (this.srcCount >= this.digitLength)
            {
                this.silenceCount = 0;
            }
            return true;
        }

        public void Close()
        {
            this.isRunning = false;
        }

        public bool ReadSamples(int[] samples)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns false only when the rate's table is unavailable, for example Rate48K. Characters
        /// other than 0-9, *, # and A-D are removed after uppercasing, so "1a-9" becomes "1A9". An
        /// empty result returns true but leaves the generator stopped.
        /// </summary>
        public bool StartNewString(string dtmf, WaveSampleRate waveSampleRate)
        {
            this.isRunning = false;
            this.sampleBuffer = DTMFGenerator.GetDTMFSampleBuffer(waveSampleRate);
            if (this.sampleBuffer == null)
            {
                return false;
            }
            this.dtmfString = dtmf.ToUpper();
            int position = 0;
            while (position < this.dtmfString.Length)
            {
                if ("0123456789*#ABCD".IndexOf(this.dtmfString[position]) < 0)
                {
                    this.dtmfString = this.dtmfString.Remove(position, 1);
                }
                else
                {
                    position++;
                }
            }
            if (this.dtmfString.Length < 1)
            {
                return true;
            }
            this.digitLength = this.sampleBuffer.Length / 16;
            this.digitIndex = 0;
            // With srcCount at digitLength and silenceCount at -1, the first ReadSamples goes
            // straight to selecting the first digit's tone.
            this.srcCount = this.digitLength;
            this.silenceCount = -1;
            this.isRunning = true;
            return true;
        }

        /// <summary>
        /// Returns the cached table or loads it on first use; only Rate16K, Rate8K and Rate32K have
        /// tables. The size argument counts samples, so the file must hold twice that many bytes.
        /// File names are relative to the current directory.
        /// </summary>
        private static short[] GetDTMFSampleBuffer(WaveSampleRate waveSampleRate)
        {
            switch (waveSampleRate)
            {
                case WaveSampleRate.Rate16K:
                    if (DTMFGenerator.Rate16DTMF == null)
                    {
                        if (!File.Exists("dtmf16.bin"))
                        {
                            DTMFGenerator.ExtractDTMFBin(WaveSampleRate.Rate16K);
                        }
                        if (!DTMFGenerator.ReadDTMFSampleBuffer(ref DTMFGenerator.Rate16DTMF, "dtmf16.bin", 24576))
                        {
                            return null;
                        }
                    }
                    return DTMFGenerator.Rate16DTMF;
                case WaveSampleRate.Rate8K:
                    if (DTMFGenerator.Rate8DTMF == null)
                    {
                        if (!File.Exists("dtmf8.bin"))
                        {
                            DTMFGenerator.ExtractDTMFBin(WaveSampleRate.Rate8K);
                        }
                        if (!DTMFGenerator.ReadDTMFSampleBuffer(ref DTMFGenerator.Rate8DTMF, "dtmf8.bin", 12288))
                        {
                            return null;
                        }
                    }
                    return DTMFGenerator.Rate8DTMF;
                default:
                    if (waveSampleRate == WaveSampleRate.Rate32K)
                    {
                        if (DTMFGenerator.Rate32DTMF == null)
                        {
                            if (!File.Exists("dtmf32.bin"))
                            {
                                DTMFGenerator.ExtractDTMFBin(WaveSampleRate.Rate32K);
                            }
                            if (!DTMFGenerator.ReadDTMFSampleBuffer(ref DTMFGenerator.Rate32DTMF, "dtmf32.bin", 49152))
                            {
                                return null;
                            }
                        }
                        return DTMFGenerator.Rate32DTMF;
                    }
                    return null;
            }
        }

        /// <summary>
        /// Fills the referenced field only if it is still null, under lockObj, so concurrent first
        /// uses load it once. A short read or any exception returns false and leaves it null.
        /// BlockCopy uses the machine's byte order.
        /// </summary>
        private static bool ReadDTMFSampleBuffer(ref short[] sampleBuffer, string fileName, int size)
        {
            object obj = DTMFGenerator.lockObj;
            bool result;
            lock (obj)
            {
                if (sampleBuffer == null)
                {
                    byte[] array = new byte[size * 2];
                    try
                    {
                        using (FileStream fileStream = File.OpenRead(fileName))
                        {
                            if (fileStream.Read(array, 0, array.Length) != array.Length)
                            {
                                result = false;
                                return result;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        result = false;
                        return result;
                    }
                    sampleBuffer = new short[size];
                    Buffer.BlockCopy(array, 0, sampleBuffer, 0, array.Length);
                }
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Overwrites the rate's file with the embedded bytes. Rate8K breaks out of the switch to
        /// the write after it; rates other than the three write nothing.
        /// </summary>
        private static void ExtractDTMFBin(WaveSampleRate sampleRate)
        {
            switch (sampleRate)
            {
                case WaveSampleRate.Rate16K:
                    {
                        using (FileStream fileStream = new FileStream("dtmf16.bin", FileMode.Create))
                        {
                            fileStream.Write(DTMFFiles.dtmf16, 0, DTMFFiles.dtmf16.Length);
                        }
                        return;
                    }
                case WaveSampleRate.Rate8K:
                    break;
                default:
                    if (sampleRate == WaveSampleRate.Rate32K)
                    {
                        using (FileStream fileStream2 = new FileStream("dtmf32.bin", FileMode.Create))
                        {
                            fileStream2.Write(DTMFFiles.dtmf32, 0, DTMFFiles.dtmf32.Length);
                        }
                    }
                    return;
            }
            using (FileStream fileStream3 = new FileStream("dtmf8.bin", FileMode.Create))
            {
                fileStream3.Write(DTMFFiles.dtmf8, 0, DTMFFiles.dtmf8.Length);
            }
        }
    }
}
