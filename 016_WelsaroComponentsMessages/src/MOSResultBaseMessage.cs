using System;
using System.Collections.Generic;
using System.Globalization;
using Miroria.Components.Shared;

namespace Welsaro.Components.Messages
{
    public abstract class MOSResultBaseMessage : Message
    {
        /// <summary>
        /// Payload fields read by the string constructor; the subtype's own fields follow them.
        /// </summary>
        protected const int RESULT_FIELD_COUNT = 8;

        public MOSResultBaseMessage(MessageHeader header, MessageTypes type) : base(header, type) { }

        /// <summary>
        /// Expects cycle, time, direction, score, signal level, hardware level, file name and
        /// classification, the order GetString writes them. A missing or malformed field throws.
        /// </summary>
        protected MOSResultBaseMessage(MessageHeader header, MessageTypes type, string unparsedMessage) : base(header, type)
        {
            string[] split = unparsedMessage.Split(',');
            CycleNumber = UInt32.Parse(split[0]);
            TimeStampUTC = DateTime.ParseExact(split[1], "MM/dd/yyyy HH:mm:ss:fff", MessageFactory.EnglishUnitedStates);
            TransferDirection = (AudioTransferDirection)Enum.Parse(typeof(AudioTransferDirection), split[2]);
            Score = float.Parse(split[3], MessageFactory.EnglishUnitedStates);
            SignalLevel = float.Parse(split[4], MessageFactory.EnglishUnitedStates);
            HardwareAudioLevel = UInt32.Parse(split[5]);
            FileName = split[6];
            Classification = (AudioClassification)Enum.Parse(typeof(AudioClassification), split[7]);
        }

        public AudioTransferDirection TransferDirection { get; set; }
        public AudioClassification Classification { get; set; }
        public uint HardwareAudioLevel { get; set; }
        /// <summary>
        /// Nothing here converts or checks the Kind of an assigned DateTime.
        /// </summary>
        public DateTime TimeStampUTC { get; set; }
        public uint CycleNumber { get; set; }
        public string FileName { get; set; }
        public float Score { get; set; }
        public float Bps { get; set; }
        public float SignalLevel { get; set; }
        /// <summary>
        /// Abstract and get-only, so each concrete result type supplies its own label for
        /// SignalLevel.
        /// </summary>
        public abstract string SignalLevelLabel { get; }

        public override string GetString(bool includeHeader)
        {
            // The time format must stay identical to the ParseExact pattern in the string
            // constructor.
            return string.Format(new CultureInfo("en-US"), "{0},{1},{2:MM/dd/yyyy HH:mm:ss:fff},{3},{4},{5},{6},{7},{8}",
                base.GetString(includeHeader), CycleNumber, TimeStampUTC, TransferDirection, Score, SignalLevel,
                HardwareAudioLevel, FileName, Classification);
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            return new List<object>
            {
                base.GetObjectList(includeHeader),
                CycleNumber,
                TimeStampUTC,
                TransferDirection,
                Score,
                SignalLevel,
                HardwareAudioLevel,
                FileName,
                Classification
            };
        }
    }
}
