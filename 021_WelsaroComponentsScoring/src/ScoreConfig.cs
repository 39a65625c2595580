/*
 * Carries the inputs for one scoring run: reference and degraded file paths, correction flags and
 * delay threshold, message metadata, sample rate, model, and the analyzer's key and options. The
 * constructor fixes most values. SampleRateInt and IsHdServerSession stay publicly settable so
 * they can be filled in after construction, and the HD up-sampling step in
 * MOSScoreProvider.ScoreP863 is the only code here that reads them.
 */
using Welsaro.Components.Messages;
using System;

namespace Welsaro.Components.Scoring
{
    public class ScoreConfig
    {
        /// <summary>
        /// The two trailing parameters are optional, and the PolqaVersion default applies whenever
        /// a caller omits it.
        /// </summary>
        public ScoreConfig(
            string refFilePath,
            string degFilePath,
            bool correctSilence,
            bool correctCorrelation,
            bool correctDelay,
            float delayThresholdSeconds,
            uint cycleNumber,
            uint hardwareAudioLevel,
            DateTime timeStampUTC,
            ScoringSampleRate sampleRate,
            AudioTransferDirection transferDirection,
            ScoreModel model,
            string pKey,
            bool autoAdjustReferenceFile,
            bool sampleRateConversionOff = false,
            string polqaversion = "V2.4"
            )


        {
            this.RefFilePath = refFilePath;
            this.DegFilePath = degFilePath;
            this.CorrectSilence = correctSilence;
            this.CorrectCorrelation = correctCorrelation;
            this.CorrectDelay = correctDelay;
            this.DelayThresholdSeconds = delayThresholdSeconds;
            this.CycleNumber = cycleNumber;
            this.HardwareAudioLevel = hardwareAudioLevel;
            this.TimeStampUTC = timeStampUTC;
            this.SampleRate = sampleRate;
            this.TransferDirection = transferDirection;
            this.Model = model;
            this.PKey = pKey;
            this.AutoAdjustReferenceFile = autoAdjustReferenceFile;
            this.SampleRateConversionOff = sampleRateConversionOff;
            this.PolqaVersion = polqaversion;
        }


        public string RefFilePath { get; private set; }

        public string DegFilePath { get; private set; }

        public bool CorrectSilence { get; private set; }

        public bool CorrectCorrelation { get; private set; }

        public bool CorrectDelay { get; private set; }

        public float DelayThresholdSeconds { get; private set; }

        public uint CycleNumber { get; private set; }

        public uint HardwareAudioLevel { get; private set; }

        public DateTime TimeStampUTC { get; private set; }

        public ScoringSampleRate SampleRate { get; private set; }

        public AudioTransferDirection TransferDirection { get; private set; }

        public ScoreModel Model { get; private set; }

        public string PKey { get; private set; }

        public bool AutoAdjustReferenceFile { get; private set; }

        /// <summary>
        /// The config-based scoring paths pass this to Analyze as given; a loaded PolqaSetting
        /// supplies its own SampleRateConversion instead.
        /// </summary>
        public bool SampleRateConversionOff { get; private set; }

        public string PolqaVersion { get; private set; }

        /// <summary>
        /// Defaults to 0, and IsHdServerSession defaults to false. ScoreP863 up-samples straight to
        /// 48000 Hz only when these are 48000 and true.
        /// </summary>
        public int SampleRateInt { get; set; }
        public bool IsHdServerSession { get; set; }
    }
}
