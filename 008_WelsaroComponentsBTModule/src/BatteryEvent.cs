/*
 * Parses a battery warning from tokens and writes it back as an event string.
 */
using Welsaro.Components.Messages;


namespace Welsaro.Components.BTModule
{
    public class BatteryEvent : EventMessage
    {
        readonly BatteryMessage _message;
        readonly string         _comment;

        internal BatteryMessage BatteryMessage => _message;

        internal string Comment => _comment;

        /// <summary>
        /// Needs at least three tokens; token 1 equal to "DEAD" gives BatteryMessage.DEAD, and any
        /// other value, including a different case such as "dead", gives LOW.
        /// </summary>
        public BatteryEvent(params string[] args)
        {
            // BATTERY DEAD SHUT DOWN
            _message = (args[1] == "DEAD") ? BatteryMessage.DEAD : BatteryMessage.LOW;
            _comment = args[2];
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2} {3}",
                                 base.GetString(),
                                 "BATTERY",
                                 _message,
                                 _comment);
        }
    }
}
