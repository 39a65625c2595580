/*
 * Takes the bracketed subscriber number from a SUBSCRIBER NUMBER VOICE line and uppercases it. As
 * an event message, it renders as "EVENT SUBSCRIBER NUMBER VOICE <number>".
 */
using Welsaro.Components.Messages;

namespace Welsaro.Components.BTModule
{
    public class SubscriberNumberVoice:EventMessage
    {
        public SubscriberNumberVoice(string message)
        {
            SubscriberNumber = ValueExtractor.ExtractValueBetweenBrackets(message).ToUpper();
        }

        public string SubscriberNumber { get; set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "SUBSCRIBER NUMBER VOICE", SubscriberNumber);
        }
    }
}
