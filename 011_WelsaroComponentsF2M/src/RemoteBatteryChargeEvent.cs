/*
 * Reads the remote battery charge number from its event line, using zero when the value will not
 * parse.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class RemoteBatteryChargeEvent : EventMessage
    {
        private readonly uint _batteryLevel;

        internal uint BatteryLevel
        {
            get { return _batteryLevel; }
        }

        public RemoteBatteryChargeEvent(params string[] args)
        {
            uint batteryLevel;
            // EVENT REMOTE BATTERY CHARGE 3 gives tokens REMOTE, BATTERY, CHARGE, 3; a missing
            // fourth token throws, while text or a negative number gives 0.
            if (uint.TryParse(args[3], out batteryLevel))
            {
                _batteryLevel = batteryLevel;
            }
            else
            {
                _batteryLevel = 0;
            }
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "REMOTE BATTERY CHARGE",
                _batteryLevel);
        }
    }
}
