using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using Welsaro.Components.WaveData;
using System.Threading;

namespace Welsaro.Components.DTMFDetector.Model
{
    public class DTMFScanner
    {
        #region Constructor

        public DTMFScanner()
        {
        }

        #endregion

        #region Public Member Functions

        #region Static Methods

        /// <summary>
        /// Scans a file and extracts information about DTMF tones detected
        /// </summary>
        /// <param name="inputFile">wav file to scan</param>
        /// <param name="logicalChannelIndex">logical channel used to name the temporary pcm file</param>
        /// <returns>the detected tone sequences</returns>
        public static List<DTMFResult> ScanFile(string inputFile, uint logicalChannelIndex)
        {
            List<DTMFResult> result = new List<DTMFResult>();
            WaveSampleRate sampleRate;
            string pcmFileSpec = WritePCMFile(inputFile, logicalChannelIndex, out sampleRate);
            // Redirect the output stream of the child process.
            ProcessStartInfo psi = new ProcessStartInfo(
                String.Format(@"{0}\dtmfscan.exe", DirectoryHelper.GetCurrentDirectory()),
                String.Format(@"--samplerate {0} --input ""{1}""",
                    (int)sampleRate, pcmFileSpec));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.CreateNoWindow = true;
            
            using (Process process = Process.Start(psi))
            {
                using (StreamReader reader = process.StandardOutput)
                {
                    String outputLines = reader.ReadToEnd();
                    Console.WriteLine(outputLines);
                    foreach (String outputLine in outputLines.Split(new String[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Only comma-separated lines are results; other tool output is echoed but
                        // ignored.
                        if (outputLine.Contains(','))
                        {
                            //process a result line
                            result.Add(new DTMFResult(outputLine));
                        }
                    }
                }
                // Output has already been read in full; this waits at most 3 seconds for exit and
                // does not kill the tool on timeout.
                process.WaitForExit(3000);
            }
            //delete pcm file
            try
            {
                if (File.Exists(pcmFileSpec))
                {
                    File.Delete(pcmFileSpec);
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        #endregion

        #endregion

        #region Private Member Functions

        /// <summary>
        /// Rewrites the WAV samples as raw little-endian 16-bit PCM in the WAV's directory for the
        /// scanner, and gives the WAV's sample rate, which the scanner is told.
        /// </summary>
        private static string WritePCMFile(string inputFile, uint logicalChannelIndex, out WaveSampleRate sampleRate)
        {
            WaveFileReader reader = new WaveFileReader();
            string pcmFileSpec = DirectoryHelper.GetTonesPCMFileSpec(Path.GetDirectoryName(inputFile), logicalChannelIndex);
            reader.Open(inputFile, out sampleRate);
            using (BinaryWriter stream = new BinaryWriter(File.Open(pcmFileSpec, FileMode.Create)))
            {
                // Samples are copied one at a time, so each loop writes exactly two bytes.
                short[] buffer = new short[1];
                while (reader.ReadSamples(buffer))
                {
                    byte[] bytes = new byte[buffer.Length * 2];
                    Buffer.BlockCopy(buffer, 0, bytes, 0, bytes.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
                stream.Flush();
            }
            reader.Close();
            // Pause after releasing both files before the scanner opens the PCM file.
            Thread.Sleep(250);
            return pcmFileSpec;
        }

        #endregion
    }
}
