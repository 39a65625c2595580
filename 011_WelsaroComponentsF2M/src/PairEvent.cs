/*
 * Reads whether pairing is on from an EVENT PAIR line, keeping the raw word to rebuild the text.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class PairEvent : EventMessage
    {
        public PairEvent(params string[] args)
        {
            IsPairingString = args[1];
            // Only ON gives true; OFF or any other word gives false.
            IsPairing = IsPairingString == "ON" ? true : false;
        }

        public bool IsPairing { get; private set; }

        public string IsPairingString { get; private set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "PAIR",
                IsPairingString);
        }
    }
}
