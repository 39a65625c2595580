/*
 * Pair event built from split words. args[1] is kept as text and means pairing only when it is
 * exactly "ON". GetString echoes it after "EVENT PAIR".
 */
namespace Welsaro.Components.BTModule
{
    public class PairEvent:EventMessage
    {
        public PairEvent(params string[] args)
        {
            IsPairingString = args[1];
            IsPairing = IsPairingString == "ON";
        }

        public bool IsPairing { get; private set; }

        public string IsPairingString { get; private set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "PAIR", IsPairingString);
        }
    }
}
