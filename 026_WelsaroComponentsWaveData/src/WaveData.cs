/*
 * Parses a RIFF/WAVE file into its fmt fields and an array of one 16-bit value per sample block.
 * The constructor walks the chunks in order: the RIFF and WAVE tags, a fmt chunk that must come
 * first, then any chunks up to data, whose remaining bytes become samples. Errors are logged
 * rather than thrown, so a failed parse leaves Data null and the fields as far as they were read.
 * HasRiffHeader is a separate static check of a file's first four bytes.
 */
using log4net;
using System;
using System.IO;
using System.Text;

namespace Welsaro.Components.WaveData
{
    public class WaveData
    {
        protected ILog LogTo { get; private set; }
        public WaveData(string filename)
        {
            LogTo = LogManager.GetLogger(string.Format("{0} ", GetType()));
            Stream stream = null;
            BinaryReader binaryReader = null;
            try
            {
                // The file is opened for reading only and shares read access with other readers.
                stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                binaryReader = new BinaryReader(stream);
                if (this.ReadChunk(binaryReader) != "RIFF")
                {
                    throw new Exception("Invalid file format");
                }
                // The RIFF size field is skipped without being checked.
                binaryReader.ReadInt32();
                if (this.ReadChunk(binaryReader) != "WAVE")
                {
                    throw new Exception("Invalid file format");
                }
                if (this.ReadChunk(binaryReader) != "fmt ")
                {
                    throw new Exception("Invalid file format");
                }
                int fmtSize = binaryReader.ReadInt32();
                // A fmt body shorter than the six fields read next is rejected.
                if (fmtSize < 16)
                {
                    throw new Exception("Invalid file format");
                }
                this.CompressionCode = binaryReader.ReadInt16();
                this.NumberOfChannels = binaryReader.ReadInt16();
                this.SampleRate = binaryReader.ReadInt32();
                this.AvgBytesPerSecond = binaryReader.ReadInt32();
                this.BlockAlign = binaryReader.ReadInt16();
                this.SignificantBitsPerSample = binaryReader.ReadInt16();
                // Skips fmt bytes past the first 16, plus the pad byte of an odd size: fmtSize 18
                // skips 2, and fmtSize 17 skips 1 + 1 = 2.
                stream.Seek(fmtSize - 16 + (fmtSize & 1), SeekOrigin.Current);
                // Skips whole chunks, including their pad byte, until the data tag or the end of
                // the stream is reached.
                while (stream.Position < stream.Length && this.ReadChunk(binaryReader) != "data")
                {
                    int chunkSize = binaryReader.ReadInt32();
                    stream.Seek(chunkSize + (chunkSize & 1), SeekOrigin.Current);
                }
                // Reaching the end without a data tag rejects the file.
                if (stream.Position >= stream.Length)
                {
                    throw new Exception("Invalid file format");
                }
                // The declared data size gives way to the bytes actually left whenever the two
                // differ, so a header claiming 1000 bytes with 800 left yields 800.
                long dataSize = binaryReader.ReadInt32();
                long bytesLeft = stream.Length - stream.Position;
                if (bytesLeft != dataSize)
                {
                    dataSize = bytesLeft;
                }
                // One sample is kept per block, its first channel's: 32000 data bytes with BlockAlign
                // 2 give 16000 samples. 8-bit samples are unsigned and are centred and widened to 16
                // bits; wider ones keep their top two bytes. A zero BlockAlign throws and is logged.
                long sampleCount = dataSize / this.BlockAlign;
                int bytesPerSample = this.BlockAlign / this.NumberOfChannels;
                this.Data = new short[sampleCount];
                for (int i = 0; i < sampleCount; i++)
                {
                    byte[] block = binaryReader.ReadBytes(this.BlockAlign);
                    this.Data[i] = bytesPerSample == 1 ? (short)((block[0] - 128) << 8) : BitConverter.ToInt16(block, bytesPerSample - 2);
                }
            }
            catch (Exception ex)
            {
                // Failures inside the try end here and are not rethrown, so callers must check
                // Data for null.
                LogTo.Error(ex.ToString());
            }
            finally
            {
                if (binaryReader != null)
                {
                    binaryReader.Close();
                }
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        public short CompressionCode { get; set; }
        public short NumberOfChannels { get; set; }
        public int SampleRate { get; set; }
        public int AvgBytesPerSecond { get; set; }
        public short BlockAlign { get; set; }
        public short SignificantBitsPerSample { get; set; }
        public short[] Data { get; private set; }

        /// <summary>
        /// Reads the next four bytes as an ASCII tag; near the end of the stream, unread positions
        /// stay zero and cannot match a tag.
        /// </summary>
        private string ReadChunk(BinaryReader reader)
        {
            byte[] bytes = new byte[4];
            reader.Read(bytes, 0, bytes.Length);
            return Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// True only when the file exists, has at least four bytes and they equal the riff array.
        /// Read errors give false, while errors opening the file reach the caller.
        /// </summary>
        public static Boolean HasRiffHeader(string filePath)
        {
            var retVal = false;
            if (File.Exists(filePath))
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    if (fs.Length >= 4)
                    {
                        BinaryReader r = new BinaryReader(fs);
                        byte[] riff = { 0x52, 0x49, 0x46, 0x46 };
                        byte[] buff = new byte[4];
                        try
                        {
                            buff = r.ReadBytes(riff.Length);
                            if (((buff[0] == riff[0]) &&
                                 (buff[1] == riff[1]) &&
                                 (buff[2] == riff[2]) &&
                                 (buff[3] == riff[3])))
                            {
                                retVal = true;
                            }
                        }
                        catch
                        {
                            retVal = false;
                        }
                        finally
                        {
                            r.Close();
                            fs.Close();
                        }
                    }
                }
            }
            return retVal;
        }
    }

}
