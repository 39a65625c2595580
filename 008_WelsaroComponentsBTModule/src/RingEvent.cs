/*
 * A ring event with no fields, rendered as "EVENT RING".
 */
namespace Welsaro.Components.BTModule
{
    public class RingEvent:EventMessage
    {
        public override string GetString()
        {
            return string.Format("{0} {1}", base.GetString(), "RING");
        }
    }
}
