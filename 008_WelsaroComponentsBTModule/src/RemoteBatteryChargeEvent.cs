/*
 * Reads the single bracketed number of an EVENT REMOTE BATTERY line as the battery level; anything
 * else leaves the level at 0.
 */
namespace Welsaro.Components.BTModule
{
    public class RemoteBatteryChargeEvent:EventMessage
    {
        internal uint BatteryLevel { get; private set; }

        public RemoteBatteryChargeEvent(string message)
        {
            BatteryLevel = 0;

            // Without a '[' in the line, IndexOf returns -1 and Substring throws. "[80]" gives
            // ["80"] and a level of 80, while "[80] [X]" gives three pieces and keeps 0.
            var splits = message.Substring(message.IndexOf('[')).Split(new[] { '[', ']' },System.StringSplitOptions.RemoveEmptyEntries);

            if (splits.Length != 1) return;

            uint value;

            if (uint.TryParse(splits[0], out value))
            {
                BatteryLevel = value;
            }
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "REMOTE BATTERY CHARGE", BatteryLevel);
        }
    }
}
