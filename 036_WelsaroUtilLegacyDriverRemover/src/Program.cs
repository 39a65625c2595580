/*
 * Writes two embedded resources, an executable and an INF file, beside the running assembly, then
 * launches the executable from that directory to uninstall by that INF. Any failure is silently
 * swallowed.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Diagnostics;

namespace Welsaro.Util.LegacyDriverRemover
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                var installPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // This must run before Process.Start, because the launched program and its INF
                // exist only after being written here.
                DecompressFiles(installPath);
                var startInfo = new ProcessStartInfo(installPath + "\\dpinst.exe",
                                                     "/u Muse.inf /S /d");
                // The INF is passed by bare name, so it resolves against this working directory.
                startInfo.WorkingDirectory = installPath;
                // The handle is released without waiting for the process to exit.
                using (var installProcess = Process.Start(startInfo))
                {
                }            
            }
            catch {}
        }

        /// <summary>
        /// FileMode.Create overwrites copies left by an earlier run.
        /// </summary>
        private static void DecompressFiles(string outputDirectory)
        {
            WriteFile(Files.dpinst, outputDirectory + "\\dpinst.exe");
            WriteFile(Files.Muse, outputDirectory + "\\Muse.inf");
        }

        private static void WriteFile(byte[] fileBytes, string outputFileSpec)
        {
            using (var binaryWriter =
                                new BinaryWriter((Stream)File.Open(outputFileSpec, FileMode.Create)))
            {
                binaryWriter.Write(fileBytes);
            }
        }

        private static void WriteFile(string fileText, string outputFileSpec)
        {
            using (var binaryWriter =
                                new BinaryWriter((Stream)File.Open(outputFileSpec, FileMode.Create)))
            {
                // GetBytes emits no byte-order mark, so the file holds only the encoded text.
                binaryWriter.Write(Encoding.UTF8.GetBytes(fileText));
            }
        }
    }
}
