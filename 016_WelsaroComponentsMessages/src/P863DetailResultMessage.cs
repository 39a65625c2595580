using System;
using System.Collections.Generic;
using System.Text;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Every value the POLQA analyzer gives for one audio cycle, filled in property by property.
    /// The attenuation is the signal level of the result; the other values follow the common
    /// detail fields in the order of Values.
    /// </summary>
    public class P863DetailResultMessage : MOSDetailResultBaseMessage
    {
        public P863DetailResultMessage(MessageHeader header)
            : base(header, MessageTypes.P863_DETAIL_RESULT)
        { }

        /// <summary>
        /// A missing or malformed value throws.
        /// </summary>
        public P863DetailResultMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.P863_DETAIL_RESULT, unparsedMessage)
        {
            string[] split = unparsedMessage.Split(',');
            int index = DETAIL_FIELD_COUNT;
            AvgDelayMS = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            DegActiveSpeechRatio = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            DegLeveldBov = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            DegP56PauseLeveldB = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            DegP56ActiveSpeechLeveldB = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            DegPitchHz = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            DegSnrdB = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            EstSampleRate = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            G107Rating = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            ITUVersion = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            MaxDelayMS = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            MinDelayMS = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            Mode = uint.Parse(split[index++]);
            MOSLQO = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            RefActiveSpeechRatio = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            RefLeveldBov = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            RefP56PauseLeveldB = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            RefP56ActiveSpeechLeveldB = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            RefPitchHz = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            RefSnrdB = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            ResamplingApplied = int.Parse(split[index++]);
            SampleRateHz = uint.Parse(split[index++]);
            Version = float.Parse(split[index++], MessageFactory.EnglishUnitedStates);
            SWBLevelAlignment = bool.Parse(split[index++]);
        }

        public float AttenuationdB
        {
            get { return SignalLevel; }
            set { SignalLevel = value; }
        }
        public float AvgDelayMS { get; set; }
        public float DegActiveSpeechRatio { get; set; }
        public float DegLeveldBov { get; set; }
        public float DegP56PauseLeveldB { get; set; }
        public float DegP56ActiveSpeechLeveldB { get; set; }
        public float DegPitchHz { get; set; }
        public float DegSnrdB { get; set; }
        public float EstSampleRate { get; set; }
        public float G107Rating { get; set; }
        public float ITUVersion { get; set; }
        public float MaxDelayMS { get; set; }
        public float MinDelayMS { get; set; }
        public uint Mode { get; set; }
        public float MOSLQO { get; set; }
        public float RefActiveSpeechRatio { get; set; }
        public float RefLeveldBov { get; set; }
        public float RefP56PauseLeveldB { get; set; }
        public float RefP56ActiveSpeechLeveldB { get; set; }
        public float RefPitchHz { get; set; }
        public float RefSnrdB { get; set; }
        public int ResamplingApplied { get; set; }
        public uint SampleRateHz { get; set; }
        public float Version { get; set; }
        public bool SWBLevelAlignment { get; set; }

        public override string SignalLevelLabel => "Attenuation";

        private object[] Values => new object[] { AvgDelayMS, DegActiveSpeechRatio, DegLeveldBov, DegP56PauseLeveldB, DegP56ActiveSpeechLeveldB,
            DegPitchHz, DegSnrdB, EstSampleRate, G107Rating, ITUVersion, MaxDelayMS, MinDelayMS, Mode,
            MOSLQO, RefActiveSpeechRatio, RefLeveldBov, RefP56PauseLeveldB, RefP56ActiveSpeechLeveldB,
            RefPitchHz, RefSnrdB, ResamplingApplied, SampleRateHz, Version, SWBLevelAlignment };

        public override string GetString(bool includeHeader)
        {
            var sb = new StringBuilder(base.GetString(includeHeader));
            foreach (object value in Values)
                sb.Append(',').Append(Convert.ToString(value, MessageFactory.EnglishUnitedStates));
            return sb.ToString();
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            var list = base.GetObjectList(includeHeader);
            list.AddRange(Values);
            return list;
        }

        /// <summary>
        /// All values are copied as they are; the header is copied so the clone's header can be
        /// changed on its own.
        /// </summary>
        public override IMessage Clone()
        {
            var clone = (P863DetailResultMessage)MemberwiseClone();
            clone.Header = Header.Clone();
            return clone;
        }
    }
}
