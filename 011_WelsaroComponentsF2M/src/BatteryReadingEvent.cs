/*
 * Parses a battery level from the first argument and appends it, labelled, to the base message
 * text.
 */
namespace Welsaro.Components.F2M
{
    public class BatteryReadingEvent : EventMessage
    {
        readonly int _batteryValue;

        internal int BatteryValue
        {
            get { return _batteryValue; }
        }

        public BatteryReadingEvent(params string[] args)
        {
            // Only args[0] is read; an empty array or a non-integer value throws, while "42" gives
            // 42.
            _batteryValue = int.Parse(args[0]);
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "BATTERY READING", _batteryValue);
            
        }

    }
}
