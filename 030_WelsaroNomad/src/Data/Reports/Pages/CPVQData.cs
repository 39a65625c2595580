/*
 * Builds one report worksheet of MOS audio-quality results from a report's channels.
 * OutputDataToWorkbook first calls CreateRows, which merges each channel's MOS summary messages
 * into MosDataRow objects, overlays user event text, stamps call start and end markers from CDR
 * messages and blanks non-score values inside the marked runs. The rows are sorted by timestamp
 * and then go to one of three writers. FillPageData handles the ordinary case, and
 * FillData4RemoteVQ or FillData4RemoteCP handle rows with a channel index of 1000 or more; these
 * two mirror each value into a local column and a remote column. Every MOS cell write passes
 * through SetMosValue, which skips empty values and rewrites a special marker value according to a
 * shared debug setting.
 */
using SpreadsheetGear;
using System;
using System.Collections.Generic;
using System.Linq;
using Welsaro.Components.Messages;
using Miroria.Components.Shared;

namespace Welsaro.Nomad.Data.Reports.Pages
{
    /// <summary>
    /// Report page whose rows come from Report.Channels. The inherited PageName and UseLocalTime
    /// decide which sheet is filled and how timestamps are shown.
    /// </summary>
    public class CPVQData : NomadReportPageBase
    {
        #region Constants
        /// <summary>
        /// Marker written into a channel's uplink value at the row that covers a CDR start time.
        /// GetRowsBetweenHookEvents ends a run at it, and the cleanup in CreateRows keeps it.
        /// </summary>
        private const string OFFHOOK_TEXT = "OFFHOOK";
        /// <summary>
        /// Marker written at the row that covers a CDR end time. A run in GetRowsBetweenHookEvents
        /// can only begin at a row that carries it.
        /// </summary>
        private const string ONHOOK_TEXT = "ONHOOK";
        /// <summary>
        /// Zero-based sheet column positions. Column 0 holds the timestamp, column 1 the latitude
        /// and column 2 the longitude; the Y name maps to Lat and the X name to Lon.
        /// </summary>
        private const int DATE_TIME_COLUMN_INDEX = 0;
        private const int Y_COORD_COLUMN_INDEX = 1;
        private const int X_COORD_COLUMN_INDEX = 2;
        /// <summary>
        /// Columns 3 to 8 hold the downlink values of channels 1 to 6. FillPageData writes only
        /// this block and the uplink block at 9 to 14.
        /// </summary>
        private const int CH_1_DOWNLINK_INDEX = 3;
        private const int CH_2_DOWNLINK_INDEX = 4;
        private const int CH_3_DOWNLINK_INDEX = 5;
        private const int CH_4_DOWNLINK_INDEX = 6;
        private const int CH_5_DOWNLINK_INDEX = 7;
        private const int CH_6_DOWNLINK_INDEX = 8;
        /// <summary>
        /// Columns 9 to 14 hold the uplink values of channels 1 to 6, in the same channel order as
        /// the downlink block.
        /// </summary>
        private const int CH_1_UPLINK_INDEX = 9;
        private const int CH_2_UPLINK_INDEX = 10;
        private const int CH_3_UPLINK_INDEX = 11;
        private const int CH_4_UPLINK_INDEX = 12;
        private const int CH_5_UPLINK_INDEX = 13;
        private const int CH_6_UPLINK_INDEX = 14;

        /// <summary>
        /// Columns 15 to 26 are written only by the many-to-many writers, which place each value
        /// twice. A value sent to a local downlink column also lands in the same channel's remote
        /// uplink column, and a local uplink value also lands in the remote downlink column.
        /// </summary>
        private const int CH_1_DOWNLINK_INDEX_REMOTE = 15;
        private const int CH_2_DOWNLINK_INDEX_REMOTE = 16;
        private const int CH_3_DOWNLINK_INDEX_REMOTE = 17;
        private const int CH_4_DOWNLINK_INDEX_REMOTE = 18;
        private const int CH_5_DOWNLINK_INDEX_REMOTE = 19;
        private const int CH_6_DOWNLINK_INDEX_REMOTE = 20;
        /// <summary>
        /// Remote uplink columns 21 to 26 are paired with local downlink columns 3 to 8 in
        /// SetMosValuesDownlink.
        /// </summary>
        private const int CH_1_UPLINK_INDEX_REMOTE = 21;
        private const int CH_2_UPLINK_INDEX_REMOTE = 22;
        private const int CH_3_UPLINK_INDEX_REMOTE = 23;
        private const int CH_4_UPLINK_INDEX_REMOTE = 24;
        private const int CH_5_UPLINK_INDEX_REMOTE = 25;
        private const int CH_6_UPLINK_INDEX_REMOTE = 26;
        #endregion  // Constants

        #region Constructor
        public CPVQData(NomadReport report, bool useLocalTime) : base(report, useLocalTime)
        {
            // Sheet name that OutputDataToWorkbook looks up. The workbook must already contain a
            // sheet of this name, or the page writes nothing.
            PageName = "CP_VQ_MOSData";
            // Prepares the shared debug-mode state. SetMosValue later reads its
            // ChangeToNAForMagicMos flag from this same shared instance.
            SharedCompnentInfo.Instance.InitializeDebugMode();
        }
        #endregion //Constructor

