/*
 * Flattens one P863UplinkScore into a serializable record of plain values for data-contract
 * serialization. The constructor is the only code here that sets the properties. It copies each
 * source value and replaces missing nullable ones with fixed defaults, so readers of this type
 * never see nulls for numeric or time fields. Because of those defaults, an absent source value
 * and a real default value can look the same.
 */
using System;
using System.Runtime.Serialization;

namespace UplinkScoreService.Data {
    /// <summary>
    /// Data-contract serialization is opt-in, so only the properties marked DataMember below are
    /// written out.
    /// </summary>
    [DataContract]
    public class DetailP863Score {
        [DataMember]
        public double Attenuation_dB { get; private set; }
        [DataMember]
        public double AvgDelay_ms { get; private set; }
        [DataMember]
        public double DegActiveSpeechRatio { get; private set; }
        [DataMember]
        public string DegFile { get; private set; }
        [DataMember]
        public double DegLevel_dBov { get; private set; }
        [DataMember]
        public double DegP56PauseLevel_dB { get; private set; }
        [DataMember]
        public double DegP56ActiveSpeechLevel_dB { get; private set; }
        [DataMember]
        public double DegPitch_Hz { get; private set; }
        [DataMember]
        public double DegSnr_dB { get; private set; }
        [DataMember]
        public double EstSampleRate { get; private set; }
        [DataMember]
        public double G107Rating { get; private set; }
        [DataMember]
        public double ITUVersion { get; private set; }
        [DataMember]
        public double MaxDelay_ms { get; private set; }
        [DataMember]
        public double MinDelay_ms { get; private set; }
        [DataMember]
        public long Mode { get; private set; }
        [DataMember]
        public double MOSLQO { get; private set; }
        [DataMember]
        public double MOSLQO_Corrected { get; private set; }
        [DataMember]
        public double RefActiveSpeechRatio { get; private set; }
        [DataMember]
        public double RefLevel_dBov { get; private set; }
        [DataMember]
        public double RefP56PauseLevel_dB { get; private set; }
        [DataMember]
        public double RefP56ActiveSpeechLevel_dB { get; private set; }
        [DataMember]
        public double RefPitch_Hz { get; private set; }
        [DataMember]
        public double RefSnr_dB { get; private set; }
        [DataMember]
        public int ResamplingApplied { get; private set; }
        [DataMember]
        public long SampleRate_Hz { get; private set; }
        [DataMember]
        public DateTime TimeStampUTC { get; private set; }
        [DataMember]
        public double Version { get; private set; }
        /// <summary>
        /// DNIS and ANI strings are copied as they are, so a null in the source stays null here.
        /// </summary>
        [DataMember]
        public string DNIS { get; private set; }
        [DataMember]
        public string ANI { get; private set; }

        /// <summary>
        /// The score argument is dereferenced at once, so it must not be null.
        /// </summary>
        public DetailP863Score(P863UplinkScore score) {
            ANI = score.ANI;
            DNIS = score.DNIS;
            // Unlike the other nullable fields, this one reads .Value with no fallback, so a
            // source without Attenuation_dB throws InvalidOperationException before any later
            // field is set.
            Attenuation_dB = score.Attenuation_dB.Value;
            // A null source maps to 0. For example, null becomes 0.0 and 12.5 stays 12.5, so a
            // measured delay of 0 and a missing one can't be told apart afterwards.
            AvgDelay_ms = score.AvgDelay_ms.HasValue ? (double) score.AvgDelay_ms : (double) 0;
            DegActiveSpeechRatio = score.DegActiveSpeechRatio.HasValue ? (double) score.DegActiveSpeechRatio : (double) 0;
            DegFile = score.DegFile;
            DegLevel_dBov = score.DegLevel_dBov.HasValue ? (double) score.DegLevel_dBov : (double) 0;
            DegP56PauseLevel_dB = score.DegP56PauseLevel_dB.HasValue ? (double) score.DegP56PauseLevel_dB : (double) 0;
            // The source property is spelled DegP65ActiveSpeechLevel_dB while this one says P56,
            // so renaming either side must keep this pairing. The same applies to the Ref pair
            // below.
            DegP56ActiveSpeechLevel_dB = score.DegP65ActiveSpeechLevel_dB.HasValue ? (double) score.DegP65ActiveSpeechLevel_dB : (double) 0;
            DegPitch_Hz = score.DegPitch_Hz.HasValue ? (double) score.DegPitch_Hz : (double) 0;
            DegSnr_dB = score.DegSnr_dB.HasValue ? (double) score.DegSnr_dB : (double) 0;
            EstSampleRate = score.EstSampleRate.HasValue ? (double) score.EstSampleRate : (double) 0;
            G107Rating = score.G107Rating.HasValue ? (double) score.G107Rating : (double) 0;
            // ITUVersion, Mode, MOSLQO, SampleRate_Hz and Version are assigned directly, with no
            // HasValue check or default.
            ITUVersion = score.ITUVersion;
            MaxDelay_ms = score.MaxDelay_ms.HasValue ? (double) score.MaxDelay_ms : (double) 0;
            MinDelay_ms = score.MinDelay_ms.HasValue ? (double) score.MinDelay_ms : (double) 0;
            Mode = score.Mode;
            MOSLQO = score.MOSLQO;
            MOSLQO_Corrected = score.MOSLQO_Corrected.HasValue ? (double) score.MOSLQO_Corrected : (double) 0;
            RefActiveSpeechRatio = score.RefActiveSpeechRatio.HasValue ? (double) score.RefActiveSpeechRatio : (double) 0;
            RefLevel_dBov = score.RefLevel_dBov.HasValue ? (double) score.RefLevel_dBov : (double) 0;
            RefP56PauseLevel_dB = score.RefP56PauseLevel_dB.HasValue ? (double) score.RefP56PauseLevel_dB : (double) 0;
            RefP56ActiveSpeechLevel_dB = score.RefP65ActiveSpeechLevel_dB.HasValue ? (double) score.RefP65ActiveSpeechLevel_dB : (double) 0;
            RefPitch_Hz = score.RefPitch_Hz.HasValue ? (double) score.RefPitch_Hz : (double) 0;
            RefSnr_dB = score.RefSnr_dB.HasValue ? (double) score.RefSnr_dB : (double) 0;
            // This field falls back to int.MinValue instead of 0, so a missing value (-2147483648)
            // stays distinct from real values such as 0 or 1.
            ResamplingApplied = score.ResamplingApplied.HasValue ? (int) score.ResamplingApplied : int.MinValue;
            SampleRate_Hz = score.SampleRate_Hz;
            // A missing timestamp becomes DateTime.MinValue, which readers can test for as the "no
            // time recorded" value.
            TimeStampUTC = score.TimeStampUTC.HasValue ? score.TimeStampUTC.Value : DateTime.MinValue;
            Version = score.Version;
        }
    }
}
