/*
 * Reads the single bracketed number of an EVENT REMOTE SIGNAL line as an unsigned signal level,
 * which defaults to 0.
 */
namespace Welsaro.Components.BTModule
{
    public class RemoteSignalStrengthEvent:EventMessage
    {
        internal uint SignalLevel { get; private set; }

        public RemoteSignalStrengthEvent(string message)
        {
            SignalLevel = 0;

            var splits = message.Substring(message.IndexOf('[')).Split(new[] { '[', ']' }, System.StringSplitOptions.RemoveEmptyEntries);

            // "[4]" gives 4. "[-1]" fails uint parsing and "[4] [5]" splits into three pieces, and
            // both leave the level at 0.
            if (splits.Length != 1) return;

            uint value;
            if (uint.TryParse(splits[0], out value))
            {
                SignalLevel = value;
            }
            else
            {
                SignalLevel = 0;
            }
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "REMOTE SIGNAL STRENGTH", SignalLevel);
        }
    }
}
