/*
 * Explicit values 0 to 5 fix each method's number independently of declaration order.
 */
namespace Welsaro.Components.Messages
{
    public enum DelayMeasurementMethod
    {
        SLIDING_WINDOW=0, 
        LEADING_EDGE=1,
        TRAILING_EDGE=2, 
        FILTERED_SLIDING_WINDOW=3,
        LEADING_EDGE_ABSOLUTE=4,
        TWO_WAY_PRIOR_CONFERENCE_LATENCY_REMOVAL=5
    }
}
