/*
 * Parses a numeric battery reading and writes it back as an event string.
 */
using System;
using Welsaro.Components.Messages;


namespace Welsaro.Components.BTModule
{
    public class BatteryReadingEvent : EventMessage
    {
        private readonly int _batteryValue;

        internal int BatteryValue => _batteryValue;

        public BatteryReadingEvent(params string[] args)
        {
            // Int32.Parse throws FormatException for non-numeric text and OverflowException beyond
            // the int range, so a bad token fails construction.
            _batteryValue = Int32.Parse(args[0]);
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                                 base.GetString(),
                                 "BATTERY READING",
                                 _batteryValue);
        }
    }
}
