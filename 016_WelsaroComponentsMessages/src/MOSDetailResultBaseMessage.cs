namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Adds only WidebandRatio; still abstract, so concrete messages must derive from it.
    /// </summary>
    public abstract class MOSDetailResultBaseMessage : MOSResultBaseMessage
    { 
        public double WidebandRatio { get; set; }

        public MOSDetailResultBaseMessage(MessageHeader header, MessageTypes messageType) : base(header, messageType) { }
    }
}
