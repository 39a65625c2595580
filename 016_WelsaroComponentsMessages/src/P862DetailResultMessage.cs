using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Every value the PESQ analyzer gives for one audio cycle. The corrected score is the Score
    /// and the insertion gain the signal level of the result; the other values follow the
    /// common detail fields in the order of Values.
    /// </summary>
    public class P862DetailResultMessage : MOSDetailResultBaseMessage
    {
        public P862DetailResultMessage(MessageHeader header, uint cycle, DateTime timestamp, AudioTransferDirection direction,
            float pesq, float pesqLq, float pesqIe, float refSpeechActivity, float degSpeechActivity, float model,
            float sampleRate, float symDisturbance, float asymDisturbance, float mappedScore, float refDC, float refASL,
            float refNoiseLevel, float refRMS, float degDC, float degASL, float degNoiseLevel, float degRMS,
            float insertionGain, float noiseGain, float meanDelay, float minDelay, float maxDelay, float stdDevDelay,
            float pesqP862X, float pesqP862XCorrected,
            uint hardwareLevel, string fileName, AudioClassification classification, double widebandRatio)
            : base(header, MessageTypes.P862_DETAIL_RESULT)
        {
            CycleNumber = cycle;
            TimeStampUTC = timestamp;
            TransferDirection = direction;
            PESQ = pesq;
            PESQ_LQ = pesqLq;
            PESQ_Ie = pesqIe;
            RefSpeechActivity = refSpeechActivity;
            DegSpeechActivity = degSpeechActivity;
            Model = model;
            SampleRate = sampleRate;
            SymDisturbance = symDisturbance;
            AsymDisturbance = asymDisturbance;
            MappedScore = mappedScore;
            RefDC = refDC;
            RefASL = refASL;
            RefNoiseLevel = refNoiseLevel;
            RefRMS = refRMS;
            DegDC = degDC;
            DegASL = degASL;
            DegNoiseLevel = degNoiseLevel;
            DegRMS = degRMS;
            InsertionGain = insertionGain;
            NoiseGain = noiseGain;
            MeanDelay = meanDelay;
            MinDelay = minDelay;
            MaxDelay = maxDelay;
            StdDevDelay = stdDevDelay;
            PESQ_P862_X = pesqP862X;
            PESQ_P862_X_Corrected = pesqP862XCorrected;
            HardwareAudioLevel = hardwareLevel;
            FileName = fileName;
            Classification = classification;
            WidebandRatio = widebandRatio;
        }

        /// <summary>
        /// A missing or malformed value throws.
        /// </summary>
        public P862DetailResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.P862_DETAIL_RESULT, unparsedMessage)
        {
            float[] values = unparsedMessage.Split(',').Skip(DETAIL_FIELD_COUNT)
                .Select(value => float.Parse(value, MessageFactory.EnglishUnitedStates)).ToArray();
            PESQ = values[0];
            PESQ_LQ = values[1];
            PESQ_Ie = values[2];
            RefSpeechActivity = values[3];
            DegSpeechActivity = values[4];
            Model = values[5];
            SampleRate = values[6];
            SymDisturbance = values[7];
            AsymDisturbance = values[8];
            MappedScore = values[9];
            RefDC = values[10];
            RefASL = values[11];
            RefNoiseLevel = values[12];
            RefRMS = values[13];
            DegDC = values[14];
            DegASL = values[15];
            DegNoiseLevel = values[16];
            DegRMS = values[17];
            NoiseGain = values[18];
            MeanDelay = values[19];
            MinDelay = values[20];
            MaxDelay = values[21];
            StdDevDelay = values[22];
            PESQ_P862_X = values[23];
        }

        public float PESQ { get; set; }
        public float PESQ_LQ { get; set; }
        public float PESQ_Ie { get; set; }
        public float RefSpeechActivity { get; set; }
        public float DegSpeechActivity { get; set; }
        public float Model { get; set; }
        public float SampleRate { get; set; }
        public float SymDisturbance { get; set; }
        public float AsymDisturbance { get; set; }
        public float MappedScore { get; set; }
        public float RefDC { get; set; }
        public float RefASL { get; set; }
        public float RefNoiseLevel { get; set; }
        public float RefRMS { get; set; }
        public float DegDC { get; set; }
        public float DegASL { get; set; }
        public float DegNoiseLevel { get; set; }
        public float DegRMS { get; set; }
        public float InsertionGain
        {
            get { return SignalLevel; }
            set { SignalLevel = value; }
        }
        public float NoiseGain { get; set; }
        public float MeanDelay { get; set; }
        public float MinDelay { get; set; }
        public float MaxDelay { get; set; }
        public float StdDevDelay { get; set; }
        public float PESQ_P862_X { get; set; }
        public float PESQ_P862_X_Corrected
        {
            get { return Score; }
            set { Score = value; }
        }

        public override string SignalLevelLabel => "Ins Gain";

        private float[] Values => new[] { PESQ, PESQ_LQ, PESQ_Ie, RefSpeechActivity, DegSpeechActivity, Model,
            SampleRate, SymDisturbance, AsymDisturbance, MappedScore, RefDC, RefASL, RefNoiseLevel, RefRMS, DegDC,
            DegASL, DegNoiseLevel, DegRMS, NoiseGain, MeanDelay, MinDelay, MaxDelay, StdDevDelay, PESQ_P862_X };

        public override string GetString(bool includeHeader)
        {
            var sb = new StringBuilder(base.GetString(includeHeader));
            foreach (float value in Values)
                sb.Append(',').Append(value.ToString(MessageFactory.EnglishUnitedStates));
            return sb.ToString();
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            var list = base.GetObjectList(includeHeader);
            list.AddRange(Values.Cast<object>());
            return list;
        }

        /// <summary>
        /// All values are copied as they are; the header is copied so the clone's header can be
        /// changed on its own.
        /// </summary>
        public override IMessage Clone()
        {
            var clone = (P862DetailResultMessage)MemberwiseClone();
            clone.Header = Header.Clone();
            return clone;
        }
    }
}
