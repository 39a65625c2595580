using System;
using System.Linq;
using FFTWrapper;
using Welsaro.Components.Messages;

namespace Welsaro.Components.Scoring
{
    /// <summary>
    /// Filters signals with FFT convolution in blocks of half the transform size. Instances use a
    /// size chosen at construction; the static methods use two fixed sizes.
    /// </summary>
    internal class FftFirFilter
    {
        private readonly int _length;
        private readonly FFTComputer _genericFft;

        /// <summary>
        /// Rounds up to 1024, so CalculateLp35 takes coefficient arrays of 257 to 512 taps.
        /// </summary>
        private static readonly int Lp35Size = Pow2Roundup(930);
        /// <summary>
        /// Rounds up to 512, so CalculateMsin takes coefficient arrays of 129 to 256 taps.
        /// </summary>
        private static readonly int MsinSize = Pow2Roundup(370);
        /// <summary>
        /// These transforms are shared by every caller of the static methods.
        /// </summary>
        private static readonly FFTComputer Lp35Computer = new FFTComputer(Lp35Size);
        private static readonly FFTComputer MsinComputer = new FFTComputer(MsinSize);

        public FftFirFilter(int length)
        {
            // The transform must hold a block plus the filter length. For example, 100 taps gives
            // 200, rounded up to 256, so blocks are 128 samples.
            _length = Pow2Roundup(length * 2);
            _genericFft = new FFTComputer(_length);
            
        }

        /// <summary>
        /// Using FFT based convolution, perform the calculation using overlap and add. Reduces calculation 
        /// time substantially from O(N*M) to M*Log(M). 
        /// </summary>
        /// <param name="input">Input signal.</param>
        /// <param name="coefficients">Filter coefficients.</param>
        public void GenericFft(ref double[] input, double[] coefficients)
        {
            // Coefficients of another size leave input unchanged, with no error. They must round
            // to the same transform size that was chosen at construction.
            if (Pow2Roundup(coefficients.Length * 2) != _length) return;
            // c is the block step and the largest filter length that fits. Each result past offset
            // c in a chunk is then free of circular wrap-around.
            var c = _length/2;
            //Pre-pad coefficients with zeros up to 2L such that L is a power of 2.
            var currentChunk = new double[_length];

            Array.Resize(ref coefficients, _length);
            coefficients = _genericFft.FftCompute(coefficients);

            // Shifts the signal right by c and zero-fills the front, so the first chunk sees c
            // samples of silence as history.
            Array.Resize(ref input, input.Length + c);
            Array.Copy(input, 0, input, c, input.Length - c);
            Array.Copy(Enumerable.ToArray<double>(Enumerable.Repeat(0.0, c)), 0, input, 0, c);
            // Chunks overlap by c samples. The filtered output for a chunk is written over samples
            // at ix that this chunk has already read, and the next chunk only reads from ix + c
            // onward. This is why filtering in place works.
            for (var ix = 0; ix < input.Length; ix += c)
            {
                // The final chunk can be shorter than the transform. It is zero-padded back to
                // full size below.
                var currentSize = _length + ix > input.Length ? input.Length - ix : _length;
                
                if (currentChunk.Length != currentSize)
                {
                    Array.Resize(ref currentChunk, currentSize);
                }
                //Copy a chunck of signal, pad with zeros
                Array.Copy(input, ix, currentChunk, 0, currentSize);
                if (currentChunk.Length < _length)
                {
                    Array.Resize(ref currentChunk, _length);
                }
                //Apply FFT, then multiply by coefficients
                currentChunk = _genericFft.FftCompute(currentChunk);

                currentChunk.MultiplyWith(coefficients);
                //Convert back.
                currentChunk = _genericFft.IfftCompute(currentChunk);

                try
                {
                    //Append data to output vector array
                    var n = c == currentSize / 2 ? c : currentSize;
                    if ((n + ix) > input.Length)
                    {
                        n = input.Length - ix;
                    }
                    if ((n + c) > currentChunk.Length)
                    {
                        n = currentChunk.Length - c;
                    }
                    Array.Copy(currentChunk, c, input, ix, n);
                }
                catch (Exception)
                {
                    
                }
            }
            //Trim padding.
            Array.Resize(ref input, input.Length - c);
        }

        /// <summary>
        /// Round the number up to the nearest power of 2.
        /// </summary>
        /// <param name="x">Integer to round.</param>
        /// <returns>Power of 2 value.</returns>
        private static int Pow2Roundup(int x)
        {
            // Negative input gives 0. So does 0, because --x gives -1 and every shift keeps it -1.
            if (x < 0) return 0;
            // The decrement keeps exact powers of two unchanged, so 1024 stays 1024. The shifts
            // then copy the top set bit into every lower bit, so 929 becomes 1023, and adding 1
            // gives 1024.
            --x;
            x |= x >> 1;
            x |= x >> 2;
            x |= x >> 4;
            x |= x >> 8;
            x |= x >> 16;
            return x + 1;
        }

