/*
 * Lists the delay measurement methods: sliding window, leading edge and trailing edge.
 */
namespace Welsaro.Components.Tasks.Delay.Model
{
    internal enum MeasurementMethod
    {
        SlidingWindow,
        LeadingEdge,
        TrailingEdge,
    };
}
