using System;

namespace UplinkScoreService.Data
{
    /// <summary>
    /// One stored P.862 uplink measurement, as the score service reads it from its database.
    /// Measurements that may be missing are nullable.
    /// </summary>
    public class UplinkScore
    {
        public string DNIS { get; set; }
        public string ANI { get; set; }
        public DateTime? TimeStamp { get; set; }
        public string FileName { get; set; }

        public double? AsymDisturbance { get; set; }
        public double? DegDASL { get; set; }
        public double? DegDC { get; set; }
        public double? DegNoiseLevel { get; set; }
        public double? DegRMS { get; set; }
        public double? DegSpeechActivity { get; set; }
        public double? InsertionGain { get; set; }
        public double? MappedScore { get; set; }
        public double? MaxDelay { get; set; }
        public double? MeanDelay { get; set; }
        public double? MinDelay { get; set; }
        public double? Model { get; set; }
        public double? NoiseGain { get; set; }
        public double? PESQ { get; set; }
        public double? PESQ_Ie { get; set; }
        public double? PESQ_LQ { get; set; }
        public double? PESQ_P862 { get; set; }
        public double? RawPESQ_P862 { get; set; }
        public double? RefASL { get; set; }
        public double? RefDC { get; set; }
        public double? RefNoiseLevel { get; set; }
        public double? RefRMS { get; set; }
        public double? RefSpeechActivity { get; set; }
        public double? SampleRate { get; set; }
        public double? StdDevDelay { get; set; }
        public double? SymDisturbance { get; set; }
    }

    /// <summary>
    /// One stored P.863 uplink measurement, as the score service reads it from its database.
    /// </summary>
    public class P863UplinkScore
    {
        public string DNIS { get; set; }
        public string ANI { get; set; }
        public DateTime? TimeStampUTC { get; set; }
        public string DegFile { get; set; }

        public double MOSLQO { get; set; }
        public double? MOSLQO_Corrected { get; set; }
        public double? Attenuation_dB { get; set; }
        public double? AvgDelay_ms { get; set; }
        public double? MaxDelay_ms { get; set; }
        public double? MinDelay_ms { get; set; }
        public double? DegActiveSpeechRatio { get; set; }
        public double? DegLevel_dBov { get; set; }
        public double? DegP56PauseLevel_dB { get; set; }
        public double? DegP65ActiveSpeechLevel_dB { get; set; }
        public double? DegPitch_Hz { get; set; }
        public double? DegSnr_dB { get; set; }
        public double? RefActiveSpeechRatio { get; set; }
        public double? RefLevel_dBov { get; set; }
        public double? RefP56PauseLevel_dB { get; set; }
        public double? RefP65ActiveSpeechLevel_dB { get; set; }
        public double? RefPitch_Hz { get; set; }
        public double? RefSnr_dB { get; set; }
        public double? EstSampleRate { get; set; }
        public double? G107Rating { get; set; }
        public int? ResamplingApplied { get; set; }
        public double ITUVersion { get; set; }
        public long Mode { get; set; }
        public long SampleRate_Hz { get; set; }
        public double Version { get; set; }
    }
}
