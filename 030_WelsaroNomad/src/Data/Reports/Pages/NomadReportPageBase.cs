using log4net;
using SpreadsheetGear;

namespace Welsaro.Nomad.Data.Reports.Pages
{
    /// <summary>
    /// One page (worksheet) of the Nomad report: named by PageName in the report template, filled
    /// from the report's channels by OutputDataToWorkbook.
    /// </summary>
    public abstract class NomadReportPageBase
    {
        protected NomadReportPageBase(NomadReport report, bool useLocalTime)
        {
            Report = report;
            UseLocalTime = useLocalTime;
            LogTo = LogManager.GetLogger(GetType());
        }

        public NomadReport Report { get; private set; }

        /// <summary>
        /// Times are written in local time when set, else in UTC.
        /// </summary>
        public bool UseLocalTime { get; private set; }

        /// <summary>
        /// Name of the worksheet this page fills.
        /// </summary>
        public string PageName { get; protected set; }

        /// <summary>
        /// Zero-based worksheet row of each channel slot, for pages laid out a row per channel.
        /// </summary>
        protected int[] ChannelRowIndexLookup { get; set; }

        /// <summary>
        /// Zero-based worksheet column of each channel slot, for pages laid out a column per channel.
        /// </summary>
        protected int[] ChannelColumnIndexLookup { get; set; }

        protected ILog LogTo { get; private set; }

        /// <summary>
        /// Writes the page's data into its worksheet of the workbook; false when it could not.
        /// </summary>
        public abstract bool OutputDataToWorkbook(IWorkbook workbook);
    }
}
