/*
 * Declares the public report type used for Report.CPReport; its only constructor takes no
 * arguments and sets nothing.
 */
using Welsaro.Components.TaskFramework.Channels;

namespace Welsaro.Nomad.ReportGenerator
{
    public class CallPerformanceReport
    {
        #region Constructors

        public CallPerformanceReport()
        {


        }

        #endregion
    }
}
