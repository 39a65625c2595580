namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Helpers for finding reference audio files in an "Audio Files" folder beside the executing
    /// assembly.
    /// </summary>
    internal static class FileHelpers
    {
        internal static DirectoryInfo GetAssemblyDirectory()
        {
            return new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
        }

        /// <summary>
        /// Attempts to locate the specified file. The method first attempts to find the file relative
        /// to the working directory. If the file is not found it will attempt to extract the named file
        /// from the embedded resource.
        /// </summary>
        /// <param name="fileName">name of file to locate</param>
        /// <returns>path to file or the string empty if the file is not found</returns>
        internal static string GetAudioFilePath(string fileName)
        {
            // The folder sits beside the assembly. It is created when absent so that an extracted
            // resource always has somewhere to go.
            string assemblyDirectory = Path.Combine(FileHelpers.GetAssemblyDirectory().FullName, "Audio Files");

            if (!Directory.Exists(assemblyDirectory))
            {
                Directory.CreateDirectory(assemblyDirectory);
            }

            string tempPath = Path.Combine(assemblyDirectory, fileName);

            // A file already on disk wins over the embedded resource and is never overwritten
            // here.
            if (File.Exists(tempPath))
            {
                return tempPath;
            }

            // copy the file from resource the tempPath (specific audio file name)
            if (ExtractAudioResource(Path.GetFileNameWithoutExtension(fileName), tempPath) && File.Exists(tempPath))
            {
                return tempPath;
            }

            // An empty string means the file could not be found or extracted, so callers must
            // check for it.
            return string.Empty;
        }

        /// <summary>
        /// Matches case-insensitively on the sixth dot-separated segment of each manifest resource
        /// name, and the first match wins.
        /// </summary>
        private static bool ExtractAudioResource(string resourceName, string outputFileName)
        {
            string[] resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            string foundFile = string.Empty;

            foreach (string name in resources)
            {
                string[] parts = name.Split('.');

                Console.WriteLine("FR: " + parts[5] + " RN: " + resourceName);
                if (parts[5].ToLower() == resourceName.ToLower())
                {
                    foundFile = name;
                    break;
                }
            }

            // With no match, nothing is written to disk.
            if (foundFile == string.Empty)
            {
                return false;
            }

            try
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(foundFile))
                {
                    byte[] bytes = new byte[stream.Length];

                    stream.Read(bytes, 0, (int)stream.Length);
                    stream.Close();
                    stream.Dispose();

                    // FileMode.Create replaces any existing file at the output path.
                    using (BinaryWriter writer = new BinaryWriter(File.Open(outputFileName, FileMode.Create)))
                    {
                        writer.Write(bytes, 0, bytes.Length);
                        writer.Flush();
                    }
                }
            }
            catch
            {
                // Any read or write failure is reported as false rather than thrown.
                return false;
            }

            return true;
        }
    }
}
