/*
 * Sends a 64-sample signal, made of a constant plus a cosine at bin 3 plus a sine at bin 5,
 * through FFTComputer and back.
 */
using System;
using System.Linq;
using FFTWrapper;
using Xunit;

namespace Welsaro.Tests.FFTWrapper
{
    public class FFTComputerTests
    {
        [Fact]
        public void SpectrumOfASignalRoundTripsToIt()
        {
            const int n = 64;
            var signal = Enumerable.Range(0, n).Select(i => 1 + Math.Cos(2 * Math.PI * 3 * i / n) + Math.Sin(2 * Math.PI * 5 * i / n)).ToArray();
            var computer = new FFTComputer(n);

            var spectrum = computer.FftCompute(signal);
            // The constant 1 summed over 64 samples gives 64 in bin 0, and the unit cosine gives
            // 64/2 = 32 in bin 3, so the forward transform is unscaled and the round trip needs
            // IfftCompute to divide by n.
            Assert.Equal(n, spectrum[0], 9);
            Assert.Equal(n / 2, spectrum[3], 9);

            var back = computer.IfftCompute(spectrum);
            for (var i = 0; i < n; i++)
            {
                Assert.Equal(signal[i], back[i], 9);
            }
        }
    }
}
