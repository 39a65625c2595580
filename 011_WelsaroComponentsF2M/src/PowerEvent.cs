/*
 * Reads the power state from an EVENT POWER line, keeping the raw word to rebuild the text.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class PowerEvent : EventMessage
    {
        private readonly bool _isPowerOn;
        private readonly string _powerString;

        internal bool IsPowerOn
        {
            get { return _isPowerOn; }
        }

        public PowerEvent(string[] args)
        {
            _powerString = args[1];
            // Exact match on ON; lines come uppercased from the parser, so on in the input also
            // counts.
            _isPowerOn = _powerString == "ON";
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "POWER",
                _powerString);
        }
    }
}
