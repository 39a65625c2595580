using System.IO;

namespace Welsaro.Components.WaveData.Resources
{
    /// <summary>
    /// The DTMF tone tables, embedded from dtmf8.bin, dtmf16.bin and dtmf32.bin: 16 tones of 96 ms
    /// each in the order "0123456789*#ABCD", 16-bit little-endian at 8, 16 and 32 kHz. Each tone is
    /// the sum of its row (697, 770, 852, 941 Hz) and column (1209, 1336, 1477, 1633 Hz) sine, both
    /// at amplitude 10000 and starting at phase 0.
    /// </summary>
    internal static class DTMFFiles
    {
        internal static byte[] dtmf8
        {
            get { return GetBytes("dtmf8.bin"); }
        }

        internal static byte[] dtmf16
        {
            get { return GetBytes("dtmf16.bin"); }
        }

        internal static byte[] dtmf32
        {
            get { return GetBytes("dtmf32.bin"); }
        }

        private static byte[] GetBytes(string name)
        {
            using (Stream stream = typeof(DTMFFiles).Assembly.GetManifestResourceStream(typeof(DTMFFiles).Namespace + "." + name))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
