/*
 * Describes one recorded .wav file inside an AudioServerDirectory. The file name is built from the
 * directory's DNIS and ANI plus a six-digit date and a six-digit time, which come either as
 * strings parsed from a listing or formatted from a DateTime. URLFilename joins that name onto the
 * directory's folder URI.
 */
using System;
using System.Text;
using System.IO;

namespace Welsaro.Components.AudioServer
{
    public class AudioServerFileSpec
    {
        private string dnis;
        private string ani;
        private string monthDayYear;
        private string time;

        public AudioServerFileSpec(AudioServerDirectory aDirectory, string monthdayyear, string hourminutesecond)
        {
            this.Directory = aDirectory;
            this.dnis = Directory.DNIS;
            this.ani = Directory.ANI;
            this.monthDayYear = monthdayyear;
            this.time = hourminutesecond;
            BuildFileName();
        }

        public AudioServerFileSpec(AudioServerDirectory aDirectory, DateTime timeStampUTC)
        {
            this.Directory = aDirectory;
            this.dnis = this.Directory.DNIS;
            this.ani = this.Directory.ANI;
            // Formats the value on its own clock with no time-zone conversion, as MMddyy for the
            // date and HHmmss for the 24-hour time.
            this.monthDayYear = timeStampUTC.ToString("MMddyy");
            this.time = timeStampUTC.ToString("HHmmss");
            BuildFileName();
        }

        public string URLFilename
        {
            // Path.Combine adds no separator here because FolderUri is built to end with a slash.
            get { return Path.Combine(Directory.FolderUri.ToString(), Filename); }
        }

        public AudioServerDirectory Directory { get; set; }

        public string Filename
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads DNIS and ANI from Directory rather than from the copied fields; e.g. 1234, 99,
        /// date MMDDYY and time 142530 give 1234-99-MMDDYY-142530.wav, the shape that
        /// GetDirectoryFileList matches.
        /// </summary>
        void BuildFileName()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(Directory.DNIS);
            builder.Append("-");
            builder.Append(Directory.ANI);
            builder.Append("-");
            builder.Append(monthDayYear);
            builder.Append("-");
            builder.Append(time);
            builder.Append(".wav");
            Filename = builder.ToString();
        }

        public override string ToString()
        {
            return Filename;
        }
    }
}
