/*
 * Writes selected embedded manifest resources as files next to this assembly, and copies the files
 * of a Components subfolder of the application base directory up into that base directory.
 * ExtractFirmwareFiles maps known resource names to output file names and hands each to
 * ExtractFileFromResource. That method either keeps an existing file or deletes and rewrites it,
 * depending on replaceExisting.
 */
namespace Miroria.Components.Hardware.Source
{
    #region namespaces

    using System;
    using System.IO;
    using System.Reflection;

    using MethodTimer;

    using Miroria.Components.Hardware.Source;

    #endregion namespaces

    /// <summary>
    ///     Extract firmware into the execution directory.
    /// </summary>
    public class FirmwareExtractor
    {
        // ----------------------------------------------------
        #region public members

        public static string OutputDirectory
        {
            get
            {
                // The directory of this assembly's file; ExtractFirmwareFiles writes into the same
                // place.
                var executionDirString = Path.GetDirectoryName(typeof(FirmwareExtractor).Assembly.Location);
                return executionDirString;
            }
        }

        /// <summary>
        /// Marks the method for execution timing by the MethodTimer library.
        /// </summary>
        [Time]
        public static bool ExtractFirmwareFiles(bool replaceExisting)
        {
            var currentAssembly = typeof(FirmwareExtractor).Assembly;
            var outputDirectory = Path.GetDirectoryName(currentAssembly.Location);

            // Get a list of all files in zero's assembly
            var resourceNames = currentAssembly.GetManifestResourceNames();

            // For each file, write it into the execution directory
            var fileName = string.Empty;
            foreach (var resourceName in resourceNames)
            {
                fileName = string.Empty;
                // Two resource names map to NomadNativeAPI.dll. If both exist and replaceExisting
                // is true, whichever comes later in the enumeration is the one left on disk. If
                // replaceExisting is false, the first written file is kept.
                switch (resourceName)
                {
                    case "KrakenProductionVerification.NomadNativeAPI.dll":
                        fileName = "NomadNativeAPI.dll";
                        break;
                    case "Miroria.Components.Hardware.DeviceBinaries.NomadNativeAPI.dll":
                        // always overwrite the NomadNativeApi.dll!
                        fileName = "NomadNativeAPI.dll";
                        break;
                    case "Miroria.Components.Hardware.DeviceBinaries.Hydra.HydraFpga.rbf":
                        fileName = "HydraFpga.rbf";
                        break;
                    case "Miroria.Components.Hardware.DeviceBinaries.Hydra.HydraConfig.bin":
                        fileName = "HydraConfig.bin";
                        break;
                    case "Miroria.Components.Hardware.DeviceBinaries.Kraken.KrakenFpga.rbf":
                        fileName = "KrakenFpga.rbf";
                        break;
                    case "Miroria.Components.Hardware.DeviceBinaries.Kraken.KrakenConfig.bin":
                        fileName = "KrakenConfig.bin";
                        break;
                    case "Miroria.Components.Hardware.DeviceBinaries.LandLine.KrakenTIFpga.rbf":
                        fileName = "KrakenTIFpga.rbf";
                        break;
                    case "Miroria.Components.Hardware.DeviceBinaries.LandLine.KrakenTIConfig.bin":
                        fileName = "KrakenTIConfig.bin";
                        break;
                    case "Miroria.Components.Hardware.DeviceBinaries.Kraken.Chirp.int16":
                        fileName = "Chirp.int16";
                        break;
                    case "Miroria.Components.Hardware.DeviceBinaries.Kraken.DmuFilter.fc":
                        fileName = "DmuFilter.fc";
                        break;
                }

                // Resources with no mapping are skipped and produce no file.
                if (string.IsNullOrEmpty(fileName))
                {
                    // we don't care about some files (e.g. CSR Bluetooth patches)
                    continue;
                }

                // Extraction stops at the first resource reported as failed. Exceptions from file
                // or stream access propagate to the caller.
                if (!ExtractFileFromResource(resourceName, fileName, outputDirectory, replaceExisting))
                {
                    return false;
                }
            }

            return true;
        }

        internal static void CopyFirmwareFiles(bool replaceExistingFirmware)
        {
            try
            {
                // The Components folder name is appended to the base directory path by plain
                // string concatenation.
                var firmwareDir = AppDomain.CurrentDomain.BaseDirectory + "\\Components";
                var execDir = AppDomain.CurrentDomain.BaseDirectory;

                foreach (var firmwareFile in Directory.GetFiles(firmwareDir))
                {
                    var sourceFile = Path.Combine(firmwareDir, Path.GetFileName(firmwareFile));
                    var destFIile = Path.Combine(execDir, Path.GetFileName(firmwareFile));

                    // Attributes are reset to Normal before deletion, so a read-only destination
                    // can still be removed.
                    if (File.Exists(destFIile))
                    {
                        File.SetAttributes(destFIile, FileAttributes.Normal);
                        File.Delete(destFIile);
                    }

                    File.Copy(sourceFile, destFIile, true);
                    File.SetAttributes(sourceFile, FileAttributes.Normal);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole copy loop, and only its message is written to the
                // console.
                Console.WriteLine(ex.Message);
            }
        }

        #endregion public members

        #region private members

        private static bool ExtractFileFromResource(string resourceName, string outputFileName, string outputDirectory, bool replaceExisting)
        {
            // Resources are read from the assembly that contains NomadAPI. A name not found there
            // gives a null stream, and the BinaryReader constructor throws.
            var currentAssembly = typeof(NomadAPI).Assembly;

            // The path is joined with a backslash separator.
            var fileName = string.Format(@"{0}\{1}", outputDirectory, outputFileName);
            if (replaceExisting && File.Exists(fileName))
            {
                Console.WriteLine(File.GetAttributes(fileName)); // DEBUG
                File.SetAttributes(fileName, FileAttributes.Normal);
                Console.WriteLine(File.GetAttributes(fileName)); // DEBUG
                File.Delete(fileName);
            }
            else if (File.Exists(fileName))
            {
                return true;
            }

            using (var reader = new BinaryReader(currentAssembly.GetManifestResourceStream(resourceName)))
            {
                using (var writer = new BinaryWriter(File.Open(fileName, FileMode.Create)))
                {
                    // The buffer is sized to the full resource length, so the whole resource is
                    // held in memory and written in one call.
                    var resourceBytes = new byte[reader.BaseStream.Length];

                    reader.Read(resourceBytes, 0, resourceBytes.Length);
                    writer.Write(resourceBytes);
                }
            }

            // The written file gets Normal attributes, so a later run with replaceExisting can
            // delete it.
            File.SetAttributes(fileName, FileAttributes.Normal);
            return true;
        }

        #endregion private members
    }
}
