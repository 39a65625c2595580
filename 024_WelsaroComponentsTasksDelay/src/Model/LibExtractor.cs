/*
 * Writes embedded byte arrays out as files in the directory of the executing assembly, which
 * DelayTaskBase.Start also makes the current directory. A file that already exists is skipped.
 */
using log4net;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Miroria.Components.Shared;
using System.IO;
using System.Reflection;
using System.Runtime;
using System.Windows;

namespace Welsaro.Components.Tasks.Delay.Model
{
    public static class LibExtractor
    {
        /// <summary>
        /// Computed once when the type is initialized.
        /// </summary>
        public static string LOCAL_DIRECTORY = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public static void ExtractFiles()
        {
            ExtractFile(Files.Chirp, LOCAL_DIRECTORY + "\\Chirp.int16");
            ExtractFile(Files.Chirp, LOCAL_DIRECTORY + "\\DmuFilter.fc");
            ExtractFile(Files.dmuHelper, LOCAL_DIRECTORY + "\\dmuHelper.dll");
            ExtractFile(Files.MuseDelayFW, LOCAL_DIRECTORY + "\\MuseDelayFW.bin");
            ExtractFile(Files.MuseUniDelayFW, LOCAL_DIRECTORY + "\\MuseUniDelayFW.bin");
        }

        private static void ExtractFile(byte[] fileBytes, string outputFilePath)
        {
            // An existing file is left as it is, even if its content differs from the embedded
            // bytes.
            if (File.Exists(outputFilePath))
            {
                return;
            }

            using (var writer = new BinaryWriter(File.Open(outputFilePath, FileMode.Create)))
            {
                writer.Write(fileBytes);
            }
        }
    }
}
