/*
 * Reads the remote signal strength number from its event line, using zero when the value will not
 * parse.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class RemoteSignalStrengthEvent : EventMessage
    {
        private readonly uint _signalLevel;

        internal uint SignalLevel
        {
            get { return _signalLevel; }
        }

        public RemoteSignalStrengthEvent(params string[] args)
        {
            uint signalLevel;
            // EVENT REMOTE SIGNAL STRENGTH 4 gives tokens REMOTE, SIGNAL, STRENGTH, 4; a missing
            // fourth token throws, while text or a negative number gives 0.
            if (uint.TryParse(args[3], out signalLevel))
            {
                _signalLevel = signalLevel;
            }
            else
            {
                _signalLevel = 0;
            }
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "REMOTE SIGNAL STRENGTH",
                _signalLevel);
        }
    }
}
