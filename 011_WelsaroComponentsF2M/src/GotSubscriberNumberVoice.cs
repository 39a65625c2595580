/*
 * Carries the number from a subscriber-number event line and rebuilds its text.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class GotSubscriberNumberVoice : EventMessage
    {
        public GotSubscriberNumberVoice(string[] args)
        {
            // Index 5 of the tokens after EVENT; a shorter line throws, which the dispatch loop
            // logs.
            SubscriberNumber = args[5];
        }

        public string SubscriberNumber { get; set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "GOT SUBSCRIBER NUMBER VOICE",
                SubscriberNumber);
        }
    }
}
