// Stands in for dtmfscan.exe, the DTMF detector that Welsaro.Components.DTMFDetector.Model runs:
//   dtmfscan --samplerate 8000 --input file.pcm
// reads raw 16-bit little-endian PCM and prints one line per sequence of tones (tones less than
// 500 ms apart form one sequence): elapsed ms of the scan,keys,start ms,end ms. Tones are found
// with the Goertzel algorithm in 25 ms blocks; a key counts once it holds for two blocks in a row.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Dtmf
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Stopwatch watch = Stopwatch.StartNew();
            int sampleRate = int.Parse(Keypad.Option(args, "--samplerate", "8000"));
            string input = Keypad.Option(args, "--input", null);
            if (input == null)
            {
                Console.Error.WriteLine("usage: dtmfscan --samplerate RATE --input FILE.pcm");
                return 1;
            }
            byte[] bytes = File.ReadAllBytes(input);
            int blockLength = sampleRate / 40;
            List<string> sequences = new List<string>();
            string keys = "";
            long start = 0;
            long end = 0;
            int lastKey = -1;
            int held = 0;
            for (int first = 0; first + blockLength <= bytes.Length / 2; first += blockLength)
            {
                int key = Detect(bytes, first, blockLength, sampleRate);
                held = key < 0 ? 0 : key == lastKey ? held + 1 : 1;
                lastKey = key;
                if (held == 2)
                {
                    long keyStart = (first - blockLength) * 1000L / sampleRate;
                    if (keys.Length > 0 && keyStart - end >= 500)
                    {
                        sequences.Add(string.Format("{0},{1},{2}", keys, start, end));
                        keys = "";
                    }
                    if (keys.Length == 0)
                    {
                        start = keyStart;
                    }
                    keys += Keypad.Keys[key];
                }
                if (held >= 2)
                {
                    end = (first + blockLength) * 1000L / sampleRate;
                }
            }
            if (keys.Length > 0)
            {
                sequences.Add(string.Format("{0},{1},{2}", keys, start, end));
            }
            foreach (string sequence in sequences)
            {
                Console.WriteLine("{0},{1}", watch.ElapsedMilliseconds, sequence);
            }
            return 0;
        }

        /// <summary>
        /// Returns the key index of the block, or -1 when it is too quiet or its energy is not
        /// mostly in one row and one column frequency.
        /// </summary>
        private static int Detect(byte[] bytes, int first, int length, int sampleRate)
        {
            double energy = 0;
            for (int i = first; i < first + length; i++)
            {
                double sample = BitConverter.ToInt16(bytes, i * 2);
                energy += sample * sample;
            }
            if (energy < length * 100.0 * 100.0)
            {
                return -1;
            }
            double rowShare;
            double columnShare;
            int row = Strongest(Keypad.Rows, bytes, first, length, sampleRate, energy, out rowShare);
            int column = Strongest(Keypad.Columns, bytes, first, length, sampleRate, energy, out columnShare);
            if (rowShare < 0.1 || columnShare < 0.1 || rowShare + columnShare < 0.8)
            {
                return -1;
            }
            return row * 4 + column;
        }

        /// <summary>
        /// Goertzel power at each frequency as a share of the block's energy (1 for a pure sine);
        /// returns the index of the largest.
        /// </summary>
        private static int Strongest(double[] frequencies, byte[] bytes, int first, int length, int sampleRate, double energy, out double share)
        {
            int best = 0;
            share = 0;
            for (int f = 0; f < frequencies.Length; f++)
            {
                double coefficient = 2 * Math.Cos(2 * Math.PI * frequencies[f] / sampleRate);
                double s1 = 0;
                double s2 = 0;
                for (int i = first; i < first + length; i++)
                {
                    double s = BitConverter.ToInt16(bytes, i * 2) + coefficient * s1 - s2;
                    s2 = s1;
                    s1 = s;
                }
                double power = (s1 * s1 + s2 * s2 - coefficient * s1 * s2) * 2 / (length * energy);
                if (power > share)
                {
                    share = power;
                    best = f;
                }
            }
            return best;
        }
    }
}
