/*
 * Wraps one sized real-FFT object for forward and inverse transforms, pinning managed arrays so
 * the transform writes into a new output array of the input's length.
 */
using RealFFT;

namespace FFTWrapper
{
    public class FFTComputer
    {
        /// <summary>
        /// Sized once in the constructor; array lengths are never checked against it.
        /// </summary>
        private readonly FFTReal _fft;

        public FFTComputer(int size)
        {
            _fft = new FFTReal(size);
        }
        
        public double[] FftCompute(double[] input)
        {
            var output = new double[input.Length];
            unsafe
            {
                fixed (double* a = input)
                fixed (double* b = output)
                {
                    // The output pointer comes first here.
                    _fft.do_fft(b, a);
                    return output;
                }
            }
        }
        
        public double[] IfftCompute(double[] input)
        {
             var output = new double[input.Length];
            unsafe
            {
                fixed (double* a = input)
                fixed (double* b = output)
                {
                    // Here the input pointer comes first, and rescale then adjusts the output in
                    // place.
                    _fft.do_ifft(a, b);
                    _fft.rescale(b);
                    return output;
                }
            }
        }
    }   
}
