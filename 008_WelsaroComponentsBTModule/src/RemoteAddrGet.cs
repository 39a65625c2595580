/*
 * Extracts the bracketed remote address from a GET REMOTE ADDR reply, uppercases it, and renders
 * it back as "GET REMOTE ADDR <address>".
 */
using Welsaro.Components.Messages;

namespace Welsaro.Components.BTModule
{
    public class RemoteAddrGet:GetMessage
    {
        public RemoteAddrGet(string message)
        {
            ADDR = ValueExtractor.ExtractValueBetweenBrackets(message).ToUpper();
        }

        public string ADDR { get; private set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "REMOTE ADDR", ADDR);
        }
    }
}
