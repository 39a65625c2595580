/*
 * Tests NMEAParser on single sentences built by Sentence. It covers field decoding from RMC, the
 * rejection of a bad checksum with no side effects, and the exception a too-short RMC raises.
 */
using System;
using Welsaro.Components.GPS;
using Xunit;

namespace Welsaro.Tests.GPS
{
    public class NMEAParserTests
    {
        /// <summary>
        /// "$" + body + "*" + the XOR of the body's characters as two hex digits + CRLF.
        /// </summary>
        internal static string Sentence(string body)
        {
            int checksum = 0;
            foreach (char c in body)
                checksum ^= c;
            return "$" + body + "*" + checksum.ToString("X2") + "\r\n";
        }

        [Fact]
        public void RmcGivesSignedDegreesTimeSpeedAndBearing()
        {
            var parser = new NMEAParser();

            // TrimEnd removes the CRLF, so Parse gets the bare sentence.
            Assert.True(parser.Parse(Sentence("GPRMC,123519.50,A,4807.038,S,01131.000,W,022.4,084.4,230394,003.1,W").TrimEnd()));

            // Values in ddmm.mmm form with S and W give negative degrees, as in 48 + 7.038/60 =
            // 48.1173 and 11 + 31/60 = 11.516667. The time 123519.50 becomes 12:35:19.500, and the
            // speed is the 22.4 field times 1.150779.
            Assert.Equal(-48.1173, parser.Latitude, 4);
            Assert.Equal(-11.516667, parser.Longitude, 5);
            Assert.Equal(new TimeSpan(0, 12, 35, 19, 500), parser.SatelliteTime.TimeOfDay);
            Assert.Equal(22.4 * 1.150779, parser.Speed, 6);
            Assert.Equal(84.4, parser.Bearing, 6);
        }

        [Fact]
        public void SentenceWithWrongChecksumIsRejectedAndChangesNothing()
        {
            var parser = new NMEAParser();
            string good = Sentence("GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1").TrimEnd();
            // Replaces the two checksum digits with 00, and the SatFix assert then shows that a
            // rejected sentence leaves the parser's state untouched.
            string bad = good.Substring(0, good.Length - 2) + "00";

            Assert.False(parser.Parse(bad));
            Assert.Equal(0, parser.SatFix);

            Assert.True(parser.Parse(good));
            Assert.Equal(3, parser.SatFix);
        }

        [Fact]
        public void RmcWithTooFewFieldsThrowsSoTheProviderSkipsTheLine()
        {
            var parser = new NMEAParser();

            // Only four fields follow the sentence name, so the parser reads past the end of its
            // field array.
            Assert.Throws<IndexOutOfRangeException>(() => parser.Parse(Sentence("GPRMC,123519,A,4807.038,N").TrimEnd()));
        }
    }
}
