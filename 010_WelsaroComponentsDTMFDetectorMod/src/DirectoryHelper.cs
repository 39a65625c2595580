/*
 * Builds per-channel file paths so the generator and scanner agree on names: directory C:\x and
 * channel 3 give C:\x\tones_3.pcm and C:\x\tones_3.wav. GetCurrentDirectory gives the executing
 * assembly's folder, where the tool executables are looked up.
 */
using System.IO;
using System.Reflection;

namespace Welsaro.Components.DTMFDetector.Model
{
    public static class DirectoryHelper
    {
        internal static string GetTonesPCMFileSpec(string directory, uint logicalChannelIndex)
        {
            return string.Format(@"{0}\{1}_{2}.pcm", directory, "tones", logicalChannelIndex);
        }
        internal static string GetTonesWAVFileSpec(string directory, uint logicalChannelIndex)
        {
            return string.Format(@"{0}\{1}_{2}.wav", directory, "tones", logicalChannelIndex);
        }
        internal static string GetCurrentDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
