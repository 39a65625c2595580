/*
 * Looks up the Delay Performance Summary worksheet and, for each channel, splits its delay result
 * messages by direction, taking the first result's source channel as side A. When a channel has no
 * results from the other side, column 3 of rows 7 to 13 is blanked and each of those rows is
 * merged with column 2. GetStdDev computes the population standard deviation of a list of delays.
 */
using log4net;
using Welsaro.Components.Messages;
using SpreadsheetGear;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsaro.Nomad.Data.Reports.Pages
{
    public class DelayPerformancePage : NomadReportPageBase
    {
        private static readonly ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(DelayPerformancePage).Name));

        public DelayPerformancePage(NomadReport report, bool useLocalTime)
            : base(report, useLocalTime)
        {
            PageName = "Delay Performance Summary";
        }

        public override bool OutputDataToWorkbook(IWorkbook workbook)
        {
            var worksheet = workbook.Worksheets[PageName];
            if (worksheet == null) { LogTo.WarnFormat("Unable to locate {0} page in report template.", PageName); return true; }

            var initialRange = worksheet.Cells[0, 0]; ;

            // initialRange never moves, so every channel works on the same cells, counted from the
            // sheet's top-left corner.
            foreach (var channel in Report.Channels)
            {
                // Collect and sort results
                channel.MessageList.Sort(new MessageComparer());

                // Collect results
                var messages = from m in channel.MessageList where typeof(DelayResultMessage) == m.GetType() select m;                                

                if (messages.Count() > 0)
                {
                    // Process results
                    var results = from r in messages.Cast<DelayResultMessage>() select r;

                    List<DelayResultMessage> resultsTx = new List<DelayResultMessage>();
                    List<DelayResultMessage> resultsRx = new List<DelayResultMessage>();

                    uint? indexA = null;
                    
                    foreach (DelayResultMessage result in results)
                    {
                        // The first result fixes side A; results whose source matches it go to
                        // resultsTx and all others go to resultsRx.
                        if (indexA == null)
                        {
                            indexA = result.SourceChannelIndex;
                            var indexB = result.RecordChannelIndex;
                        }

                        // One direction to the other
                        if (result.SourceChannelIndex == indexA)
                        {
                            resultsTx.Add(result);
                        }
                        else
                        {
                            resultsRx.Add(result);
                        }
                    }

                    // With no results from the other side, column 3 is emptied for rows 7 to 13
                    // and each row's columns 2 and 3 are merged into one cell.
                    if (resultsRx.Count <= 0)
                    {
                        try
                        {
                             initialRange[7, 3].Value = string.Empty;
                             for (int i = 7; i < 14; i++)
                             {
                                 initialRange[i, 3].Value = string.Empty;
                                 // The four-argument indexer selects row i from column 2 to column
                                 // 3.
                                 initialRange[i, 2, i, 3].Merge();
                             }
                        }
                        catch (Exception e)
                        {
                            // Any error while clearing or merging is logged, and the remaining
                            // channels are still processed.
                            LogTo.Error("exception", e);
                        }
                    }
                }
            }            

            return true;
        }
        
        private double GetStdDev(List<DelayResultMessage> results)
        {
            // An empty list returns 0 instead of dividing by zero.
            if (results.Count <= 0) return 0;

            float average = 0;
            double totalDifferaceSquared = 0;            

            average = results.Average(r => r.DelayMS);

            // Calculate std dev
            foreach (DelayResultMessage result in results)
            {                
                totalDifferaceSquared += Math.Pow(result.DelayMS - average, 2);
            }

            // Divides by the count, not count minus one, and rounds to 4 places; for delays 10 and
            // 20 the mean is 15, the squared differences sum to 50, and 50 / 2 = 25 gives a result
            // of 5.
            return Math.Round(Math.Sqrt(totalDifferaceSquared / results.Count),4);            
        }
    }
}
