/*
 * Builds the MOS data sheet of a report workbook. It collects MOS score, user-event and
 * call-record messages from the report's channels into rows keyed by timestamp, then writes them
 * into the worksheet named by PageName. CreateRows does all collection and clean-up one channel at
 * a time: scores first, then event text over downlink values, then OFFHOOK/ONHOOK markers in
 * uplink values, then blanking of rows lying between an ONHOOK and the next OFFHOOK. It returns
 * the rows sorted by time. OutputDataToWorkbook then picks a local-only writer or one of two
 * remote writers, and every channel value written goes through SetMosValue, which reads the debug
 * settings that the constructor initializes.
 */
using Welsaro.Nomad.Data.Reports;
using Welsaro.Components.Messages;
using SpreadsheetGear;
using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.DatumBase.WorkOrderModels;
using Miroria.Components.Shared;

namespace Welsaro.Nomad.Data.Reports.Pages
{
    /// <summary>
    /// Class to create Call Quality Data detail output
    /// </summary>
    /// <remarks>DE15101 - added a new data entry page panel for MOS data display, maintaining them in user-legible "pass/fail/silence/same".
    /// </remarks>
    public class MosDataEntryPage : NomadReportPageBase
    {
        /// <summary>
        /// Marker put in a channel's uplink value for the row whose 10-second window holds a call
        /// record's start time. GetRowsBetweenHookEvents ends a collected stretch at it, and
        /// clean-up keeps it even though it is not a number.
        /// </summary>
        private const string OFFHOOK_TEXT = "OFFHOOK";
        /// <summary>
        /// Marker put in a channel's uplink value for the row whose window holds a call record's
        /// end time; GetRowsBetweenHookEvents starts collecting rows at it.
        /// </summary>
        private const string ONHOOK_TEXT = "ONHOOK";

        /// <summary>
        /// Column offsets used through the anchor range: the timestamp is always written, while
        /// latitude (1) and longitude (2) are written only when the row's GPS fix is valid.
        /// </summary>
        private const int DATE_TIME_COLUMN_INDEX = 0;
        private const int Y_COORD_COLUMN_INDEX = 1;
        private const int X_COORD_COLUMN_INDEX = 2;

        /// <summary>
        /// Columns 3 to 8 hold channels 1 to 6 of the local downlink block. The local-only writer
        /// fills them from DL values; the remote writers may also fill them from UL values (see
        /// SetMosValuesDownlink).
        /// </summary>
        private const int CH_1_DOWNLINK_INDEX = 3;
        private const int CH_2_DOWNLINK_INDEX = 4;
        private const int CH_3_DOWNLINK_INDEX = 5;
        private const int CH_4_DOWNLINK_INDEX = 6;
        private const int CH_5_DOWNLINK_INDEX = 7;
        private const int CH_6_DOWNLINK_INDEX = 8;

        /// <summary>
        /// Columns 9 to 14 are the local uplink block for channels 1 to 6, filled in the same
        /// pattern as the downlink block.
        /// </summary>
        private const int CH_1_UPLINK_INDEX = 9;
        private const int CH_2_UPLINK_INDEX = 10;
        private const int CH_3_UPLINK_INDEX = 11;
        private const int CH_4_UPLINK_INDEX = 12;
        private const int CH_5_UPLINK_INDEX = 13;
        private const int CH_6_UPLINK_INDEX = 14;

        /// <summary>
        /// Columns 15 to 20 are written only by the remote writers, and always together with the
        /// local uplink column of the same channel, with the same value.
        /// </summary>
        private const int CH_1_DOWNLINK_INDEX_REMOTE = 15;
        private const int CH_2_DOWNLINK_INDEX_REMOTE = 16;
        private const int CH_3_DOWNLINK_INDEX_REMOTE = 17;
        private const int CH_4_DOWNLINK_INDEX_REMOTE = 18;
        private const int CH_5_DOWNLINK_INDEX_REMOTE = 19;
        private const int CH_6_DOWNLINK_INDEX_REMOTE = 20;

        /// <summary>
        /// Columns 21 to 26 pair with the local downlink columns in the same way: in the remote
        /// layouts, whatever lands in column 3 also lands in column 21, and so on.
        /// </summary>
        private const int CH_1_UPLINK_INDEX_REMOTE = 21;
        private const int CH_2_UPLINK_INDEX_REMOTE = 22;
        private const int CH_3_UPLINK_INDEX_REMOTE = 23;
        private const int CH_4_UPLINK_INDEX_REMOTE = 24;
        private const int CH_5_UPLINK_INDEX_REMOTE = 25;
        private const int CH_6_UPLINK_INDEX_REMOTE = 26;

        /// <summary>
        /// Initializes a new instance of the MosDataEntryPage class
        /// </summary>
        /// <param name="report">The Nomad Report Object</param>
        /// <param name="useLocalTime">Should the report use local time? true = yes/ false = no</param>
        public MosDataEntryPage(NomadReport report, bool useLocalTime) : base(report, useLocalTime)
        {
            // This name is also the worksheet name OutputDataToWorkbook looks up; a workbook
            // without a sheet by this name gets nothing written.
            this.PageName = "VQ_MOSData";
            // SetMosValue reads SharedCompnentInfo.Instance.DebugModeSetting on every write, so
            // the debug settings are initialized here, before any output can run.
            SharedCompnentInfo.Instance.InitializeDebugMode();
        }