        public static void CalculateLp35(ref double[] input, double[] coefficients)
        {
            // Returns without filtering unless 2 × taps rounds to 1024.
            if (Pow2Roundup(coefficients.Length*2) != Lp35Size) return;
            var c = Lp35Size / 2;
            //Pre-pad coefficients with zeros up to 2L such that L is a power of 2.
            var currentChunk = new double[Lp35Size];

            Array.Resize(ref coefficients, Lp35Size);
            coefficients = Lp35Computer.FftCompute(coefficients);

            // Same prepend of c zeros, trim, and in-place block scheme as GenericFft, with the
            // size fixed at 1024.
            Array.Resize(ref input, input.Length + c);
            Array.Copy(input, 0, input, c, input.Length - c);
            Array.Copy(Enumerable.ToArray<double>(Enumerable.Repeat(0.0, c)), 0, input, 0, c);
            for (var ix = 0; ix < input.Length; ix += c)
            {
                var currentSize = Lp35Size + ix > input.Length ? input.Length - ix : Lp35Size;

                if (currentChunk.Length != currentSize)
                {
                    Array.Resize(ref currentChunk, currentSize);
                }
                //Copy a chunck of signal, pad with zeros
                Array.Copy(input, ix, currentChunk, 0, currentSize);
                if (currentChunk.Length < Lp35Size)
                {
                    Array.Resize(ref currentChunk, Lp35Size);
                }
                //Apply FFT, then multiply by coefficients
                currentChunk = Lp35Computer.FftCompute(currentChunk);

                currentChunk.MultiplyWith(coefficients);
                //Convert back.
                currentChunk = Lp35Computer.IfftCompute(currentChunk);

                try
                {
                    //Append data to output vector array
                    var n = c == currentSize / 2 ? c : currentSize;
                    if ((n + ix) > input.Length)
                    {
                        n = input.Length - ix;
                    }
                    if ((n + c) > currentChunk.Length)
                    {
                        n = currentChunk.Length - c;
                    }
                    Array.Copy(currentChunk, c, input, ix, n);
                }
                catch (Exception)
                {

                }
            }
            //Trim padding.
            Array.Resize(ref input, input.Length - c);
        }

        public static void CalculateMsin(ref double[] input, double[] coefficients)
        {
            // Returns without filtering unless 2 × taps rounds to 512.
            if (Pow2Roundup(coefficients.Length*2) != MsinSize) return;
            var c = MsinSize / 2;
            //Pre-pad coefficients with zeros up to 2L such that L is a power of 2.
            var currentChunk = new double[MsinSize];

            Array.Resize(ref coefficients, MsinSize);
            coefficients = MsinComputer.FftCompute(coefficients);


            // Same block scheme as GenericFft, with the size fixed at 512 and c = 256.
            Array.Resize(ref input, input.Length + c);
            Array.Copy(input, 0, input, c, input.Length - c);
            Array.Copy(Enumerable.ToArray<double>(Enumerable.Repeat(0.0, c)), 0, input, 0, c);
            for (var ix = 0; ix < input.Length; ix += c)
            {
                var currentSize = MsinSize + ix > input.Length ? input.Length - ix : MsinSize;

                if (currentChunk.Length != currentSize)
                {
                    Array.Resize(ref currentChunk, currentSize);
                }
                //Copy a chunck of signal, pad with zeros
                Array.Copy(input, ix, currentChunk, 0, currentSize);
                if (currentChunk.Length < MsinSize)
                {
                    Array.Resize(ref currentChunk, MsinSize);
                }
                //Apply FFT, then multiply by coefficients
                currentChunk = MsinComputer.FftCompute(currentChunk);

                currentChunk.MultiplyWith(coefficients);
                //Convert back.
                currentChunk = MsinComputer.IfftCompute(currentChunk);

                try
                {
                    //Append data to output vector array
                    var n = c == currentSize / 2 ? c : currentSize;
                    if ((n + ix) > input.Length)
                    {
                        n = input.Length - ix;
                    }
                    if ((n + c) > currentChunk.Length)
                    {
                        n = currentChunk.Length - c;
                    }
                    Array.Copy(currentChunk, c, input, ix, n);
                }
                catch (Exception)
                {

                }
            }
            //Trim padding.
            Array.Resize(ref input, input.Length - c);
        }
    }
}
