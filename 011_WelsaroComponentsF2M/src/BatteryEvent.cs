namespace Welsaro.Components.F2M
{
    public class BatteryEvent : EventMessage
    {
        readonly string _comment;
        readonly BatteryMessage _message;

        internal BatteryMessage BatteryMessage
        {
            get { return _message; }
        }

        internal string Comment
        {
            get { return _comment; }
        }

        /// <summary>
        /// Needs at least three args or indexing throws. args[1] must be exactly "DEAD" to mean
        /// DEAD; any other value, including "dead", becomes LOW.
        /// </summary>
        public BatteryEvent(params string[] args)
        {
            _message = args[1] == "DEAD" ? BatteryMessage.DEAD : BatteryMessage.LOW;
            _comment = args[2];
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2} {3}", base.GetString(), "BATTERY", _message, _comment);
        }
    }
}
