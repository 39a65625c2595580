/*
 * Turns stored uplink score records into serializable data contracts. DetailP862Score copies every
 * P862 measurement from an UplinkScore at full float precision, while SummaryP863Score keeps a few
 * P863 values from a P863UplinkScore, rounded to three decimals. Each constructor reads its source
 * record once and fills properties that have private setters. DataMember names set the JSON keys,
 * and the property name is used where no Name is given. Both types turn a missing timestamp into
 * DateTime.MinValue instead of leaving it unset.
 */
using System;
using System.Runtime.Serialization;

namespace UplinkScoreService.Data
{
    /// <summary>
    /// Class fields and types must match JSON details for deserialization to work.
    /// </summary>
    [DataContract]
    public class DetailP862Score
    {
        /// <summary>
        /// Serialized under the short key Time rather than TimeStamp; the Name values below
        /// likewise set the JSON keys that readers must use.
        /// </summary>
        [DataMember(Name = "Time")]
        public DateTime TimeStamp { get; private set; }
        /// <summary>
        /// not cleaned or scaled
        /// </summary>
        [DataMember(Name = "RP862")]
        public float RawPESQ_P862 { get; private set; }
        [DataMember(Name = "P862")]
        public float PESQ_P862 { get; private set; }
        /// <summary>
        /// PESQ_P862 cleaned and scaled using the PESQ_LQ score
        /// </summary>
        [DataMember(Name = "P")]
        public float PESQ { get; private set; }
        [DataMember(Name = "PLQ")]
        public float PESQ_LQ { get; private set; }
        [DataMember(Name = "PIe")]
        public float PESQ_Ie { get; private set; }
        [DataMember(Name = "RSA")]
        public float RefSpeechActivity { get; private set; }
        [DataMember(Name = "DSA")]
        public float DegSpeechActivity { get; private set; }
        [DataMember(Name = "M")]
        public float Model { get; private set; }
        [DataMember(Name = "SR")]
        public float SampleRate { get; private set; }
        [DataMember(Name = "SD")]
        public float SymDisturbance { get; private set; }
        [DataMember(Name = "AD")]
        public float AsymDisturbance { get; private set; }
        [DataMember(Name = "MS")]
        public float MappedScore { get; private set; }
        [DataMember(Name = "RDC")]
        public float RefDC { get; private set; }
        [DataMember(Name = "RASL")]
        public float RefASL { get; private set; }
        [DataMember(Name = "RNL")]
        public float RefNoiseLevel { get; private set; }
        [DataMember(Name = "RRMS")]
        public float RefRMS { get; private set; }
        [DataMember(Name = "DDC")]
        public float DegDC { get; private set; }
        [DataMember(Name = "DASL")]
        public float DegASL { get; private set; }
        [DataMember(Name = "DNL")]
        public float DegNoiseLevel { get; private set; }
        [DataMember(Name = "DRMS")]
        public float DegRMS { get; private set; }
        [DataMember(Name = "IG")]
        public float InsertionGain { get; private set; }
        [DataMember(Name = "NG")]
        public float NoiseGain { get; private set; }
        [DataMember(Name = "MeanD")]
        public float MeanDelay { get; private set; }
        [DataMember(Name = "MinD")]
        public float MinDelay { get; private set; }
        [DataMember(Name = "MaxD")]
        public float MaxDelay { get; private set; }
        [DataMember(Name = "SDD")]
        public float StdDevDelay { get; private set; }
        /// <summary>
        /// No Name is given, so DNIS and ANI keep their property names as JSON keys.
        /// </summary>
        [DataMember]
        public string DNIS { get; private set; }
        [DataMember]
        public string ANI { get; private set; }

        /// <summary>
        /// Copies the source record field by field and narrows each numeric value with a float
        /// cast, so digits beyond float precision are lost; unlike the summary types, nothing is
        /// rounded here. Every numeric field is read through .Value and is expected to be present,
        /// because only TimeStamp has a fallback.
        /// </summary>
        public DetailP862Score(UplinkScore score)
        {
            ANI = score.ANI;
            AsymDisturbance = (float)score.AsymDisturbance.Value;
            // The source property DegDASL feeds DegASL, which is serialized under the key DASL.
            DegASL = (float)score.DegDASL.Value;
            DegDC = (float)score.DegDC.Value;
            DegNoiseLevel = (float)score.DegNoiseLevel.Value;
            DegRMS = (float)score.DegRMS.Value;
            DegSpeechActivity = (float)score.DegSpeechActivity.Value;
            DNIS = score.DNIS;
            InsertionGain = (float)score.InsertionGain.Value;
            MappedScore = (float)score.MappedScore.Value;
            MaxDelay = (float)score.MaxDelay.Value;
            MeanDelay = (float)score.MeanDelay.Value;
            MinDelay = (float)score.MinDelay.Value;
            Model = (float)score.Model.Value;
            NoiseGain = (float)score.NoiseGain.Value;
            PESQ = (float)score.PESQ.Value;
            PESQ_Ie = (float)score.PESQ_Ie.Value;
            PESQ_LQ = (float)score.PESQ_LQ.Value;
            PESQ_P862 = (float)score.PESQ_P862.Value;
            RawPESQ_P862 = (float)score.RawPESQ_P862.Value;
            RefASL = (float)score.RefASL.Value;
            RefDC = (float)score.RefDC.Value;
            RefNoiseLevel = (float)score.RefNoiseLevel.Value;
            RefRMS = (float)score.RefRMS.Value;
            RefSpeechActivity = (float)score.RefSpeechActivity.Value;
            SampleRate = (float)score.SampleRate.Value;
            StdDevDelay = (float)score.StdDevDelay.Value;
            SymDisturbance = (float)score.SymDisturbance.Value;
            // A missing timestamp becomes DateTime.MinValue, so Time is always written and readers
            // can test for that value.
            TimeStamp = score.TimeStamp.HasValue ? score.TimeStamp.Value : DateTime.MinValue;
        }
    }

    /// <summary>
    /// P863 summary that rounds attenuation and MOSLQO to three decimals and records the degraded
    /// file the score came from. With no Name settings, each JSON key equals its property name.
    /// </summary>
    [DataContract]
    public class SummaryP863Score
    {
        [DataMember]
        public double Attenuation_dB { get; private set; }
        [DataMember]
        public double MOSLQO { get; private set; }
        [DataMember]
        public double MOSLQO_Corrected { get; private set; }
        [DataMember]
        public DateTime TimeStampUTC { get; private set; }
        [DataMember]
        public string DNIS { get; private set; }
        [DataMember]
        public string ANI { get; private set; }
        [DataMember]
        public string FileName { get; private set; }

        public SummaryP863Score(P863UplinkScore score)
        {
            ANI = score.ANI;
            DNIS = score.DNIS;
            // Math.Round to three places, so 12.34567 becomes 12.346; MOSLQO below is read
            // directly, without .Value.
            Attenuation_dB = Math.Round(score.Attenuation_dB.Value, 3);
            MOSLQO = Math.Round(score.MOSLQO, 3);
            TimeStampUTC = score.TimeStampUTC.HasValue ? score.TimeStampUTC.Value : DateTime.MinValue;
            // FileName takes the source's DegFile.
            FileName = score.DegFile;
            // Cast only, not rounded, so the corrected score keeps full precision beside the
            // rounded MOSLQO.
            MOSLQO_Corrected = (double)score.MOSLQO_Corrected.Value;
        }
    }
}
