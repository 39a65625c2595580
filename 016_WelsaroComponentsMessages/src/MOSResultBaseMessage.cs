using System;
using Miroria.Components.Shared;

namespace Welsaro.Components.Messages
{
    public abstract class MOSResultBaseMessage : Message
    {
        public MOSResultBaseMessage(MessageHeader header, MessageTypes type) : base(header, type) { }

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
    }
}
