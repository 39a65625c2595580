/*
 * Parses NMEA 0183 text sentences into latitude, longitude, fix type, speed, bearing and time, all
 * held in the instance. Parse verifies the XOR checksum and then dispatches on the first
 * comma-separated word: GPRMC fills position, time, speed and bearing, GPGSA fills the fix type,
 * and the other types change no state. Values persist across sentences until Reset, so a caller
 * reads the properties after feeding each line.
 */
using System;
using System.Globalization;

namespace Welsaro.Components.GPS
{
    public class NMEAParser
    {
        /// <summary>
        /// A fixed culture makes numbers parse with a dot decimal separator whatever the machine's
        /// culture is.
        /// </summary>
        public static CultureInfo NmeaCultureInfo = new CultureInfo("en-US");
        public static double MPHPerKnot = Double.Parse("1.150779", NmeaCultureInfo);

        private double latitude;

        private double longitude;
        private int satFix;
        private double bearing;
        private double speed;

        public double Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        public double Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        public int SatFix
        {
            get { return satFix; }
            set { satFix = value; }
        }

        public double Bearing
        {
            get { return bearing; }
            set { bearing = value; }
        }

        public DateTime SatelliteTime { get; set; }

        public double Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public void Reset()
        {
            latitude = 0;
            longitude = 0;
            satFix = 0;
            bearing = 0;
            SatelliteTime = new DateTime();
            speed = 0;
        }

