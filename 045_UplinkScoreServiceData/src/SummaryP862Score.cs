/*
 * Builds a short P862 summary from an UplinkScore. It keeps the insertion gain, the two P862
 * scores, the ANI and DNIS strings and the file name, and rounds each number to three decimals.
 */
using System;
using System.Runtime.Serialization;

namespace UplinkScoreService.Data
{
    [DataContract]
    public class SummaryP862Score
    {
        [DataMember(Name = "Time")]
        public DateTime TimeStamp { get; private set; }
        /// <summary>
        /// not cleaned or scaled
        /// </summary>
        [DataMember(Name = "RP862")]
        public float RawPESQ_P862 { get; private set; }
        [DataMember(Name = "P862")]
        public float PESQ_P862 { get; private set; }
        [DataMember(Name = "IG")]
        public float InsertionGain { get; private set; }
        [DataMember]
        public string DNIS { get; private set; }
        [DataMember]
        public string ANI { get; private set; }
        [DataMember]
        public string FileName { get; private set; }

        public SummaryP862Score(UplinkScore score)
        {
            ANI = score.ANI;
            DNIS = score.DNIS;
            // Rounding happens in double before the float cast, so 0.123456 becomes 0.123, stored
            // as its nearest float; DetailP862Score keeps these values unrounded.
            InsertionGain = (float)Math.Round(score.InsertionGain.Value, 3);
            PESQ_P862 = (float)Math.Round(score.PESQ_P862.Value, 3);
            RawPESQ_P862 = (float)Math.Round(score.RawPESQ_P862.Value, 3);
            // A missing timestamp falls back to DateTime.MinValue, matching the other score types.
            TimeStamp = score.TimeStamp.HasValue ? score.TimeStamp.Value : DateTime.MinValue;
            FileName = score.FileName;
        }
    }
}
