/*
 * Reads the single bracketed integer of an EVENT REMOTE SERVICE line as a service flag, which is
 * false by default.
 */
namespace Welsaro.Components.BTModule
{
    public class RemoteServiceEvent:EventMessage
    {
        internal bool HasService { get; private set; }

        public RemoteServiceEvent(string message)
        {
            HasService = false;

            var splits = message.Substring(message.IndexOf('[')).Split(new[] { '[', ']' }, System.StringSplitOptions.RemoveEmptyEntries);

            if (splits.Length != 1) return;

            int value;
            if (int.TryParse(splits[0], out value))
            {
                // Only the value 1 means service: "[1]" gives true, while "[0]", "[2]" or
                // non-numeric text give false.
                HasService = value == 1;    
            }
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "REMOTE SERVICE", HasService);
        }
    }
}
