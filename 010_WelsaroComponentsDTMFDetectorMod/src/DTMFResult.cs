using System;
using System.Linq;

namespace Welsaro.Components.DTMFDetector.Model
{
    /// <summary>
    /// Defines an entry gathered from the result of a DTMFScanner.ScanFile() call
    /// </summary>
    public class DTMFResult
    {
        #region Constructor                                

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="resultLine">comma separated result line</param>
        public DTMFResult(string resultLine)
        {
            //split into fields                
            String[] fields = resultLine.Split(new char[] { ',' });
            // Field order is elapsed time, sequence, start, end; fewer than four fields throws
            // IndexOutOfRangeException and extra fields are ignored. Values stay as unparsed
            // strings.
            ElapsedTime = fields[0];
            Sequence = fields[1];
            SequenceStartTime = fields[2];
            SequenceEndTime = fields[3];
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the elapsed time to complete the call to detect DTMF tones in a wav file
        /// </summary>
        public String ElapsedTime { get; private set; }

        /// <summary>
        /// Gets the DTMF tone sequence
        /// </summary>
        public String Sequence { get; private set; }

        /// <summary>
        /// Gets the start time (milliseconds from the beginning of the file) of a contiguous sequence of tones
        /// </summary>
        public String SequenceStartTime { get; private set; }

        /// <summary>
        /// Gets the end time (milliseconds from the beginning of the file) of a contiguous sequence of tones
        /// </summary>
        public String SequenceEndTime { get; private set; }

        #endregion
    }
}
