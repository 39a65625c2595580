namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Adds a wideband ratio to MOS summary results.
    /// </summary>
    public abstract class MOSSummaryResultBaseMessage : MOSResultBaseMessage
    {
        public double WidebandRatio { get; set; }

        public MOSSummaryResultBaseMessage(MessageHeader header, MessageTypes messageType) : base(header, messageType)
        {
            // Starts at 0.0 until a subclass or caller sets it.
            WidebandRatio = 0.0;
        }
    }
}
