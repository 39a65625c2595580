/*
 * Turns a tone string into a WAV file. It runs dtmfout.exe from the assembly's folder to write raw
 * 8 kHz PCM to the channel's tones PCM path, and echoes the tool's output to the console. It then
 * reads that PCM as 16-bit samples into a tones WAV in the same directory and returns the WAV
 * path. The tone string is escaped first so that quotes and trailing backslashes survive inside
 * the quoted command-line argument.
 */
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Welsaro.Components.WaveData;

namespace Welsaro.Components.DTMFDetector.Model
{
    public static class DTMFGenerator
    {
        public static string CreateAESourceFile(string toneString, string directory, uint logicalChannelIndex)
        {
            // Redirect the output stream of the child process.
            ProcessStartInfo psi = new ProcessStartInfo(
                String.Format(@"{0}\dtmfout.exe", DirectoryHelper.GetCurrentDirectory()),
                String.Format(@"--samplerate 8000 --tones ""{0}"" --output ""{1}""",
                    EscapeArgument(toneString),
                    DirectoryHelper.GetTonesPCMFileSpec(directory, logicalChannelIndex)));
            psi.UseShellExecute = false;
            // Redirecting output requires UseShellExecute to be off, and ReadToEnd below blocks
            // until the tool closes its output stream.
            psi.RedirectStandardOutput = true;
            psi.CreateNoWindow = true;

            using (Process process = Process.Start(psi))
            {
                using (StreamReader reader = process.StandardOutput)
                {
                    String result = reader.ReadToEnd();
                    Console.WriteLine(result);
                }                
            }
            WaveFileWriter writer = new WaveFileWriter();
            writer.Create(DirectoryHelper.GetTonesWAVFileSpec(directory, logicalChannelIndex), WaveSampleRate.Rate8K, 16);
            short[] samples = null;
            using (BinaryReader reader = new BinaryReader(File.Open(DirectoryHelper.GetTonesPCMFileSpec(directory, logicalChannelIndex), FileMode.Open)))
            {
                int index = 0;
                // Length / 2 counts whole 16-bit samples; for example, a 16000-byte file gives
                // 8000 samples, one second at 8 kHz.
                samples = new short[reader.BaseStream.Length / 2];
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    samples[index++] = reader.ReadInt16();
                }
            }
            writer.WriteSamples(samples);
            writer.Close();
            Thread.Sleep(250);
            return DirectoryHelper.GetTonesWAVFileSpec(directory, logicalChannelIndex);
        }

        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Doubles any backslashes before a quote and escapes the quote, so a\"b becomes
            // a\\\"b.
            value = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they cannot escape the closing quote that the
            // argument format adds.
            return Regex.Replace(value, @"(\\+)$", @"$1$1");
        }
    }
}
