/*
 * Ring event with no data; its text is the event word followed by RING.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class RingEvent : EventMessage
    {
        public override string GetString()
        {
            return string.Format("{0} {1}",
                base.GetString(),
                "RING");
        }
    }
}
