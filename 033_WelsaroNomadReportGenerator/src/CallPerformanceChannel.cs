/*
 * Declares an internal channel type whose only constructor takes no arguments and sets nothing.
 */
using Welsaro.Components.TaskFramework.Channels;

namespace Welsaro.Nomad.ReportGenerator
{
    class CallPerformanceChannel
    {
        #region Constructors

        public CallPerformanceChannel()
        {


        }

        #endregion
    }
}