        #region Methods
        /// <summary>
        /// Fills the page's sheet and returns true on every path: when the sheet is missing, when
        /// no channel has a task type, when no rows were built, and after writing. The result
        /// therefore does not tell a skipped page from a written one.
        /// </summary>
        public override bool OutputDataToWorkbook(IWorkbook workbook)
        {
            int RowIndex = 1;

            // When the sheet lookup by PageName yields null, the whole page is skipped.
            var worksheet = workbook.Worksheets[PageName];
            if (worksheet == null)
                return true;

            // First check if we have audio quality/VQ channel data
            var AudioChannel = Report.Channels.Where(x => x.TaskType != null).FirstOrDefault();
            // Only the first channel with a non-null TaskType decides the task kind. The task
            // types of later channels are never consulted.
            if (AudioChannel == null)
                return true;
            // AQ_MOBILE and AQ_BASE select the VQ writer, and CPMO2MTVQ and CPMT2MOVQ select the
            // CP writer. These two flags matter only in many-to-many mode.
            bool isAQTask = AudioChannel.TaskType == "AQ_MOBILE" || AudioChannel.TaskType == "AQ_BASE";
            var IsCpVqTask = AudioChannel.TaskType == "CPMO2MTVQ" || AudioChannel.TaskType == "CPMT2MOVQ";

            // Anchor cell at row 1, column 0. Every writer addresses cells through this range,
            // using a row counter and the column constants.
            var channelRange = worksheet.Cells[RowIndex, DATE_TIME_COLUMN_INDEX];
            // Rows must be built before the layout is chosen. Many-to-many is detected from the
            // ChannelIndex stored on the built rows, which CreateRows copies from each MOS message
            // header.
            var rows = CreateRows();
            if (rows.Count <= 0)
                return true;

            // One row with a channel index of 1000 or above switches the whole page to the
            // many-to-many layout. For example, rows with indices 0 and 1000 together go through a
            // remote writer, not through FillPageData.
            bool isManyToMany = rows.Where(m => m.ChannelIndex >= 1000).Any();
            if (!isManyToMany)
            {
                FillPageData(rows, channelRange, RowIndex, worksheet);
                return true;
            }

            // In many-to-many mode the AQ check comes first. If the task is neither AQ nor CP VQ,
            // nothing is written even though rows exist.
            if (isAQTask)
            {
                FillData4RemoteVQ(rows, channelRange, worksheet);
                return true;
            }
            // CP VQ path. Unlike the other two writers, FillData4RemoteCP does not auto-fit the
            // columns afterwards.
            if (IsCpVqTask)
            {
                FillData4RemoteCP(rows, channelRange);
            }
            return true;
        }
        
