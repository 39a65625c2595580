using System.IO;
using System.Reflection;
using Welsaro.Components.Messages;

namespace Welsaro.Components.Scoring
{
    /// <summary>
    ///  Helpers for finding and writing out resources. Needed for C code DLLs 
    ///  which are loaded with DllImport.
    /// </summary>
    internal static class FileHelpers
    {
        /// <summary>
        ///  Since some dlls we need are unmanaged they dont have the "resource" capabilities
        ///  of managed dlls. They need to be added as content and then copied to output dir.
        ///  That means we need to be able to check if the output files are there, and if not,
        ///  pull them from the resources and write out the files.
        /// </summary>

        internal static void CheckFiles(ScoreModel model)
        {
            // Only this model loads the native libraries, so every other model skips the
            // extraction.
            if (model != ScoreModel.Opinet23) return;
            ExtractResource("Welsaro.Components.Scoring.lib.MOS.dll", "MOS.dll", false);
            ExtractResource("Welsaro.Components.Scoring.lib.tooldll.dll", "tooldll.dll", false);
        }

        private static void ExtractResource(string resourceName, string outputFileName, bool checkCreationTime)
        {
            var asm = Assembly.GetExecutingAssembly();
            // The file is written beside the assembly itself, not in the working directory, so
            // DllImport can find it there.
            var extractPath = Path.Combine(Path.GetDirectoryName(asm.Location), outputFileName);
            // An existing file is never replaced, even if it differs from the embedded copy.
            if (File.Exists(extractPath)) return; // check if exist. Could include a force param if needed.
            
            using (var reader = new BinaryReader(asm.GetManifestResourceStream(resourceName)))
            {
                // FileMode.Create truncates any file that appears between the existence check and
                // this open.
                using (var writer = new BinaryWriter(File.Open(extractPath, FileMode.Create)))
                {
                    var buffer = new byte[reader.BaseStream.Length];
                    reader.Read(buffer, 0, buffer.Length);
                    writer.Write(buffer);
                }
            }
        }
    }
}