        /// <summary>
        /// Method for Outputting data to the Call Quality Data Detail Page
        /// </summary>
        /// <param name="workbook">Nomad Report Worksheet</param>
        /// <returns>bool value</returns>
        public override bool OutputDataToWorkbook(IWorkbook workbook)
        {
            // Row offset of the first data row. It is passed by value to FillPageData; the remote
            // writers keep their own counters, which also start at 1.
            int rowIndex = 1;

            // if the worksheet does not exist, return.
            // This checks prevents a crash when a worksheet doesn't exist during a RunWorkbook(Quote) + Save  operation in
            // the ReportEditModuleManager.
            var worksheet = workbook.Worksheets[this.PageName];

            if (worksheet == null)
            {
                return true;
            }

            // Only the first channel that has a task type decides the layout, and the other
            // channels' task types are never consulted. With no typed channel, nothing is written.
            var _channel = this.Report.Channels.Where(x => x.TaskType != null).FirstOrDefault();
            if (_channel == null)
            {
                return true;
            }

            // AQ_MOBILE and AQ_BASE select the VQ remote layout; the comparison is exact and
            // case-sensitive.
            var aqBaseDetailed = _channel.TaskType == "AQ_MOBILE" ||
                                 _channel.TaskType == "AQ_BASE";

            // CPMO2MTVQ and CPMT2MOVQ select the CP remote layout, which swaps uplink and downlink
            // values for remote rows.
            var cpmo2mtvq = _channel.TaskType == "CPMO2MTVQ" ||
                            _channel.TaskType == "CPMT2MOVQ";

            // Anchor range at row 1, column 0; every writer addresses cells as
            // channelRange[rowIndex, column] through it rather than through worksheet.Cells.
            var rowRange = worksheet.Cells[rowIndex, DATE_TIME_COLUMN_INDEX];

            // The rows arrive sorted by timestamp, with hook-interval data already cleaned.
            var rows = CreateRows();
            if (rows.Count > 0)
            {
                // A row channel index of 1000 or more marks data from a remote channel. Without
                // any such row, each row goes to its own sheet row and only the local columns are
                // used.
                if (!rows.Where(m => m.ChannelIndex >= 1000).Any())
                {
                    FillPageData(rows, rowRange, rowIndex, worksheet);
                    return true;
                }                
                else if (aqBaseDetailed)
                {
                    // VQ layout: remote rows keep their natural direction, DL values into the
                    // downlink columns and UL values into the uplink columns.
                    FillData4RemoteVQ(rows, rowRange, worksheet);
                    return true;
                }
                else if (cpmo2mtvq)
                {
                    // CP layout: remote rows' UL values go into the downlink columns and their DL
                    // values into the uplink columns.
                    FillData4RemoteCP(rows, rowRange);
                }
                else
                {
                    // Remote data with any other task type leaves the sheet unwritten.
                    return true;
                }
            }

            // Reached when there are no rows or after the CP writer; the method returns true on
            // every path.
            return true;
        }