        /// <summary>
        /// Returns false only on a bad checksum or a handler returning false; a sentence of unknown
        /// type still returns true.
        /// </summary>
        public bool Parse(string sentence)
        {
            if (!IsValid(sentence))
            {
                return false;
            }

            string type;
            type = GetWords(sentence)[0];

            if (type.Equals("$GPRMC"))
            {
                if (!ParseGPRMC(sentence))
                {
                    return false;
                }
            }
            else if (type.Equals("$GPGGA"))
            {
                if (!ParseGPGGA(sentence))
                {
                    return false;
                }
            }
            else if (type.Equals("$GPGSV"))
            {
                if (!ParseGPGSV(sentence))
                {
                    return false;
                }
            }
            else if (type.Equals("$GPGSA"))
            {
                if (!ParseGPGSA(sentence))
                {
                    return false;
                }
            }
            else if (type.Equals("$GPRMB"))
            {
                if (!ParseGPRMB(sentence))
                {
                    return false;
                }
            }
            else if (type.Equals("$GPZDA"))
            {
                if (!ParseGPZDA(sentence))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Split keeps the '*hh' checksum on the last word; only GPGSV strips it.
        /// </summary>
        public string[] GetWords(string sentence)
        {
            return sentence.Split(',');
        }

        /// <summary>
        /// Reads words 1 to 8, so a GPRMC with fewer than nine fields throws
        /// IndexOutOfRangeException.
        /// </summary>
        public bool ParseGPRMC(string sentence)
        {
            string[] words = GetWords(sentence);

            // Latitude is ddmm.mmmm and longitude dddmm.mmmm, e.g. 4807.038,N gives 48 + 7.038/60
            // = 48.1173 and 01131.000,E gives 11 + 31/60 = 11.5167; S and W negate the value.
            if (words[3] != "" && words[4] != "" && words[5] != "" && words[6] != "")
            {
                // Get latitude
                string min = words[3].Substring(2, words[3].Length - 2);
                latitude = Convert.ToDouble(words[3].Substring(0, 2), NmeaCultureInfo) + Convert.ToDouble(min, NmeaCultureInfo)/60.0;
                if (words[4].Equals("S"))
                {
                    latitude = -latitude;
                }
                // Get longitude
                min = words[5].Substring(3, words[5].Length - 3);
                longitude = Convert.ToDouble(words[5].Substring(0, 3), NmeaCultureInfo) + Convert.ToDouble(min, NmeaCultureInfo)/60.0;
                if (words[6].Equals("W"))
                {
                    longitude = -longitude;
                }
            }
            // For hhmmss.sss, 123519.25 gives 12:35:19 with millis 250, while 123519 has no
            // fraction and millis stays 0; the date comes from the current UTC clock, not the
            // sentence.
            if (words[1] != "")
            {
                // Get time
                int hr = Convert.ToInt32(words[1].Substring(0, 2));
                int min = Convert.ToInt32(words[1].Substring(2, 2));
                int sec = Convert.ToInt32(words[1].Substring(4, 2));
                int millis = 0;
                if (words[1].Length > 7)
                {
                    millis = Convert.ToInt32(float.Parse(words[1].Substring(6), NmeaCultureInfo)*1000);
                }

                DateTime n = DateTime.Now.ToUniversalTime();
                SatelliteTime = new DateTime(n.Year, n.Month, n.Day, hr, min, sec, millis);
            }
            if (words[7] != "")
            {
                // Get speed in MPH
                speed = Double.Parse(words[7], NmeaCultureInfo)*MPHPerKnot;
            }
            if (words[8] != "")
            {
                // Get bearing
                bearing = Double.Parse(words[8], NmeaCultureInfo);
            }

            return true;
        }

        /// <summary>
        /// Strips the checksum from the last word, then looks at up to four groups of four words
        /// from words[4]; a group cut short or with an empty field is skipped, and a non-numeric
        /// field throws FormatException.
        /// </summary>
        public bool ParseGPGSV(string sentence)
        {
            string[] words = GetWords(sentence);
            words[words.Length - 1] = words[words.Length - 1].Split('*')[0];
            int maxRecord = 4;

            for (int i = 1; i <= maxRecord; i++)
            {
                if (words.Length - 1 < i*4 + 3 || words[i*4] == "" || words[i*4 + 1] == "" || words[i*4 + 2] == "" ||
                    words[i*4 + 3] == "")
                {
                    continue;
                }
                int svID = Convert.ToInt32(words[i*4]);
                int elevation = Convert.ToInt32(words[i*4 + 1]);
                int azimuth = Convert.ToInt32(words[i*4 + 2]);
                int snr = Convert.ToInt32(words[i*4 + 3]);
            }

            return true;
        }

        public bool ParseGPGSA(string sentence)
        {
            string[] words = GetWords(sentence);
            if (words[2] != "")
            {
                // Get fix type
                satFix = Convert.ToInt32(words[2]);
            }

            return true;
        }

        public bool ParseGPGGA(string sentence)
        {
            return true;
        }

        public bool ParseGPRMB(string sentence)
        {
            return true;
        }

        public bool ParseGPZDA(string sentence)
        {
            return true;
        }

        public bool IsValid(string sentence)
        {
            string etalonChecksum = sentence.Substring(sentence.IndexOf("*") + 1, 2);
            string inputChecksum = GetChecksum(sentence);

            // The comparison is a case-sensitive prefix test against uppercase hex, so characters
            // after the two digits are allowed.
            var checkSum = sentence.Substring(sentence.IndexOf("*") + 1);
            return (checkSum.StartsWith(GetChecksum(sentence)));
        }

        /// <summary>
        /// XORs each character before '*', skipping every '$', and formats the byte as two
        /// uppercase hex digits, e.g. "$AB*" gives 0x41 ^ 0x42 = 0x03, "03". A character above 255
        /// makes Convert.ToByte throw OverflowException.
        /// </summary>
        public string GetChecksum(string sentence)
        {
            int inputChecksum = 0;
            foreach (char c in sentence)
            {
                if (c == '$')
                    continue;
                if (c == '*')
                    break;
                if (inputChecksum == 0)
                    inputChecksum = Convert.ToByte(c);
                else
                    inputChecksum = inputChecksum ^ Convert.ToByte(c);
            }
            return inputChecksum.ToString("X2");
        }
    }
}
