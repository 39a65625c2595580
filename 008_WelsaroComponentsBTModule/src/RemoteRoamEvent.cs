/*
 * Reads the single bracketed value of an EVENT REMOTE ROAM line as a roaming flag. The flag stays
 * false when there is not exactly one piece or the value is not a boolean.
 */
using System;

namespace Welsaro.Components.BTModule
{
    public class RemoteRoamEvent:EventMessage
    {
        internal bool IsRoaming { get; private set; }

        public RemoteRoamEvent(string message)
        {
            IsRoaming = false;

            var splits = message.Substring(message.IndexOf('[')).Split(new[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);

            if (splits.Length != 1) return;

            bool value;
            // bool.TryParse ignores case, so the uppercased "TRUE" parses. "1" does not parse,
            // which leaves the flag false.
            if (bool.TryParse(splits[0], out value))
            {
                IsRoaming = value;
            }
        }


        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "REMOTE ROAM", IsRoaming);
        }
    }
}
