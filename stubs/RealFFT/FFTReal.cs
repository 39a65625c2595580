// Stands in for RealFFT.FFTReal, the FFT of real data after Laurent de Soras' FFTReal, which no
// package registry serves. Same calls and the same spectrum layout: f[0..n/2] hold the real parts
// of bins 0..n/2, f[n/2+1..n-1] the imaginary parts of bins 1..n/2-1. The length is a power of 2.
using System;

namespace RealFFT
{
    public unsafe class FFTReal
    {
        private readonly int _length;

        public FFTReal(int length)
        {
            _length = length;
        }

        /// <summary>
        /// x (time domain) in, f (spectrum) out.
        /// </summary>
        public void do_fft(double* f, double* x)
        {
            int half = _length / 2;
            var re = new double[_length];
            var im = new double[_length];
            for (int i = 0; i < _length; i++)
            {
                re[i] = x[i];
            }
            Transform(re, im, -1);
            for (int k = 0; k <= half; k++)
            {
                f[k] = re[k];
            }
            for (int k = 1; k < half; k++)
            {
                f[half + k] = im[k];
            }
        }

        /// <summary>
        /// f (spectrum) in, x (time domain) out, multiplied by the length; rescale divides it out.
        /// </summary>
        public void do_ifft(double* f, double* x)
        {
            int half = _length / 2;
            var re = new double[_length];
            var im = new double[_length];
            for (int k = 0; k <= half; k++)
            {
                re[k] = f[k];
            }
            for (int k = 1; k < half; k++)
            {
                im[k] = f[half + k];
                // Conjugate symmetry of a real signal's spectrum gives the upper bins.
                re[_length - k] = f[k];
                im[_length - k] = -f[half + k];
            }
            Transform(re, im, 1);
            for (int i = 0; i < _length; i++)
            {
                x[i] = re[i];
            }
        }

        public void rescale(double* x)
        {
            for (int i = 0; i < _length; i++)
            {
                x[i] /= _length;
            }
        }

        /// <summary>
        /// In-place radix-2 complex FFT; sign -1 forward, +1 inverse (unscaled).
        /// </summary>
        private static void Transform(double[] re, double[] im, int sign)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j |= bit;
                if (i < j)
                {
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double angle = sign * 2 * Math.PI / len;
                for (int start = 0; start < n; start += len)
                {
                    for (int k = 0; k < len / 2; k++)
                    {
                        double wr = Math.Cos(angle * k), wi = Math.Sin(angle * k);
                        int a = start + k, b = a + len / 2;
                        double br = re[b] * wr - im[b] * wi;
                        double bi = re[b] * wi + im[b] * wr;
                        re[b] = re[a] - br; im[b] = im[a] - bi;
                        re[a] += br; im[a] += bi;
                    }
                }
            }
        }
    }
}
