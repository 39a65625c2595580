/*
 * Holds an address reply: the constructor takes the value between brackets in the raw text,
 * upper-cased, and GetString writes it back after the base text and "ADDR".
 */
using Welsaro.Components.Messages;


namespace Welsaro.Components.BTModule
{
    public class AddrGet : GetMessage
    {
        public string BTADDR { get; set; }

        public AddrGet(string message)
        {
            BTADDR = ValueExtractor.ExtractValueBetweenBrackets(message).ToUpper();
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                                 base.GetString(),
                                 "ADDR",
                                 BTADDR);
        }
    }
}