        /// <summary>
        /// Merges rows by timestamp: every row in a timestamp group is written to the same sheet
        /// row, so local and remote channels measured at the same moment share one line. Within a
        /// group, later rows overwrite the date and GPS cells. Channel cells are overwritten only
        /// when the later value is non-empty, because SetMosValue skips empty text.
        /// </summary>
        private void FillData4RemoteCP(List<MosDataRow> rows, IRange channelRange)
        {
            int rowIndex = 1;


            // GroupBy keeps groups in order of first appearance, which is ascending time because
            // CreateRows sorts its result, and keeps rows within a group in list order.
            var groupedByTime = rows.GroupBy(m => m.TimeStampUTC);
            foreach (var timeSlot in groupedByTime)
            {
                foreach (var row in timeSlot)
                {
                    if (this.UseLocalTime)
                    {
                        // Timestamps are stored in UTC and are converted only when the report asks
                        // for local time.
                        channelRange[rowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC.ToLocalTime();
                    }
                    else
                    {
                        channelRange[rowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC;
                    }

                    // Without a valid fix the coordinate cells are not written, so another row in
                    // the same group may still supply them.
                    if (row.IsGPSValid)
                    {
                        channelRange[rowIndex, Y_COORD_COLUMN_INDEX].Value = row.Lat;
                        channelRange[rowIndex, X_COORD_COLUMN_INDEX].Value = row.Lon;
                    }

                    // The task type tag decides which of a remote row's values land in which
                    // block; for local rows (index below 6) it makes no difference.
                    SetMosValuesDownlink(channelRange, rowIndex, row, "CP");
                    SetMosValuesUplink(channelRange, rowIndex, row, "CP");
                }
                // Advances once per timestamp group, not once per row. For example, rows at t=0 s
                // (channel 0), t=0 s (channel 1000) and t=10 s fill sheet rows 1, 1 and 2.
                rowIndex++;
            }
        }

        /// <summary>
        /// Fills the local downlink block and its paired remote uplink block for one row. Local
        /// rows (index 0 to 5) supply their DL values; remote rows (index 1000 or more) supply UL
        /// values under CP and DL values under VQ. Indexes 6 to 999, and a remote row with any
        /// other tag, write nothing. Under CP, a row for channel 1002 with Ch3UL 3.8 puts 3.8 into
        /// columns 5 and 23.
        /// </summary>
        private static void SetMosValuesDownlink(IRange channelRange, int rowIndex, MosDataRow row, string tasktype)
        {
            if (row.ChannelIndex < 6)
            {
                SetUplinkDownlink(channelRange, CH_1_DOWNLINK_INDEX, CH_1_UPLINK_INDEX_REMOTE, rowIndex, row.Ch1DL);
                SetUplinkDownlink(channelRange, CH_2_DOWNLINK_INDEX, CH_2_UPLINK_INDEX_REMOTE, rowIndex, row.Ch2DL);
                SetUplinkDownlink(channelRange, CH_3_DOWNLINK_INDEX, CH_3_UPLINK_INDEX_REMOTE, rowIndex, row.Ch3DL);
                SetUplinkDownlink(channelRange, CH_4_DOWNLINK_INDEX, CH_4_UPLINK_INDEX_REMOTE, rowIndex, row.Ch4DL);
                SetUplinkDownlink(channelRange, CH_5_DOWNLINK_INDEX, CH_5_UPLINK_INDEX_REMOTE, rowIndex, row.Ch5DL);
                SetUplinkDownlink(channelRange, CH_6_DOWNLINK_INDEX, CH_6_UPLINK_INDEX_REMOTE, rowIndex, row.Ch6DL);
            }
            // Remote rows under CP send their uplink values into the downlink columns.
            // SetMosValuesUplink mirrors this by putting their DL values into the uplink columns.
            if (row.ChannelIndex >= 1000 && tasktype == "CP")
            {
                SetUplinkDownlink(channelRange, CH_1_DOWNLINK_INDEX, CH_1_UPLINK_INDEX_REMOTE, rowIndex, row.Ch1UL);
                SetUplinkDownlink(channelRange, CH_2_DOWNLINK_INDEX, CH_2_UPLINK_INDEX_REMOTE, rowIndex, row.Ch2UL);
                SetUplinkDownlink(channelRange, CH_3_DOWNLINK_INDEX, CH_3_UPLINK_INDEX_REMOTE, rowIndex, row.Ch3UL);
                SetUplinkDownlink(channelRange, CH_4_DOWNLINK_INDEX, CH_4_UPLINK_INDEX_REMOTE, rowIndex, row.Ch4UL);
                SetUplinkDownlink(channelRange, CH_5_DOWNLINK_INDEX, CH_5_UPLINK_INDEX_REMOTE, rowIndex, row.Ch5UL);
                SetUplinkDownlink(channelRange, CH_6_DOWNLINK_INDEX, CH_6_UPLINK_INDEX_REMOTE, rowIndex, row.Ch6UL);
            }
            else if (row.ChannelIndex >= 1000 && tasktype == "VQ")
            {
                SetUplinkDownlink(channelRange, CH_1_DOWNLINK_INDEX, CH_1_UPLINK_INDEX_REMOTE, rowIndex, row.Ch1DL);
                SetUplinkDownlink(channelRange, CH_2_DOWNLINK_INDEX, CH_2_UPLINK_INDEX_REMOTE, rowIndex, row.Ch2DL);
                SetUplinkDownlink(channelRange, CH_3_DOWNLINK_INDEX, CH_3_UPLINK_INDEX_REMOTE, rowIndex, row.Ch3DL);
                SetUplinkDownlink(channelRange, CH_4_DOWNLINK_INDEX, CH_4_UPLINK_INDEX_REMOTE, rowIndex, row.Ch4DL);
                SetUplinkDownlink(channelRange, CH_5_DOWNLINK_INDEX, CH_5_UPLINK_INDEX_REMOTE, rowIndex, row.Ch5DL);
                SetUplinkDownlink(channelRange, CH_6_DOWNLINK_INDEX, CH_6_UPLINK_INDEX_REMOTE, rowIndex, row.Ch6DL);
            }
        }

        /// <summary>
        /// Counterpart for the local uplink block (9 to 14) and the paired remote downlink block
        /// (15 to 20), using the same selection: local rows give UL, remote CP rows give DL and
        /// remote VQ rows give UL. Continuing the example, channel 1002 with Ch3DL 4.1 under CP
        /// puts 4.1 into columns 11 and 17.
        /// </summary>
        private static void SetMosValuesUplink(IRange channelRange, int rowIndex, MosDataRow row, string tasktype)
        {
            if (row.ChannelIndex < 6)
            {
                SetUplinkDownlink(channelRange, CH_1_UPLINK_INDEX, CH_1_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch1UL);
                SetUplinkDownlink(channelRange, CH_2_UPLINK_INDEX, CH_2_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch2UL);
                SetUplinkDownlink(channelRange, CH_3_UPLINK_INDEX, CH_3_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch3UL);
                SetUplinkDownlink(channelRange, CH_4_UPLINK_INDEX, CH_4_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch4UL);
                SetUplinkDownlink(channelRange, CH_5_UPLINK_INDEX, CH_5_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch5UL);
                SetUplinkDownlink(channelRange, CH_6_UPLINK_INDEX, CH_6_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch6UL);
            }
            if (row.ChannelIndex >= 1000 && tasktype == "CP")
            {
                SetUplinkDownlink(channelRange, CH_1_UPLINK_INDEX, CH_1_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch1DL);
                SetUplinkDownlink(channelRange, CH_2_UPLINK_INDEX, CH_2_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch2DL);
                SetUplinkDownlink(channelRange, CH_3_UPLINK_INDEX, CH_3_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch3DL);
                SetUplinkDownlink(channelRange, CH_4_UPLINK_INDEX, CH_4_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch4DL);
                SetUplinkDownlink(channelRange, CH_5_UPLINK_INDEX, CH_5_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch5DL);
                SetUplinkDownlink(channelRange, CH_6_UPLINK_INDEX, CH_6_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch6DL);
            }
            else if (row.ChannelIndex >= 1000 && tasktype == "VQ")
            {
                SetUplinkDownlink(channelRange, CH_1_UPLINK_INDEX, CH_1_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch1UL);
                SetUplinkDownlink(channelRange, CH_2_UPLINK_INDEX, CH_2_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch2UL);
                SetUplinkDownlink(channelRange, CH_3_UPLINK_INDEX, CH_3_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch3UL);
                SetUplinkDownlink(channelRange, CH_4_UPLINK_INDEX, CH_4_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch4UL);
                SetUplinkDownlink(channelRange, CH_5_UPLINK_INDEX, CH_5_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch5UL);
                SetUplinkDownlink(channelRange, CH_6_UPLINK_INDEX, CH_6_DOWNLINK_INDEX_REMOTE, rowIndex, row.Ch6UL);
            }
        }

        /// <summary>
        /// Writes one value to two columns, the remote-block column first and then the local-block
        /// column. The parameter names follow the downlink call; SetMosValuesUplink passes a local
        /// uplink column and a remote downlink column in the same slots.
        /// </summary>
        private static void SetUplinkDownlink(IRange channelRange, int downlinkIndex, int uplinkIndexRemote,
            int rowIndex, object mosValue)
        {
            SetMosValue(channelRange, uplinkIndexRemote, rowIndex, mosValue);
            SetMosValue(channelRange, downlinkIndex, rowIndex, mosValue);
        }

        /// <summary>
        /// Writes one channel value. Empty text is skipped, so channels no message filled, and
        /// values blanked during clean-up, leave the cell as it is. Text that contains 1.007
        /// anywhere, or equals NA, is written as the text NA when ChangeToNAForMagicMos is on, and
        /// otherwise as the number 1.007; with the setting off, both 1.0072 and NA become 1.007.
        /// Anything else, whether a number or a label such as SILENCE, is written unchanged.
        /// </summary>
        private static void SetMosValue(IRange channelRange, int index, int rowIndex, object mosValue)
        {
            if (!String.IsNullOrEmpty(mosValue.ToString()))
            {
                if (mosValue.ToString().Contains("1.007") || mosValue.ToString() == "NA")
                {
                    if (SharedCompnentInfo.Instance.DebugModeSetting.ChangeToNAForMagicMos)
                    {
                        channelRange[rowIndex, index].Value = "NA";
                    }
                    else
                    {
                        channelRange[rowIndex, index].Value = 1.007;
                    }
                }
                else
                {
                    channelRange[rowIndex, index].Value = mosValue;
                }

            }
        }

        /// <summary>
        /// Same timestamp-grouped merge as the CP writer, but with the VQ tag, so remote rows keep
        /// DL in the downlink columns and UL in the uplink columns.
        /// </summary>
        private void FillData4RemoteVQ(List<MosDataRow> rows, IRange channelRange, IWorksheet worksheet)
        {
            int rowIndex = 1;


            var groupedByTime = rows.GroupBy(m => m.TimeStampUTC);
            foreach (var timeSlot in groupedByTime)
            {
                foreach (var row in timeSlot)
                {
                    if (this.UseLocalTime)
                    {
                        channelRange[rowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC.ToLocalTime();
                    }
                    else
                    {
                        channelRange[rowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC;
                    }

                    if (row.IsGPSValid)
                    {
                        channelRange[rowIndex, Y_COORD_COLUMN_INDEX].Value = row.Lat;
                        channelRange[rowIndex, X_COORD_COLUMN_INDEX].Value = row.Lon;
                    }

                    SetMosValuesDownlink(channelRange, rowIndex, row, "VQ");
                    SetMosValuesUplink(channelRange, rowIndex, row, "VQ");
                }
                // One sheet row per timestamp group, as in the CP writer.
                rowIndex++;
            }

            // Auto-fit runs once, after every group is written, so the column widths reflect the
            // final contents.
            worksheet.Cells.Columns.AutoFit();
        }

        /// <summary>
        /// Local-only layout: one sheet row per MosDataRow in list order, starting at the given
        /// rowIndex, with no grouping. CreateRows has already merged local channels that share a
        /// timestamp into a single row, so each sheet row carries all six channels for that moment.
        /// </summary>
        private bool FillPageData(List<MosDataRow> rows, IRange channelRange, int rowIndex, IWorksheet worksheet)
        {
            foreach (var row in rows)
            {
                if (this.UseLocalTime)
                {
                    channelRange[rowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC.ToLocalTime();
                }
                else
                {
                    channelRange[rowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC;
                }

                // Without a valid fix, the two coordinate cells of this sheet row are not written.
                if (row.IsGPSValid)
                {
                    channelRange[rowIndex, Y_COORD_COLUMN_INDEX].Value = row.Lat;
                    channelRange[rowIndex, X_COORD_COLUMN_INDEX].Value = row.Lon;
                }

                FillUplinkDownlink(channelRange, rowIndex, row);

                rowIndex++;
            }

            // Auto-fit runs after the loop so it sees every written cell.
            worksheet.Cells.Columns.AutoFit();
            return true;
        }

        /// <summary>
        /// Maps the row's six DL values to columns 3 to 8 and its six UL values to columns 9 to 14;
        /// this layout leaves the remote blocks untouched.
        /// </summary>
        private static void FillUplinkDownlink(IRange channelRange, int rowIndex, MosDataRow row)
        {
            SetMosValue(channelRange, CH_1_DOWNLINK_INDEX, rowIndex, row.Ch1DL);
            SetMosValue(channelRange, CH_2_DOWNLINK_INDEX, rowIndex, row.Ch2DL);
            SetMosValue(channelRange, CH_3_DOWNLINK_INDEX, rowIndex, row.Ch3DL);
            SetMosValue(channelRange, CH_4_DOWNLINK_INDEX, rowIndex, row.Ch4DL);
            SetMosValue(channelRange, CH_5_DOWNLINK_INDEX, rowIndex, row.Ch5DL);
            SetMosValue(channelRange, CH_6_DOWNLINK_INDEX, rowIndex, row.Ch6DL);
            SetMosValue(channelRange, CH_1_UPLINK_INDEX, rowIndex, row.Ch1UL);
            SetMosValue(channelRange, CH_2_UPLINK_INDEX, rowIndex, row.Ch2UL);
            SetMosValue(channelRange, CH_3_UPLINK_INDEX, rowIndex, row.Ch3UL);
            SetMosValue(channelRange, CH_4_UPLINK_INDEX, rowIndex, row.Ch4UL);
            SetMosValue(channelRange, CH_5_UPLINK_INDEX, rowIndex, row.Ch5UL);
            SetMosValue(channelRange, CH_6_UPLINK_INDEX, rowIndex, row.Ch6UL);
        }

        /// <summary>
        /// For each channel, runs in order a score pass, an event pass, and a call-record pass with
        /// clean-up; each pass works on rows made by earlier passes and earlier channels. Without
        /// remote channels, all channels share rows keyed by timestamp; with any remote channel,
        /// each channel keeps its own rows keyed by timestamp and channel index, and the remote
        /// writers merge them later.
        /// </summary>
        private List<MosDataRow> CreateRows()
        {
            List<MosDataRow> rows = new List<MosDataRow>();

            // Computed once over all channels, including those with no messages, so a single
            // remote channel switches every channel to separate rows.
            var hasRemoteMessages = Report.Channels.Where(m => m.ChannelIndex >= 1000 ).Any();
            // Add Rows for each discrete message to the row, fill each
            //  cell with the appropriate values from the message
            foreach (var channel in Report.Channels.Where(m => m.MessageList != null && m.MessageList.Count > 0))
            {
                // Output Score Messages
                foreach (MOSSummaryResultBaseMessage aqMessage in channel.MessageList.Where(m => m is MOSSummaryResultBaseMessage))
                {
                    MosDataRow newRow;
                    if (hasRemoteMessages)
                    {
                        // Per-channel lookup: a remote channel and a local one reporting the same
                        // timestamp get separate rows.
                        newRow = rows.FirstOrDefault(m => m.TimeStampUTC == ((MOSResultBaseMessage)aqMessage).TimeStampUTC &&
                        (m.ChannelIndex == channel.ChannelIndex));
                    }
                    else
                    {
                        // Shared lookup: for example, channel 0 and channel 2 both reporting at
                        // t=0 s fill Ch1 and Ch3 of one row.
                        newRow = rows.FirstOrDefault(m => m.TimeStampUTC == ((MOSResultBaseMessage)aqMessage).TimeStampUTC);
                    }
                    
                    if (newRow == null)
                    {
                        // A new row takes its time, cycle and GPS fields from the message that
                        // creates it; later messages merged into the row do not change them.
                        newRow = new MosDataRow(((MOSResultBaseMessage)aqMessage).TimeStampUTC,
                            ((MOSResultBaseMessage)aqMessage).CycleNumber,
                            aqMessage.Header.IsGPSValid,
                            aqMessage.Header.GPSLat,
                            aqMessage.Header.GPSLon);
                        // Channel index comes from the message header. The writers use it to
                        // choose local or remote handling, and without remote channels a shared
                        // row keeps the index of whichever channel created it.
                        newRow.ChannelIndex = aqMessage.Header.ChannelIndex;

                        rows.Add(newRow); 
                    }

                    //Change MOS score to output English word in the Nomad Report data detail worksheet.
                    //Hack to make sure that the OUT file's detail sheet (MOS) shows the silence/number when configured  .
                    var classification = ((MOSResultBaseMessage)aqMessage).Classification;
                    // Modulo 1000 maps remote indexes 1000 to 1005 onto the same slots as local 0
                    // to 5, so Ch1 to Ch6 hold either kind; any other remainder is ignored. A
                    // later message for the same row and direction overwrites the earlier value.
                    switch (channel.ChannelIndex % 1000)
                    {
                        case 0:
                            // A downlink result is the numeric score when the classification is
                            // Normal; otherwise it is the upper-cased classification name.
                            if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Downlink)
                            {
                                if (classification == AudioClassification.Normal)
                                {
                                    newRow.Ch1DL = ((MOSResultBaseMessage)aqMessage).Score;
                                }
                                else
                                {
                                    // The classification's enum member name in capitals replaces
                                    // the score, so a non-Normal downlink result shows as a word
                                    // rather than a number.
                                    newRow.Ch1DL =
                                        Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                }
                            }
                            else if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Uplink)
                            {
                                // Uplink tests the raw score before the classification: 0 becomes
                                // SILENCE and -1 becomes NULL whatever the classification is, and
                                // only other scores go through the Normal test. For example, score
                                // 0 classified Normal still shows SILENCE.
                                if (((MOSResultBaseMessage) aqMessage).Score.Equals(0)) {
                                    newRow.Ch1UL = "SILENCE";
                                } else if (((MOSResultBaseMessage) aqMessage).Score.Equals(-1)) {
                                    newRow.Ch1UL = "NULL";
                                }
                                else
                                {
                                    if (classification == AudioClassification.Normal)
                                    {
                                        newRow.Ch1UL = ((MOSResultBaseMessage) aqMessage).Score;
                                    }
                                    else
                                    {
                                        newRow.Ch1UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                }
                            }
                            break;
                        // Same rules as case 0, applied to channel slot 2.
                        case 1:
                            if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Downlink)
                            {
                                if (classification == AudioClassification.Normal)
                                {
                                    newRow.Ch2DL = ((MOSResultBaseMessage)aqMessage).Score;
                                }
                                else
                                {
                                    newRow.Ch2DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                }
                            }
                            else if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Uplink)
                            {
                                 if (((MOSResultBaseMessage) aqMessage).Score.Equals(0)) {
                                    newRow.Ch2UL = "SILENCE";
                                } else if (((MOSResultBaseMessage) aqMessage).Score.Equals(-1)) {
                                    newRow.Ch2UL = "NULL";
                                }
                                else
                                {
                                    if (classification == AudioClassification.Normal)
                                    {
                                        newRow.Ch2UL = ((MOSResultBaseMessage) aqMessage).Score;
                                    }
                                    else
                                    {
                                        newRow.Ch2UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                }
                            }
                            break;
                        // Same rules as case 0, applied to channel slot 3.
                        case 2:
                            if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Downlink)
                            {
                                if (classification == AudioClassification.Normal)
                                {
                                    newRow.Ch3DL = ((MOSResultBaseMessage)aqMessage).Score;
                                }
                                else
                                {
                                    newRow.Ch3DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                }
                            }
                            else if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Uplink)
                            {
                                if (((MOSResultBaseMessage) aqMessage).Score.Equals(0)) {
                                    newRow.Ch3UL = "SILENCE";
                                } else if (((MOSResultBaseMessage) aqMessage).Score.Equals(-1)) {
                                    newRow.Ch3UL = "NULL";
                                }
                                else
                                {
                                    if (classification == AudioClassification.Normal)
                                    {
                                        newRow.Ch3UL = ((MOSResultBaseMessage) aqMessage).Score;
                                    }
                                    else
                                    {
                                        newRow.Ch3UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                }
                            }
                            break;
                        // Same rules as case 0, applied to channel slot 4.
                        case 3:
                            if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Downlink)
                            {
                                if (classification == AudioClassification.Normal)
                                {
                                    newRow.Ch4DL = ((MOSResultBaseMessage)aqMessage).Score;
                                }
                                else
                                {
                                    newRow.Ch4DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                }
                            }
                            else if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Uplink)
                            {
                                if (((MOSResultBaseMessage) aqMessage).Score.Equals(0)) {
                                    newRow.Ch4UL = "SILENCE";
                                } else if (((MOSResultBaseMessage) aqMessage).Score.Equals(-1)) {
                                    newRow.Ch4UL = "NULL";
                                }
                                else
                                {
                                    if (classification == AudioClassification.Normal)
                                    {
                                        newRow.Ch4UL = ((MOSResultBaseMessage) aqMessage).Score;
                                    }
                                    else
                                    {
                                        newRow.Ch4UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                }
                            }
                            break;
                        // Same rules as case 0, applied to channel slot 5.
                        case 4:
                            if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Downlink)
                            {
                                if (classification == AudioClassification.Normal)
                                {
                                    newRow.Ch5DL = ((MOSResultBaseMessage)aqMessage).Score;
                                }
                                else
                                {
                                    newRow.Ch5DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                }
                            }
                            else if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Uplink)
                            {
                                if (((MOSResultBaseMessage) aqMessage).Score.Equals(0)) {
                                    newRow.Ch5UL = "SILENCE";
                                } else if (((MOSResultBaseMessage) aqMessage).Score.Equals(-1)) {
                                    newRow.Ch5UL = "NULL";
                                }
                                else
                                {
                                    if (classification == AudioClassification.Normal)
                                    {
                                        newRow.Ch5UL = ((MOSResultBaseMessage) aqMessage).Score;
                                    }
                                    else
                                    {
                                        newRow.Ch5UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                }
                            }
                            break;
                        // Same rules as case 0, applied to channel slot 6.
                        case 5:
                            if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Downlink)
                            {
                                if (classification == AudioClassification.Normal)
                                {
                                    newRow.Ch6DL = ((MOSResultBaseMessage)aqMessage).Score;
                                }
                                else
                                {
                                    newRow.Ch6DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                }
                            }
                            else if (((MOSResultBaseMessage)aqMessage).TransferDirection == AudioTransferDirection.Uplink)
                            {
                                if (((MOSResultBaseMessage) aqMessage).Score.Equals(0)) {
                                    newRow.Ch6UL = "SILENCE";
                                } else if (((MOSResultBaseMessage) aqMessage).Score.Equals(-1)) {
                                    newRow.Ch6UL = "NULL";
                                }
                                else
                                {
                                    if (classification == AudioClassification.Normal)
                                    {
                                        newRow.Ch6UL = ((MOSResultBaseMessage) aqMessage).Score;
                                    }
                                    else
                                    {
                                        newRow.Ch6UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                }
                            }
                            break;
                    }
                }

                // Output Event Messages
                // Event messages will only be set when the Task Type is AQ_MOBILE_DETAILED or QT_MOBILE_DETAILED
                // We aren't checking the task type at this point.
                var eventMessages = channel.MessageList.Where(m => m is UserEventMessage).Cast<UserEventMessage>();
                if (eventMessages.Count() > 0)
                {
                    foreach (var eventMessage in eventMessages)
                    {
                        // Searches every row built so far, of any channel, and takes the last one
                        // whose cycle equals the event's item id and whose timestamp matches
                        // exactly. Events with no such row are dropped.
                        MosDataRow aqDetailNomadInfo = rows.LastOrDefault(m => m.Cycle == eventMessage.ItemID &&
                                                                               m.TimeStampUTC ==
                                                                               eventMessage.TimeStampUTC);
                        if (aqDetailNomadInfo != null)
                        {
                            string eventMessageString = eventMessage.Message;
                            // DELETED events are skipped; any other text replaces whatever score
                            // or label the downlink value held.
                            if (eventMessageString != "DELETED")
                            {
                                // Unlike the score pass, this switch lists exact indexes, so only
                                // channels 0 to 5 and 1000 to 1005 receive event text.
                                switch (channel.ChannelIndex)
                                {
                                    case 0:
                                    case 1000:
                                        aqDetailNomadInfo.Ch1DL = eventMessageString;
                                        break;
                                    case 1:
                                    case 1001:
                                        aqDetailNomadInfo.Ch2DL = eventMessageString;
                                        break;
                                    case 2:
                                    case 1002:
                                        aqDetailNomadInfo.Ch3DL = eventMessageString;
                                        break;
                                    case 3:
                                    case 1003:
                                        aqDetailNomadInfo.Ch4DL = eventMessageString;
                                        break;
                                    case 4:
                                    case 1004:
                                        aqDetailNomadInfo.Ch5DL = eventMessageString;
                                        break;
                                    case 5:
                                    case 1005:
                                        aqDetailNomadInfo.Ch6DL = eventMessageString;
                                        break;
                                }
                            }
                        }
                    }
                }
                // Output CDRResultMessage type, indicates an OnHook or an OffHook
                var cdrMessages = channel.MessageList.Where(m => m is CDRResultMessage).Cast<CDRResultMessage>();
                // Sorted by start time so markers are placed call by call in time order; a later
                // call can overwrite a marker an earlier call set in the same row.
                cdrMessages = cdrMessages.OrderBy(m => m.StartTimeUTC);
                if (cdrMessages.Count() > 0)
                {
                    // With remote channels, rows are kept per channel, so only this channel's rows are searched.
                    var channelRows = hasRemoteMessages
                        ? rows.Where(m => m.ChannelIndex == channel.ChannelIndex).ToList()
                        : rows;
                    foreach (var cdrMessage in cdrMessages)
                    {
                        // Each call maps to at most two rows: the one whose window holds its start
                        // gets OFFHOOK and the one holding its end gets ONHOOK. A time outside
                        // every window gives null and no marker.
                        MosDataRow offHookDataRow = GetDataRowForCDRTimestamp(channelRows, cdrMessage.StartTimeUTC);
                        MosDataRow onHookDataRow = GetDataRowForCDRTimestamp(channelRows, cdrMessage.EndTimeUTC);

                        switch (channel.ChannelIndex)
                        {
                            case 0:
                            case 1000:
                                // ONHOOK is written before OFFHOOK, so when a call starts and ends
                                // inside one row's window, that row shows OFFHOOK.
                                if (onHookDataRow != null)
                                {
                                    onHookDataRow.Ch1UL = ONHOOK_TEXT;
                                }
                                if (offHookDataRow != null)
                                {
                                    offHookDataRow.Ch1UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 1:
                            case 1001:
                                if (onHookDataRow != null)
                                {
                                    onHookDataRow.Ch2UL = ONHOOK_TEXT;
                                }
                                if (offHookDataRow != null)
                                {
                                    offHookDataRow.Ch2UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 2:
                            case 1002:
                                if (onHookDataRow != null)
                                {
                                    onHookDataRow.Ch3UL = ONHOOK_TEXT;
                                }
                                if (offHookDataRow != null)
                                {
                                    offHookDataRow.Ch3UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 3:
                            case 1003:
                                if (onHookDataRow != null)
                                {
                                    onHookDataRow.Ch4UL = ONHOOK_TEXT;
                                }
                                if (offHookDataRow != null)
                                {
                                    offHookDataRow.Ch4UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 4:
                            case 1004:
                                if (onHookDataRow != null)
                                {
                                    onHookDataRow.Ch5UL = ONHOOK_TEXT;
                                }
                                if (offHookDataRow != null)
                                {
                                    offHookDataRow.Ch5UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 5:
                            case 1005:
                                if (onHookDataRow != null)
                                {
                                    onHookDataRow.Ch6UL = ONHOOK_TEXT;
                                }
                                if (offHookDataRow != null)
                                {
                                    offHookDataRow.Ch6UL = OFFHOOK_TEXT;
                                }
                                break;
                        }
                    }
                    //Now that we have written the offhook and onhook, we need to make sure that we don't have any dangling
                    //results.  Any data that occurs between an onhook, offhook is completely bogus. In this section, we will
                    //look at each set for each channel.  If we see one without the proper markers, we will clear the data.
                    var workingSet = GetRowsBetweenHookEvents(channelRows, channel.ChannelIndex);
                    // With no ONHOOK on this channel's uplink, or a time gap before one, the set
                    // is empty and nothing is cleared. Otherwise it runs from an ONHOOK through
                    // the next OFFHOOK.
                    if (workingSet.Count > 0)
                    {
                        // Holds the row before the current one, in set order and after its own
                        // clean-up, so blanking one row's uplink also blanks the next row's
                        // downlink.
                        MosDataRow previous = null;

                        //we have at least one onhook, offhook combo so we should carry on.
                        foreach (var mosDataRow in workingSet)
                        {
                            // clear the prevous value because we have TWO sets of onhooks, offhooks
                            switch (channel.ChannelIndex)
                            {
                                // Example set: [ONHOOK; UL SILENCE with DL 3.2; OFFHOOK with DL
                                // 4.0]. The second row loses DL (previous UL is ONHOOK) and UL
                                // (SILENCE). The third loses DL because the second's UL is now
                                // empty, while OFFHOOK stays.
                                case 0:
                                case 1000:
                                    if (previous != null)
                                    {
                                        // A downlink value survives only when the previous set
                                        // row's uplink is a number; the first row in the set has
                                        // no previous row and keeps its downlink.
                                        if (!IsColumnValueValidScore(previous.Ch1UL.ToString()))
                                        {
                                            mosDataRow.Ch1DL = String.Empty;
                                        }
                                    }
                                    // Uplink keeps hook markers and numbers, while labels such as
                                    // SILENCE, NULL or classification names are blanked.
                                    if (mosDataRow.Ch1UL.ToString() != OFFHOOK_TEXT && mosDataRow.Ch1UL.ToString() != ONHOOK_TEXT
                                        && !IsColumnValueValidScore(mosDataRow.Ch1UL.ToString()))
                                    {
                                        mosDataRow.Ch1UL = String.Empty;
                                    }
                                   
                                    break;
                                case 1:
                                case 1001:
                                    if (previous != null)
                                    {
                                        if (!IsColumnValueValidScore(previous.Ch2UL.ToString()))
                                        {
                                            mosDataRow.Ch2DL = String.Empty;
                                        }
                                    }
                                    if (mosDataRow.Ch2UL.ToString() != OFFHOOK_TEXT && mosDataRow.Ch2UL.ToString() != ONHOOK_TEXT
                                        && !IsColumnValueValidScore(mosDataRow.Ch2UL.ToString()))
                                    {
                                        mosDataRow.Ch2UL = String.Empty;
                                    }
                                    break;
                                case 2:
                                case 1002:
                                    if (previous != null)
                                    {
                                        if (!IsColumnValueValidScore(previous.Ch3UL.ToString()))
                                        {
                                            mosDataRow.Ch3DL = String.Empty;
                                        }
                                    }
                                    if (mosDataRow.Ch3UL.ToString() != OFFHOOK_TEXT && mosDataRow.Ch3UL.ToString() != ONHOOK_TEXT
                                        && !IsColumnValueValidScore(mosDataRow.Ch3UL.ToString()))
                                    {
                                        mosDataRow.Ch3UL = String.Empty;
                                    }
                                    break;
                                case 3:
                                case 1003:
                                    if (previous != null)
                                    {
                                        if (!IsColumnValueValidScore(previous.Ch4UL.ToString()))
                                        {
                                            mosDataRow.Ch4DL = String.Empty;
                                        }
                                    }
                                    if (mosDataRow.Ch4UL.ToString() != OFFHOOK_TEXT && mosDataRow.Ch4UL.ToString() != ONHOOK_TEXT
                                        && !IsColumnValueValidScore(mosDataRow.Ch4UL.ToString()))
                                    {
                                        mosDataRow.Ch4UL = String.Empty;
                                    }
                                    break;
                                case 4:
                                case 1004:
                                    if (previous != null)
                                    {
                                        if (!IsColumnValueValidScore(previous.Ch5UL.ToString()))
                                        {
                                            mosDataRow.Ch5DL = String.Empty;
                                        }
                                    }
                                    if (mosDataRow.Ch5UL.ToString() != OFFHOOK_TEXT && mosDataRow.Ch5UL.ToString() != ONHOOK_TEXT
                                        && !IsColumnValueValidScore(mosDataRow.Ch5UL.ToString()))
                                    {
                                        mosDataRow.Ch5UL = String.Empty;
                                    }
                                    break;
                                case 5:
                                case 1005:
                                    if (previous != null)
                                    {
                                        if (!IsColumnValueValidScore(previous.Ch6UL.ToString()))
                                        {
                                            mosDataRow.Ch6DL = String.Empty;
                                        }
                                    }
                                    if (mosDataRow.Ch6UL.ToString() != OFFHOOK_TEXT && mosDataRow.Ch6UL.ToString() != ONHOOK_TEXT
                                        && !IsColumnValueValidScore(mosDataRow.Ch6UL.ToString()))
                                    {
                                        mosDataRow.Ch6UL = String.Empty;
                                    }
                                    break;
                            }
                            // Assigned after this row's clean-up, so the next row sees the
                            // already-cleared uplink.
                            previous = mosDataRow;
                        }
                    }
                }
            }

            // OrderBy is stable, so rows with equal timestamps keep their insertion order, which
            // the remote writers' grouping relies on.
            return rows.OrderBy(x => x.TimeStampUTC).ToList();
        }

        /// <summary>
        /// True when the text parses as a float under the current culture: 3.5 counts, while
        /// SILENCE, NULL, ONHOOK, OFFHOOK, NA and empty text do not. Stored numeric scores reach
        /// this check through ToString, which uses the same current culture.
        /// </summary>
        private static bool IsColumnValueValidScore(string columnValue)
        {
            if (string.IsNullOrEmpty(columnValue))
            {
                return false;
            }

            float data;
            return float.TryParse(columnValue, out data);
        }

        /// <summary>
        /// Returns the first row, in list order, whose window from its timestamp up to 10 s later
        /// contains the given time, or null if there is none. With rows at t=0, 10 and 20 s, t=13 s
        /// matches the row at 10 s and t=30 s matches nothing. The list here is still in insertion
        /// order, not sorted by time.
        /// </summary>
        private MosDataRow GetDataRowForCDRTimestamp(List<MosDataRow> rows, DateTime timeStamp)
        {            
            MosDataRow matchingRow = null;

            foreach (MosDataRow mosRow in rows)
            {
                if (timeStamp >= mosRow.TimeStampUTC)
                {
                    // The upper bound is exclusive, so a time exactly 10 s after one row belongs
                    // to the next row's window.
                    if (timeStamp < mosRow.TimeStampUTC.AddSeconds(10))
                    {
                        matchingRow = mosRow;
                        break;
                    }
                }
            }
            
            return matchingRow;
        }

        /// <summary>
        /// Scans rows in time order on this channel's uplink and collects each stretch from an
        /// ONHOOK row through the next OFFHOOK row, inclusive; a stretch without OFFHOOK runs on to
        /// the end or to a gap. Consecutive rows must be exactly 10 s apart. For example, uplinks
        /// at t=0 to 40 s of 3.9, ONHOOK, SILENCE, OFFHOOK and 4.0 give the rows at 10, 20 and 30
        /// s.
        /// </summary>
        private List<MosDataRow> GetRowsBetweenHookEvents(List<MosDataRow> rows, uint channelIndex)
        {
            var newRows = new List<MosDataRow>();

            // Sorted copy; the caller's list keeps its own order.
            var myList = rows.OrderBy(r => r.TimeStampUTC).ToList();

            //find the first onhook...
            int myListIndex = 0;
            MosDataRow currentRow = null;
            while (myListIndex < myList.Count)
            {
                currentRow = myList[myListIndex++];
                // myListIndex already points past currentRow, so index minus 2 is the row just
                // before it.
                if (myListIndex >= 2)
                {
                    //check our timestamps and make sure we are talking about the same cycle series.
                    if (myList[myListIndex - 2].TimeStampUTC.AddSeconds(10) != currentRow.TimeStampUTC)
                    {
                        // A gap found while looking for ONHOOK ends the whole scan; rows after it
                        // are never examined. For example, rows at 0, 10 and 25 s stop at 25
                        // because 10 + 10 is not 25.
                        break;
                    }
                }
                // Any channel index other than 0 to 5 or 1000 to 1005 leaves this null, so no
                // ONHOOK is found and the result is empty.
                object cellValue = null;
                //get the result for this channel index.
                switch (channelIndex)
                {
                    case 0:
                    case 1000:
                        cellValue = currentRow.Ch1UL;
                        break;
                    case 1:
                    case 1001:
                        cellValue = currentRow.Ch2UL;
                        break;
                    case 2:
                    case 1002:
                        cellValue = currentRow.Ch3UL;
                        break;
                    case 3:
                    case 1003:
                        cellValue = currentRow.Ch4UL;
                        break;
                    case 4:
                    case 1004:
                        cellValue = currentRow.Ch5UL;
                        break;
                    case 5:
                    case 1005:
                        cellValue = currentRow.Ch6UL;
                        break;
                }

                if (cellValue != null && cellValue.ToString() == ONHOOK_TEXT)
                {
                    // we found the first onhook for this channel.  Add it and all the rows until we reach
                    // offhook since we know nothing is correct in that set.
                    newRows.Add(currentRow);
                    while (myListIndex < myList.Count)
                    {
                        currentRow = myList[myListIndex++];
                        if (myListIndex >= 2)
                        {
                            //check our timestamps and make sure we are talking about the same cycle series.
                            if (myList[myListIndex - 2].TimeStampUTC.AddSeconds(10) != currentRow.TimeStampUTC)
                            {
                                // A gap inside a stretch ends only that stretch. The row just read
                                // is neither added nor tested for ONHOOK, and the outer loop
                                // resumes with the row after it.
                                break;
                            }
                        }

                        switch (channelIndex)
                        {
                            case 0:
                            case 1000:
                                cellValue = currentRow.Ch1UL;
                                break;
                            case 1:
                            case 1001:
                                cellValue = currentRow.Ch2UL;
                                break;
                            case 2:
                            case 1002:
                                cellValue = currentRow.Ch3UL;
                                break;
                            case 3:
                            case 1003:
                                cellValue = currentRow.Ch4UL;
                                break;
                            case 4:
                            case 1004:
                                cellValue = currentRow.Ch5UL;
                                break;
                            case 5:
                            case 1005:
                                cellValue = currentRow.Ch6UL;
                                break;
                        }

                        // Uplink values start as empty strings rather than null, so ordinary rows
                        // pass this test and every row up to the OFFHOOK is collected.
                        if (cellValue != null)
                        {
                            newRows.Add(currentRow);
                            if (cellValue.ToString() == OFFHOOK_TEXT)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return newRows;
        }

        /// <summary>
        /// Simple class to contain all the mos data for a specific entry in the data sheet.
        /// </summary>
        private class MosDataRow
        {
            /// <summary>
            /// Every channel value starts as an empty string, so channels no message filled give
            /// empty text to ToString during clean-up and are skipped by SetMosValue.
            /// </summary>
            public MosDataRow(DateTime timestamp, uint cycle, bool isGPSValid,
                double gpsLat, double gpsLon)
            {
                this.TimeStampUTC = timestamp;
                this.Cycle = cycle;
                this.IsGPSValid = isGPSValid;
                this.Lat = gpsLat;
                this.Lon = gpsLon;
                this.Ch1DL = string.Empty;
                this.Ch2DL = string.Empty;
                this.Ch3DL = string.Empty;
                this.Ch4DL = string.Empty;
                this.Ch5DL = string.Empty;
                this.Ch6DL = string.Empty;
                this.Ch1UL = string.Empty;
                this.Ch2UL = string.Empty;
                this.Ch3UL = string.Empty;
                this.Ch4UL = string.Empty;
                this.Ch5UL = string.Empty;
                this.Ch6UL = string.Empty;
            }

            /// <summary>
            /// Cycle number of the creating message; event messages are matched to rows by
            /// comparing their item id with it.
            /// </summary>
            public uint Cycle { get; private set; }
            /// <summary>
            /// Merge key for building rows and the grouping key for the remote writers; it is
            /// always compared for exact equality.
            /// </summary>
            public DateTime TimeStampUTC { get; private set; }
            public bool IsGPSValid { get; private set; }
            public double Lat { get; private set; }
            public double Lon { get; private set; }
            /// <summary>
            /// Channel values are objects, so a slot can hold a numeric score or text such as
            /// SILENCE, an event message or a hook marker, and it reaches the sheet with that type.
            /// </summary>
            public object Ch1DL { get; set; }
            public object Ch2DL { get; set; }
            public object Ch3DL { get; set; }
            public object Ch4DL { get; set; }
            public object Ch5DL { get; set; }
            public object Ch6DL { get; set; }
            public object Ch1UL { get; set; }
            public object Ch2UL { get; set; }
            public object Ch3UL { get; set; }
            public object Ch4UL { get; set; }
            public object Ch5UL { get; set; }
            public object Ch6UL { get; set; }

            /// <summary>
            /// Set after construction from the creating message's header; a value of 1000 or more
            /// marks a remote channel for the writers.
            /// </summary>
            public uint ChannelIndex { get; set; }
        }

        /// <summary>
        /// Simple comparer to verifiy if two MosDataRow objects are equal.
        /// </summary>
        private class MosDataRowComparer : System.Collections.Generic.IEqualityComparer<MosDataRow>
        {
            /// <summary>
            /// Two rows are equal when their timestamps match, regardless of channel, cycle or
            /// values; GetHashCode uses the same timestamp, so equal rows hash alike.
            /// </summary>
            public bool Equals(MosDataRow x, MosDataRow y)
            {
                if (x.TimeStampUTC == y.TimeStampUTC)
                {
                    return true;
                }
                return false;
            }

            public int GetHashCode(MosDataRow obj)
            {
                return obj.TimeStampUTC.GetHashCode();
            }
        }
    }
}