        /// <summary>
        /// Writes many-to-many rows for a CP VQ task. Rows sharing a timestamp collapse onto one
        /// sheet row, so RowIndex advances once per distinct timestamp, not once per MosDataRow.
        /// Because the input is sorted by time, groups appear in time order.
        /// </summary>
        private void FillData4RemoteCP(List<MosDataRow> rows, IRange channelRange)
        {
            var RowIndex = 1;
            // GroupBy keeps the source order both for the groups and within each group. Rows of
            // one timestamp are therefore visited in the order CreateRows added them, and when two
            // of them write the same cell, the later non-empty value wins.
            foreach (var item in rows.GroupBy(m => m.TimeStampUTC))
            {
                foreach (var row in item)
                {
                    // The stored time is UTC. ToLocalTime converts it with the machine's time zone
                    // when the page is set to local time.
                    if (UseLocalTime)
                    {
                        channelRange[RowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC.ToLocalTime();
                    }
                    else
                    {
                        channelRange[RowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC;
                    }
                    // An invalid GPS fix leaves the coordinate cells untouched. Within a group, a
                    // valid fix from any row stays unless a later valid row overwrites it.
                    if (row.IsGPSValid)
                    {
                        channelRange[RowIndex, Y_COORD_COLUMN_INDEX].Value = row.Lat;
                        channelRange[RowIndex, X_COORD_COLUMN_INDEX].Value = row.Lon;
                    }
                    // The CP tag makes rows with index 1000 and above swap directions: their
                    // uplink values go to the downlink-side columns and their downlink values to
                    // the uplink-side columns.
                    SetMosValuesDownlink(channelRange, RowIndex, row, "CP");
                    SetMosValuesUplink(channelRange, RowIndex, row, "CP");

                }
                // Incremented only after the whole group is written, which is what puts all rows
                // of one timestamp on the same sheet row.
                RowIndex++;
            }
        }

        /// <summary>
        /// Fills the downlink-side column pairs for one row: local downlink columns 3 to 8 and
        /// remote uplink columns 21 to 26. An index below 6, or the VQ tag, writes the row's
        /// downlink values; the CP tag with an index of 1000 or more writes its uplink values. An
        /// index from 6 to 999 writes nothing here.
        /// </summary>
        private static void SetMosValuesDownlink(IRange channelRange, int rowIndex, MosDataRow row, string tasktype)
        {
            // Channels 0 to 5 keep their directions whatever the tag is.
            if (row.ChannelIndex < 6)
            {
                SetUplinkDownlink(channelRange, CH_1_DOWNLINK_INDEX, CH_1_UPLINK_INDEX_REMOTE, rowIndex, row.Ch1DL);
                SetUplinkDownlink(channelRange, CH_2_DOWNLINK_INDEX, CH_2_UPLINK_INDEX_REMOTE, rowIndex, row.Ch2DL);
                SetUplinkDownlink(channelRange, CH_3_DOWNLINK_INDEX, CH_3_UPLINK_INDEX_REMOTE, rowIndex, row.Ch3DL);
                SetUplinkDownlink(channelRange, CH_4_DOWNLINK_INDEX, CH_4_UPLINK_INDEX_REMOTE, rowIndex, row.Ch4DL);
                SetUplinkDownlink(channelRange, CH_5_DOWNLINK_INDEX, CH_5_UPLINK_INDEX_REMOTE, rowIndex, row.Ch5DL);
                SetUplinkDownlink(channelRange, CH_6_DOWNLINK_INDEX, CH_6_UPLINK_INDEX_REMOTE, rowIndex, row.Ch6DL);
            }
            // Example: a CP row from channel 1000 with Ch1UL = 3.4 and Ch1DL = 2.9 gets 3.4 in
            // columns 3 and 21 here. SetMosValuesUplink then puts 2.9 in columns 9 and 15.
            if (row.ChannelIndex >= 1000 && tasktype == "CP")
            {
                SetUplinkDownlink(channelRange, CH_1_DOWNLINK_INDEX, CH_1_UPLINK_INDEX_REMOTE, rowIndex, row.Ch1UL);
                SetUplinkDownlink(channelRange, CH_2_DOWNLINK_INDEX, CH_2_UPLINK_INDEX_REMOTE, rowIndex, row.Ch2UL);
                SetUplinkDownlink(channelRange, CH_3_DOWNLINK_INDEX, CH_3_UPLINK_INDEX_REMOTE, rowIndex, row.Ch3UL);
                SetUplinkDownlink(channelRange, CH_4_DOWNLINK_INDEX, CH_4_UPLINK_INDEX_REMOTE, rowIndex, row.Ch4UL);
                SetUplinkDownlink(channelRange, CH_5_DOWNLINK_INDEX, CH_5_UPLINK_INDEX_REMOTE, rowIndex, row.Ch5UL);
                SetUplinkDownlink(channelRange, CH_6_DOWNLINK_INDEX, CH_6_UPLINK_INDEX_REMOTE, rowIndex, row.Ch6UL);
                return;
            }
            // VQ rows at index 1000 and above keep their directions, so their values land in the
            // same cells that a row below 6 would fill.
            if (row.ChannelIndex >= 1000 && tasktype == "VQ")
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
        /// Mirror of SetMosValuesDownlink for the uplink-side pairs: local uplink columns 9 to 14
        /// and remote downlink columns 15 to 20. An index below 6, or the VQ tag, writes the row's
        /// uplink values; the CP tag with an index of 1000 or more writes its downlink values.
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
                return;
            }
            if (row.ChannelIndex >= 1000 && tasktype == "VQ")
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
        /// Writes one value into two columns of the same sheet row: first the column given as the
        /// third argument, then the one given as the second. Callers pass either a downlink and
        /// remote-uplink pair or an uplink and remote-downlink pair, so the parameter names
        /// describe only the first kind.
        /// </summary>
        private static void SetUplinkDownlink(IRange channelRange, int downlinkIndex, int uplinkIndexRemote, int rowIndex, object mosValue)
        {
            // SetMosValue decides per value, so either both cells are written or both are left
            // alone.
            SetMosValue(channelRange, uplinkIndexRemote, rowIndex, mosValue);
            SetMosValue(channelRange, downlinkIndex, rowIndex, mosValue);
        }

        /// <summary>
        /// Writes one MOS value to a cell unless its text is empty. MosDataRow starts every channel
        /// value as an empty string, and CreateRows clears values the same way, so such a value
        /// never erases what an earlier write put in that cell. Floats are written as numbers and
        /// labels such as SILENCE or OFFHOOK as text.
        /// </summary>
        private static void SetMosValue(IRange channelRange, int index, int rowIndex, object mosValue)
        {
            // mosValue is a boxed score or a string. Its text form decides both the skip and the
            // marker check below.
            if(!string.IsNullOrEmpty(mosValue.ToString()))
            {
                // The match is on text. Any value whose string form contains 1.007, such as
                // 1.0071, is treated as the marker, and so is the literal NA.
                if (mosValue.ToString().Contains("1.007") || mosValue.ToString() == "NA")
                {
                    // With the debug flag set, the marker is shown as the text NA. Otherwise it is
                    // written as the number 1.007, so an incoming NA also becomes 1.007.
                    if (SharedCompnentInfo.Instance.DebugModeSetting.ChangeToNAForMagicMos)
                    {
                        channelRange[rowIndex, index].Value = "NA";
                        return;
                    }
                    channelRange[rowIndex, index].Value = 1.007;
                    return;
                }
                // All other values are written as given, keeping their boxed type.
                channelRange[rowIndex, index].Value = mosValue;
            }
        }

        /// <summary>
        /// Many-to-many writer for AQ tasks. It uses the same timestamp grouping as
        /// FillData4RemoteCP, but with the VQ tag, so no direction swap happens. The worksheet
        /// argument is used only for the final auto-fit.
        /// </summary>
        private void FillData4RemoteVQ(List<MosDataRow> rows, IRange channelRange, IWorksheet worksheet)
        {
            var RowIndex = 1;
            foreach (var item in rows.GroupBy(m=>m.TimeStampUTC))
            {
                foreach (var row in item)
                {
                    if (UseLocalTime)
                    {
                        channelRange[RowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC.ToLocalTime();
                    }
                    else
                    {
                        channelRange[RowIndex, DATE_TIME_COLUMN_INDEX].Value = row.TimeStampUTC;
                    }
                    if (row.IsGPSValid)
                    {
                        channelRange[RowIndex, Y_COORD_COLUMN_INDEX].Value = row.Lat;
                        channelRange[RowIndex, X_COORD_COLUMN_INDEX].Value = row.Lon;
                    }
                    SetMosValuesDownlink(channelRange, RowIndex, row, "VQ");
                    SetMosValuesUplink(channelRange, RowIndex, row, "VQ");

                }
                RowIndex++;
            }
            // Auto-fit runs once, after all writes, over every column of the sheet, so the widths
            // reflect the final contents.
            worksheet.Cells.Columns.AutoFit();
        }
        /// <summary>
        /// Writes one sheet row per MosDataRow, starting at rowIndex, and uses only the local
        /// columns 0 to 14. Equal timestamps are not merged here; CreateRows already shares one row
        /// per timestamp when no channel index reaches 1000. The boolean result is always true.
        /// </summary>
        private bool FillPageData(List<MosDataRow> rows, IRange channelRange, int rowIndex, IWorksheet worksheet)
        {
            foreach (var row in rows)
            {
                if (UseLocalTime)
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
                // The channel columns come from the row's own Ch fields. In this layout, one
                // shared row can carry all six channels side by side.
                FillUplinkDownlink(channelRange, rowIndex, row);
                rowIndex++;
            }
            worksheet.Cells.Columns.AutoFit();
            return true;
        }

        /// <summary>
        /// Writes the six downlink values to columns 3 to 8 and the six uplink values to columns 9
        /// to 14, one cell each. SetMosValue skips the empty ones.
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
        /// Builds the MOS rows in four passes per channel. MOS summary results create or fill rows,
        /// user events overwrite downlink values, CDR start and end times stamp hook markers into
        /// uplink values, and values inside the marked runs are then cleaned. Later channels see
        /// and may change rows made by earlier ones, so channel order matters when rows are shared.
        /// The result is sorted by timestamp.
        /// </summary>
        private List<MosDataRow> CreateRows()
        {
            List<MosDataRow> result = new List<MosDataRow>();
            var comparer = new MosDataRowComparer();
            // Decides how rows are shared. If any channel has an index of 1000 or more, each
            // channel gets its own rows, keyed by timestamp and channel index. Otherwise all
            // channels share one row per timestamp.
            var ismanytoMany = Report.Channels.Where(m => m.ChannelIndex >= 1000).Any();
            // Channels with a null or empty message list add nothing.
            foreach (var channel in Report.Channels.Where(m => m.MessageList != null && m.MessageList.Count > 0))
            {
                // Only MOS summary messages create rows. User events and CDRs below can only
                // change rows that already exist.
                foreach (var message in channel.MessageList.Where(m => m is MOSSummaryResultBaseMessage))
                {
                    var aqMessage = (MOSSummaryResultBaseMessage)message;

                    MosDataRow mosRow;
                    if (ismanytoMany)
                    {
                        // The key compares the row's ChannelIndex, which is copied from the
                        // message header when the row is made, with the index of the channel being
                        // read. A row is found again only when those two agree.
                        mosRow = result.FirstOrDefault(m => m.TimeStampUTC == aqMessage.TimeStampUTC && m.ChannelIndex == channel.ChannelIndex);
                    }
                    else
                    {
                        // Shared mode reuses the first row with this exact timestamp. For example,
                        // results from channels 0 and 3 at the same instant fill Ch1 and Ch4 of
                        // one row.
                        mosRow = result.FirstOrDefault(m => m.TimeStampUTC == aqMessage.TimeStampUTC);
                    }
                    // A new row takes its cycle, GPS fix and header channel index from the first
                    // message seen for its key. Later messages with the same key do not change
                    // them.
                    if (mosRow == null)
                    {
                        mosRow = new MosDataRow(aqMessage.TimeStampUTC,
                            aqMessage.CycleNumber,
                            aqMessage.Header.IsGPSValid,
                            aqMessage.Header.GPSLat,
                            aqMessage.Header.GPSLon);
                        mosRow.ChannelIndex = aqMessage.Header.ChannelIndex;
                        result.Add(mosRow);
                    }

                    var classification = aqMessage.Classification;
                    // The channel index modulo 1000 picks the slot, so channels 2 and 1002 both
                    // fill the Ch3 values. A remainder of 6 or more matches no case, and that
                    // score is dropped. A direction other than downlink or uplink is ignored as
                    // well.
                    switch (((UInt16)(channel.ChannelIndex % 1000)))
                    {
                        case 0:
                            switch (aqMessage.TransferDirection)
                            {
                                case AudioTransferDirection.Downlink:
                                    // A result not classified Normal is kept as the upper-case classification
                                    // name. Enum.GetName returns null for a value that is not a
                                    // defined member, and ToUpper would then throw.
                                    if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch1DL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch1DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                                // Uplink checks run in order. An exact score of 0 becomes SILENCE
                                // and an exact -1 becomes NULL, whatever the classification; only
                                // after that is the classification applied. Downlink has no such
                                // checks, so a Normal downlink score of 0 is kept as the number 0.
                                case AudioTransferDirection.Uplink:
                                    // Equals compares exact float values, so a score of 0.0001 is
                                    // stored as a score, not as silence.
                                    if (aqMessage.Score.Equals(0f))
                                    {
                                        mosRow.Ch1UL = "SILENCE";
                                    }
                                    else if (aqMessage.Score.Equals(-1f))
                                    {
                                        mosRow.Ch1UL = "NULL";
                                    }
                                    else if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch1UL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch1UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                            }
                            break;
                        // Cases 1 to 5 apply the same rules to the Ch2 to Ch6 values.
                        case 1:
                            switch (aqMessage.TransferDirection)
                            {
                                case AudioTransferDirection.Downlink:
                                    if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch2DL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch2DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                                case AudioTransferDirection.Uplink:
                                    if (aqMessage.Score.Equals(0f))
                                    {
                                        mosRow.Ch2UL = "SILENCE";
                                    }
                                    else if (aqMessage.Score.Equals(-1f))
                                    {
                                        mosRow.Ch2UL = "NULL";
                                    }
                                    else if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch2UL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch2UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                            }
                            break;
                        case 2:
                            switch (aqMessage.TransferDirection)
                            {
                                case AudioTransferDirection.Downlink:
                                    if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch3DL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch3DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                                case AudioTransferDirection.Uplink:
                                    if (aqMessage.Score.Equals(0f))
                                    {
                                        mosRow.Ch3UL = "SILENCE";
                                    }
                                    else if (aqMessage.Score.Equals(-1f))
                                    {
                                        mosRow.Ch3UL = "NULL";
                                    }
                                    else if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch3UL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch3UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                            }
                            break;
                        case 3:
                            switch (aqMessage.TransferDirection)
                            {
                                case AudioTransferDirection.Downlink:
                                    if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch4DL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch4DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                                case AudioTransferDirection.Uplink:
                                    if (aqMessage.Score.Equals(0f))
                                    {
                                        mosRow.Ch4UL = "SILENCE";
                                    }
                                    else if (aqMessage.Score.Equals(-1f))
                                    {
                                        mosRow.Ch4UL = "NULL";
                                    }
                                    else if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch4UL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch4UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                            }
                            break;
                        case 4:
                            switch (aqMessage.TransferDirection)
                            {
                                case AudioTransferDirection.Downlink:
                                    if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch5DL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch5DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                                case AudioTransferDirection.Uplink:
                                    if (aqMessage.Score.Equals(0f))
                                    {
                                        mosRow.Ch5UL = "SILENCE";
                                    }
                                    else if (aqMessage.Score.Equals(-1f))
                                    {
                                        mosRow.Ch5UL = "NULL";
                                    }
                                    else if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch5UL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch5UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                            }
                            break;
                        case 5:
                            switch (aqMessage.TransferDirection)
                            {
                                case AudioTransferDirection.Downlink:
                                    if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch6DL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch6DL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                                case AudioTransferDirection.Uplink:
                                    if (aqMessage.Score.Equals(0f))
                                    {
                                        mosRow.Ch6UL = "SILENCE";
                                    }
                                    else if (aqMessage.Score.Equals(-1f))
                                    {
                                        mosRow.Ch6UL = "NULL";
                                    }
                                    else if (classification == AudioClassification.Normal)
                                    {
                                        mosRow.Ch6UL = aqMessage.Score;
                                    }
                                    else
                                    {
                                        mosRow.Ch6UL = Enum.GetName(typeof(AudioClassification), classification).ToUpper();
                                    }
                                    break;
                            }
                            break;
                    }
                }
                
                // User events annotate existing rows. An event whose ItemID equals a row's cycle
                // number, and whose timestamp matches exactly, replaces that channel's downlink
                // value with the event text.
                var eventMessages = channel.MessageList.Where(m => m is UserEventMessage).Cast<UserEventMessage>();
                if (eventMessages.Count() > 0)
                {
                    foreach (var eventMessage in eventMessages)
                    {
                        // The search runs over every row built so far, from all channels, and
                        // takes the last match in insertion order.
                        MosDataRow lastMosRow = result.LastOrDefault(m => m.Cycle == eventMessage.ItemID && m.TimeStampUTC == eventMessage.TimeStampUTC);
                        if (lastMosRow != null)
                        {
                            var errorMessage = eventMessage.Message;
                            // A DELETED event leaves the row's value unchanged.
                            if (errorMessage == "DELETED")
                                continue;
                            // This switch lists indices 0 to 5 and 1000 to 1005 explicitly. Any
                            // other index leaves the matched row unchanged.
                            switch (channel.ChannelIndex)
                            {
                                case 0: case 1000:
                                    lastMosRow.Ch1DL = errorMessage;
                                    break;
                                case 1: case 1001:
                                    lastMosRow.Ch2DL = errorMessage;
                                    break;
                                case 2: case 1002:
                                    lastMosRow.Ch3DL = errorMessage;
                                    break;
                                case 3: case 1003:
                                    lastMosRow.Ch4DL = errorMessage;
                                    break;
                                case 4: case 1004:
                                    lastMosRow.Ch5DL = errorMessage;
                                    break;
                                case 5: case 1005:
                                    lastMosRow.Ch6DL = errorMessage;
                                    break;
                            }
                            
                        }
                    }
                }


                // CDRs mark call boundaries in the uplink value: the row covering a CDR's start
                // time gets OFFHOOK and the row covering its end time gets ONHOOK.
                var cdrMessages = channel.MessageList.Where(m => m is CDRResultMessage).Cast<CDRResultMessage>();
                // order by start
                cdrMessages = cdrMessages.OrderBy(m => m.StartTimeUTC);
                // Without CDRs, both the hook marking and the cleanup below are skipped for this
                // channel.
                if (cdrMessages.Count() > 0)
                {
                    // Many-to-many keeps rows per channel, so only this channel's rows are searched.
                    var channelRows = ismanytoMany
                        ? result.Where(m => m.ChannelIndex == channel.ChannelIndex).ToList()
                        : result;
                    foreach (var cdrMessage in cdrMessages)
                    {
                        // Each time maps to the first row, in list order, whose 10-second window
                        // contains it. If no row covers a time, nothing is marked for that end of
                        // the call.
                        MosDataRow startMosRow = GetDataRowForCDRTimestamp(channelRows, cdrMessage.StartTimeUTC);
                        MosDataRow endMosRow = GetDataRowForCDRTimestamp(channelRows, cdrMessage.EndTimeUTC);

                        // The end mark is written before the start mark, so when start and end
                        // fall in the same 10-second row, that row ends up OFFHOOK. A mark
                        // replaces whatever score or label the uplink value held.
                        switch (channel.ChannelIndex)
                        {
                            case 0: case 1000:
                                if (endMosRow != null)
                                {
                                    endMosRow.Ch1UL = ONHOOK_TEXT;
                                }
                                if (startMosRow != null)
                                {
                                    startMosRow.Ch1UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 1: case 1001:
                                if (endMosRow != null)
                                {
                                    endMosRow.Ch2UL = ONHOOK_TEXT;
                                }
                                if (startMosRow != null)
                                {
                                    startMosRow.Ch2UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 2: case 1002:
                                if (endMosRow != null)
                                {
                                    endMosRow.Ch3UL = ONHOOK_TEXT;
                                }
                                if (startMosRow != null)
                                {
                                    startMosRow.Ch3UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 3: case 1003:
                                if (endMosRow != null)
                                {
                                    endMosRow.Ch4UL = ONHOOK_TEXT;
                                }
                                if (startMosRow != null)
                                {
                                    startMosRow.Ch4UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 4: case 1004:
                                if (endMosRow != null)
                                {
                                    endMosRow.Ch5UL = ONHOOK_TEXT;
                                }
                                if (startMosRow != null)
                                {
                                    startMosRow.Ch5UL = OFFHOOK_TEXT;
                                }
                                break;
                            case 5: case 1005:
                                if (endMosRow != null)
                                {
                                    endMosRow.Ch6UL = ONHOOK_TEXT;
                                }
                                if (startMosRow != null)
                                {
                                    startMosRow.Ch6UL = OFFHOOK_TEXT;
                                }
                                break;
                        }
                    }

                    // Runs after all of this channel's hook marks are placed, because the run
                    // boundaries are found from them. Without many-to-many, the list holds every
                    // channel's rows built so far.
                    var rowsBetweenHookEvents = GetRowsBetweenHookEvents(channelRows, channel.ChannelIndex);
                    // The rows in the returned runs are the same objects held in result, so the
                    // edits below change the final output.
                    if (rowsBetweenHookEvents.Count > 0)
                    {
                        // Holds the row visited just before. Its uplink value decides whether the
                        // current row's downlink value is kept.
                        MosDataRow prevMosRow = null;
                        foreach (var mosRow in rowsBetweenHookEvents)
                        {
                            switch (channel.ChannelIndex)
                            {
                                case 0: case 1000:
                                    // A downlink value stays only if the previous row's uplink
                                    // value parses as a number. Example run ONHOOK, 3.2, SILENCE,
                                    // OFFHOOK: the 3.2 row loses its downlink because ONHOOK
                                    // precedes it. The SILENCE row keeps its downlink. The OFFHOOK
                                    // row loses its downlink because SILENCE was blanked in the
                                    // step before.
                                    if (prevMosRow != null)
                                    {
                                        if (!IsColumnValueValidScore(prevMosRow.Ch1UL.ToString()))
                                        {
                                            mosRow.Ch1DL = string.Empty;
                                        }
                                    }
                                    // Uplink labels other than the two hook markers, such as
                                    // SILENCE, NULL or a classification name, are blanked. Numbers
                                    // and hook markers stay.
                                    if (mosRow.Ch1UL.ToString() != OFFHOOK_TEXT &&
                                        mosRow.Ch1UL.ToString() != ONHOOK_TEXT &&
                                        !IsColumnValueValidScore(mosRow.Ch1UL.ToString()))
                                    {
                                        mosRow.Ch1UL = string.Empty;
                                    }
                                    break;
                                case 1: case 1001:
                                    if (prevMosRow != null)
                                    {
                                        if (!IsColumnValueValidScore(prevMosRow.Ch2UL.ToString()))
                                        {
                                            mosRow.Ch2DL = string.Empty;
                                        }
                                    }
                                    if (mosRow.Ch2UL.ToString() != OFFHOOK_TEXT &&
                                        mosRow.Ch2UL.ToString() != ONHOOK_TEXT &&
                                        !IsColumnValueValidScore(mosRow.Ch2UL.ToString()))
                                    {
                                        mosRow.Ch2UL = string.Empty;
                                    }
                                    break;
                                case 2: case 1002:
                                    if (prevMosRow != null)
                                    {
                                        if (!IsColumnValueValidScore(prevMosRow.Ch3UL.ToString()))
                                        {
                                            mosRow.Ch3DL = string.Empty;
                                        }
                                    }
                                    if (mosRow.Ch3UL.ToString() != OFFHOOK_TEXT &&
                                        mosRow.Ch3UL.ToString() != ONHOOK_TEXT &&
                                        !IsColumnValueValidScore(mosRow.Ch3UL.ToString()))
                                    {
                                        mosRow.Ch3UL = string.Empty;
                                    }
                                    break;
                                case 3: case 1003:
                                    if (prevMosRow != null)
                                    {
                                        if (!IsColumnValueValidScore(prevMosRow.Ch4UL.ToString()))
                                        {
                                            mosRow.Ch4DL = string.Empty;
                                        }
                                    }
                                    if (mosRow.Ch4UL.ToString() != OFFHOOK_TEXT &&
                                        mosRow.Ch4UL.ToString() != ONHOOK_TEXT &&
                                        !IsColumnValueValidScore(mosRow.Ch4UL.ToString()))
                                    {
                                        mosRow.Ch4UL = string.Empty;
                                    }
                                    break;
                                case 4: case 1004:
                                    if (prevMosRow != null)
                                    {
                                        if (!IsColumnValueValidScore(prevMosRow.Ch5UL.ToString()))
                                        {
                                            mosRow.Ch5DL = string.Empty;
                                        }
                                    }
                                    if (mosRow.Ch5UL.ToString() != OFFHOOK_TEXT &&
                                        mosRow.Ch5UL.ToString() != ONHOOK_TEXT &&
                                        !IsColumnValueValidScore(mosRow.Ch5UL.ToString()))
                                    {
                                        mosRow.Ch5UL = string.Empty;
                                    }
                                    break;
                                case 5: case 1005:
                                    if (prevMosRow != null)
                                    {
                                        if (!IsColumnValueValidScore(prevMosRow.Ch6UL.ToString()))
                                        {
                                            mosRow.Ch6DL = string.Empty;
                                        }
                                    }
                                    if (mosRow.Ch6UL.ToString() != OFFHOOK_TEXT &&
                                        mosRow.Ch6UL.ToString() != ONHOOK_TEXT &&
                                        !IsColumnValueValidScore(mosRow.Ch6UL.ToString()))
                                    {
                                        mosRow.Ch6UL = string.Empty;
                                    }
                                    break;
                            }
                            prevMosRow = mosRow;
                        }
                    }
                }
            }
            // OrderBy is stable, so rows with equal timestamps keep their insertion order. That
            // order decides which value wins a shared cell in the grouping writers.
            return result.OrderBy(x => x.TimeStampUTC).ToList();
        }

        /// <summary>
        /// Collects every ClientCallResultMessage from all channels that have messages, in channel
        /// order and then in message order.
        /// </summary>
        private List<ClientCallResultMessage> GetClientCallResultMessages()
        {
            List<ClientCallResultMessage> clientMessages = new List<ClientCallResultMessage>();
            foreach (var channel in Report.Channels.Where(m => m.MessageList != null && m.MessageList.Count > 0))
            {
                foreach (var clientMessage in channel.MessageList.Where(m => m is ClientCallResultMessage))
                {
                    clientMessages.Add((ClientCallResultMessage)clientMessage);
                }
            }
            return clientMessages;
        }

        /// <summary>
        /// A value counts as a score when its text parses as a float under the current culture, the
        /// same culture ToString used to produce the text. Null or empty text is never a score.
        /// </summary>
        private static bool IsColumnValueValidScore(string columnValue)
        {
            if (string.IsNullOrEmpty(columnValue))
                return false;
            float result;
            return float.TryParse(columnValue, out result);
        }

        /// <summary>
        /// Finds the MOS row whose 10-second window contains a CDR time: the first row, in list
        /// order, with row time &lt;= timeStamp &lt; row time + 10 s. Example: a row stamped at
        /// second 20 covers seconds 20 through 29.999, so a CDR time at second 27 maps to it and
        /// one at second 30 does not. Returns null when no row covers the time.
        /// </summary>
        private MosDataRow GetDataRowForCDRTimestamp(List<MosDataRow> rows, DateTime timeStamp)
        {
            MosDataRow mosRow = null;
            foreach (var row in rows)
            {
                if (timeStamp >= row.TimeStampUTC)
                {
                    // nomad MOS timestamps are 10 seconds behind CDR time stamp
                    if (timeStamp < row.TimeStampUTC.AddSeconds(10))
                    {
                        mosRow = row;
                        break;
                    }
                }
            }
            return mosRow;
        }

        /// <summary>
        /// Returns the rows of runs that start at a row whose uplink value for this channel is
        /// ONHOOK and continue to the next row marked OFFHOOK, which is included. Rows are taken in
        /// time order, and consecutive rows must be exactly 10 seconds apart.
        /// </summary>
        private List<MosDataRow> GetRowsBetweenHookEvents(List<MosDataRow> rows, uint channelIndex)
        {
            List<MosDataRow> dataToReturn = new List<MosDataRow>();
            // Sorting produces a new list, so the caller's list keeps its order.
            var sortedData = rows.OrderBy(r => r.TimeStampUTC).ToList();
            int i = 0;
            MosDataRow mosRow = null;
            while (i < sortedData.Count)
            {
                mosRow = sortedData[i++];
                // From the second row on, sortedData[i - 2] is the previous row. A step other than
                // exactly 10 seconds, for example second 0 followed by second 25, stops the search
                // for run starts, and the method returns what it has collected.
                if (i >= 2)
                {
                    if (sortedData[i - 2].TimeStampUTC.AddSeconds(10) != mosRow.TimeStampUTC)
                        break;
                }
                // make sure we're starting after we've entered the call
                object ulValue = null;
                // Reads the uplink value that belongs to this channel. In shared mode a row holds
                // all channels, so the index chooses which Ch field to follow.
                switch (channelIndex)
                {
                    case 0: case 1000:
                        ulValue = mosRow.Ch1UL;
                        break;
                    case 1: case 1001:
                        ulValue = mosRow.Ch2UL;
                        break;
                    case 2: case 1002:
                        ulValue = mosRow.Ch3UL;
                        break;
                    case 3: case 1003:
                        ulValue = mosRow.Ch4UL;
                        break;
                    case 4: case 1004:
                        ulValue = mosRow.Ch5UL;
                        break;
                    case 5: case 1005:
                        ulValue = mosRow.Ch6UL;
                        break;
                }
                // A run can only start at ONHOOK, so rows before the first ONHOOK are never
                // returned.
                if (ulValue != null && ulValue.ToString() == ONHOOK_TEXT)
                {
                    dataToReturn.Add(mosRow);
                    // The inner loop advances the same counter, so rows taken into a run are not
                    // checked again as run starts.
                    while (i < sortedData.Count)
                    {
                        mosRow = sortedData[i++];
                        if (i >= 2)
                        {
                            // A gap inside a run ends it. The row after the gap is neither added
                            // nor tested as a start, and the outer scan resumes from the next row.
                            // Example: seconds 0 (ONHOOK), 10, 25, 35 give a run of the first two
                            // rows, and the scan continues at second 35.
                            if (sortedData[i - 2].TimeStampUTC.AddSeconds(10) != mosRow.TimeStampUTC)
                                break;
                        }
                        switch (channelIndex)
                        {
                            case 0: case 1000:
                                ulValue = mosRow.Ch1UL;
                                break;
                            case 1: case 1001:
                                ulValue = mosRow.Ch2UL;
                                break;
                            case 2: case 1002:
                                ulValue = mosRow.Ch3UL;
                                break;
                            case 3: case 1003:
                                ulValue = mosRow.Ch4UL;
                                break;
                            case 4: case 1004:
                                ulValue = mosRow.Ch5UL;
                                break;
                            case 5: case 1005:
                                ulValue = mosRow.Ch6UL;
                                break;
                        }
                        // A row whose uplink value is null is skipped without ending the run.
                        if (ulValue != null)
                        {
                            dataToReturn.Add(mosRow);
                            // The OFFHOOK row is added before the run stops, so both hook rows
                            // belong to the run.
                            if (ulValue.ToString() == OFFHOOK_TEXT)
                                break;
                        }
                    }
                }
            }
            return dataToReturn;
        }
        #endregion  // Methods

        #region Class MosDataRow
        /// <summary>
        /// One built row of MOS data: a timestamp, a cycle number, a GPS fix, and six downlink and
        /// six uplink values. The channel values are typed object so they can hold either a float
        /// score or a text label, and the writers pass them to cells unchanged.
        /// </summary>
        private class MosDataRow
        {
            /// <summary>
            /// The cycle comes from the message's CycleNumber. User events are later linked to the
            /// row by matching their ItemID to it.
            /// </summary>
            public MosDataRow(DateTime timestamp, UInt32 cycle, bool isGPSValid, double gpsLat, double gpsLon)
            {
                TimeStampUTC = timestamp;
                Cycle = cycle;
                IsGPSValid = isGPSValid;
                Lat = gpsLat;
                Lon = gpsLon;
                // Empty strings rather than nulls keep the ToString calls in CreateRows and
                // SetMosValue working on untouched channels, and make SetMosValue skip those
                // channels.
                Ch1DL = string.Empty;
                Ch2DL = string.Empty;
                Ch3DL = string.Empty;
                Ch4DL = string.Empty;
                Ch5DL = string.Empty;
                Ch6DL = string.Empty;
                Ch1UL = string.Empty;
                Ch2UL = string.Empty;
                Ch3UL = string.Empty;
                Ch4UL = string.Empty;
                Ch5UL = string.Empty;
                Ch6UL = string.Empty;
            }
            /// <summary>
            /// The identity fields are fixed at construction. Only the channel values and
            /// ChannelIndex change afterwards.
            /// </summary>
            public UInt32 Cycle { get; private set; }
            public DateTime TimeStampUTC { get; private set; }
            public bool IsGPSValid { get; private set; }
            public double Lat { get; private set; }
            public double Lon { get; private set; }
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
            /// Set after construction from the message header. The many-to-many lookups and writers
            /// compare it with 1000 and with channel indices, and it stays 0 unless assigned.
            /// </summary>
            public UInt32 ChannelIndex { get; set; }
        }
        #endregion  // Class MosDataRow

        #region Class MosDataRowComparer
        /// <summary>
        /// Treats two rows as equal when their timestamps are identical, ignoring channel index and
        /// all values. Rows from different channels at the same instant therefore compare equal.
        /// </summary>
        private class MosDataRowComparer : IEqualityComparer<MosDataRow>
        {
            public bool Equals(MosDataRow x, MosDataRow y)
            {
                if(x.TimeStampUTC == y.TimeStampUTC)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Hashing the timestamp alone stays consistent with Equals, because equal rows always
            /// share a timestamp.
            /// </summary>
            public int GetHashCode(MosDataRow obj)
            {
                return obj.TimeStampUTC.GetHashCode();
            }
        }
        #endregion  // Class MosDataRowComparer
    }
}
