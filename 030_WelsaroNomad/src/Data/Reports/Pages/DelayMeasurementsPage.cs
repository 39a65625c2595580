/*
 * Writes each channel's delay result messages to the Delay Measurements worksheet as stacked
 * blocks, each a header row followed by one row per result. OutputDataToWorkbook walks the
 * channels with a moving anchor cell, GetReportChannel fills a block at that anchor, and
 * GetDelayResults supplies each channel's results sorted by cycle then measurement, or reports
 * that there are none. Rows are written before the header because the header's last two cells need
 * the first result's channel indices. A missing worksheet is logged and still reported as success.
 */
using log4net;
using Welsaro.Components.Messages;
using SpreadsheetGear;
using System;
using System.Globalization;
using System.Linq;

namespace Welsaro.Nomad.Data.Reports.Pages
{
    public class DelayMeasurementsPage : NomadReportPageBase
    {
        private static readonly ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(DelayMeasurementsPage).Name));

        public DelayMeasurementsPage(NomadReport report, bool useLocalTime)
            : base(report, useLocalTime)
        {
            PageName = "Delay Measurements";
        }

        public override bool OutputDataToWorkbook(IWorkbook workbook)
        {
            var worksheet = workbook.Worksheets[PageName];
            if (worksheet == null) { LogTo.WarnFormat("Unable to locate {0} page in report template.", PageName); return true; }

            var initialRange = worksheet.Cells[0, 0]; ;

            foreach (var channel in Report.Channels)
            {
                // A channel with no delay results writes nothing and leaves the anchor in place,
                // so the next channel's block starts at the same cell; with 3 results the block
                // uses rows 0 to 3 and the anchor moves down 4 rows.
                GetReportChannel(channel, initialRange);
                // The next channel starts below this channel's header row and data rows.
                if (!GetDelayResults(channel, out var written)) initialRange = initialRange[written.Count() + 1, 0];
            }

            return true;
        }

        private static void GetReportChannel(NomadReportChannel report, IRange channelRange)
        {
            // GetDelayResults returns true when there are no results, so an empty channel leaves
            // the sheet untouched.
            if (GetDelayResults(report, out var results)) return;

            // Row 0 of the block is kept for the header; results start at row 1, and each call
            // advances rowIndex through the ref.
            var rowIndex = 1;
            uint? bIndex = null;
            // The aggregate seed is null, so the first result fixes aIndex and, through the ref,
            // bIndex; later results only add rows.
            var aIndex = results.Aggregate((uint?)null, (current, result) => GetDelayResultForAIndex(channelRange, current, result, ref bIndex, ref rowIndex));

            GetColumnsHeaders(channelRange, aIndex, bIndex);
        }

        private static void GetColumnsHeaders(IRange channelRange, uint? aIndex, uint? bIndex)
        {
            channelRange[0, 0].Value = "Date/Time";
            channelRange[0, 1].Value = "Cycle";
            channelRange[0, 2].Value = "Measurement";
            channelRange[0, 3].Value = "Source Channel";
            channelRange[0, 4].Value = "Destination Channel";
            channelRange[0, 5].Value = "Delay(s)";            
            // These cells show the 1-based channel indices taken from the first result, so source
            // 0 and record 1 show as 1 and 2; a null index converts to 0 and shows as 1.
            channelRange[0, 6].Value = Convert.ToInt16(aIndex) + 1;
            channelRange[0, 7].Value = Convert.ToInt16(bIndex) + 1;
        }

        private static uint? GetDelayResultForAIndex(IRange channelRange, uint? aIndex, DelayResultMessage result, ref uint? bIndex, ref int rowIndex)
        {
            if (aIndex == null)
            {
                aIndex = result.SourceChannelIndex;
                bIndex = result.RecordChannelIndex;
            }

            channelRange[rowIndex, 0].Value = result.Header.DateTime;
            channelRange[rowIndex, 1].Value = result.CycleNumber.ToString();
            channelRange[rowIndex, 2].Value = result.MeasurementNumber.ToString();
            channelRange[rowIndex, 3].Value = (result.SourceChannelIndex + 1).ToString();
            channelRange[rowIndex, 4].Value = (result.RecordChannelIndex + 1).ToString();
            // The millisecond delay is divided by 1000 to give seconds and formatted with the
            // invariant culture, so 250 ms is written as "0.25" with a dot separator in any
            // locale.
            channelRange[rowIndex, 5].Value = (result.DelayMS / 1000).ToString(CultureInfo.InvariantCulture);
            rowIndex++;
            return aIndex;
        }

        /// <summary>
        /// Writes the raw millisecond delay at the given row, in column 3 when the result's source
        /// matches aIndex and in column 4 otherwise.
        /// </summary>
        private static void AddChannelToChannel(IRange channelRange, uint? aIndex, DelayResultMessage result, int rowIndex)
        {
            if (result.SourceChannelIndex == aIndex)
            {
                channelRange[rowIndex, 3].Value = result.DelayMS.ToString();
            }
            else 
            {
                channelRange[rowIndex, 4].Value = result.DelayMS.ToString();
            }
        }

        private static bool GetDelayResults(NomadReportChannel report, out IOrderedEnumerable<DelayResultMessage> delayResults)
        {
            // Sorts the channel's message list in place with MessageComparer, so the new order is
            // seen by anything that reads MessageList later; the type test below compares exact
            // types, so subclasses of DelayResultMessage are not picked up.
            report.MessageList.Sort(new MessageComparer());
            
            // All the delays
            var messages = from m in report.MessageList where typeof(DelayResultMessage) == m.GetType() select m;
            
            // No delays
            if (messages.Count() <= 0)
            {
                // The return value is inverted: true means no results and a null output, and false
                // means delayResults is set.
                delayResults = null;
                return true;
            }

            // The query is deferred, so each enumeration of delayResults, such as the Count() in
            // OutputDataToWorkbook, runs the filter and ordering again over the current list.
            delayResults = from r in messages.Cast<DelayResultMessage>() orderby r.CycleNumber, r.MeasurementNumber select r;                        

            // Get the A -> B delays
            var resultsAToB = new System.Collections.Generic.List<DelayResultMessage>();

            // Get the B -> A delays
            var resultsBToA = new System.Collections.Generic.List<DelayResultMessage>();

            return false;
        }
    }
}
