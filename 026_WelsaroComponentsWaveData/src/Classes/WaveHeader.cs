using System;
using System.IO;
using System.Text;

namespace Welsaro.Components.WaveData.Classes
{
    /// <summary>
    /// Reads the format of a RIFF WAVE file, walking its chunks up to the data chunk. Any failure
    /// leaves IsValid false with the reason in Error; nothing is thrown.
    /// </summary>
    public class WaveHeader
    {
        public WaveHeader(string path)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    Stream stream = reader.BaseStream;
                    if (ReadTag(reader) != "RIFF")
                    {
                        throw new InvalidDataException("no RIFF header");
                    }
                    reader.ReadInt32();
                    if (ReadTag(reader) != "WAVE")
                    {
                        throw new InvalidDataException("not a WAVE file");
                    }
                    int byteRate = 0;
                    string tag;
                    // Chunks of odd size are padded to an even size.
                    while ((tag = ReadTag(reader)) != "data")
                    {
                        long size = reader.ReadUInt32();
                        long next = stream.Position + size + (size & 1);
                        if (tag == "fmt ")
                        {
                            Compression = (CompressionCode)reader.ReadUInt16();
                            reader.ReadInt16();
                            SampleRate = reader.ReadInt32();
                            byteRate = reader.ReadInt32();
                        }
                        stream.Seek(next, SeekOrigin.Begin);
                    }
                    if (byteRate <= 0)
                    {
                        throw new InvalidDataException("no fmt chunk before the data");
                    }
                    // A size larger than the bytes left (a file never closed) counts the bytes left.
                    long dataSize = Math.Min(reader.ReadUInt32(), stream.Length - stream.Position);
                    LengthSeconds = (double)dataSize / byteRate;
                    IsValid = true;
                }
            }
            catch (Exception ex)
            {
                Error = string.Format("Invalid wave file {0}: {1}", path, ex.Message);
            }
        }

        public bool IsValid { get; private set; }
        public int SampleRate { get; private set; }
        public double LengthSeconds { get; private set; }
        public CompressionCode Compression { get; private set; }
        public string Error { get; private set; }

        /// <summary>
        /// Throws at the end of the file, so a missing data chunk ends the walk.
        /// </summary>
        private static string ReadTag(BinaryReader reader)
        {
            byte[] bytes = reader.ReadBytes(4);
            if (bytes.Length < 4)
            {
                throw new EndOfStreamException("file ends before the data chunk");
            }
            return Encoding.ASCII.GetString(bytes);
        }
    }
}
