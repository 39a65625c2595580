/*
 * Parses a GET SIGNAL QUALITY reply whose bracketed value holds two comma-separated numbers into
 * RSSI and RXQUAL. Each falls back to 99 when it cannot be parsed.
 */
namespace Welsaro.Components.BTModule
{
    using Welsaro.Components.Messages;
    using Miroria.Components.Shared;

    public class SignalQualityGet : GetMessage
    {
        public SignalQualityGet(string message)
        {
            this.RSSI = 99;
            this.RXQUAL = 99;

            string[] tokens = ValueExtractor.ExtractValueBetweenBrackets(message).Split(',');
            if (tokens.Length != 2)
            {
                return;
            }

            int i;

            if (int.TryParse(tokens[0], out i))
            {
                // For example, tokens ["20", "3"] give RSSI = -113 + 40 = -73 and RXQUAL = 3. A
                // non-numeric first token leaves RSSI at 99.
                this.RSSI = -113 + (2 * i);
            }

            uint j;
            this.RXQUAL = uint.TryParse(tokens[1], out j) ? j : 99;
        }

        public int RSSI { get; private set; }

        public uint RXQUAL { get; private set; }

        private MessageHeader GetMessageHeader()
        {
            return new MessageHeader(0, SharedCompnentInfo.Instance.NomadDateTimeUtc, false, 0, 0, 0);
        }
    }
}
