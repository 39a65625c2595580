// Stands in for dtmfout.exe, the DTMF generator that Welsaro.Components.DTMFDetector.Model runs:
//   dtmfout --samplerate 8000 --tones "123" --output file.pcm
// writes each keypad character of --tones as a 100 ms tone followed by 100 ms of silence, raw
// 16-bit little-endian PCM. Other characters are skipped.
using System;
using System.IO;

namespace Dtmf
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int sampleRate = int.Parse(Keypad.Option(args, "--samplerate", "8000"));
            string tones = Keypad.Option(args, "--tones", "").ToUpper();
            string output = Keypad.Option(args, "--output", null);
            if (output == null)
            {
                Console.Error.WriteLine("usage: dtmfout --samplerate RATE --tones KEYS --output FILE.pcm");
                return 1;
            }
            int length = sampleRate / 10;
            int count = 0;
            using (BinaryWriter writer = new BinaryWriter(File.Create(output)))
            {
                foreach (char tone in tones)
                {
                    int key = Keypad.Keys.IndexOf(tone);
                    if (key < 0)
                    {
                        continue;
                    }
                    double row = 2 * Math.PI * Keypad.Rows[key / 4] / sampleRate;
                    double column = 2 * Math.PI * Keypad.Columns[key % 4] / sampleRate;
                    for (int i = 0; i < length; i++)
                    {
                        writer.Write((short)(10000 * (Math.Sin(row * i) + Math.Sin(column * i))));
                    }
                    writer.Write(new byte[length * 2]);
                    count++;
                }
            }
            Console.WriteLine("{0} tones written to {1}", count, output);
            return 0;
        }
    }
}
