/*
 * Power event built from split words. args[1] is kept verbatim for GetString and counts as on only
 * when it is exactly "ON".
 */
namespace Welsaro.Components.BTModule
{
    public class PowerEvent:EventMessage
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
            // The comparison is case-sensitive, so "on" counts as off.
            _isPowerOn = _powerString == "ON";
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "POWER", _powerString);
        }
    }
}
