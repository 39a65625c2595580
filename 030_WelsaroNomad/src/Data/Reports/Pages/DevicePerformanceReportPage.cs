/*
 * Writes each channel's error counts, message counts, mean signal strength and mean battery level
 * into a fixed table on the Device Performance worksheet, then widens column B to fit. Channels 0
 * to 5 fill rows 8 to 13 of the left-hand table. Higher channels are shifted down by the shared
 * report offset and fill the same rows in a second table 13 columns to the right.
 */
using Welsaro.Components.Messages;
using SpreadsheetGear;
using System;
using Miroria.Components.Shared;

namespace Welsaro.Nomad.Data.Reports.Pages
{
    public class DevicePerformanceReportPage : NomadReportPageBase
    {
        internal const int PHYSICAL_LINK_ERROR_COLUMN_INDEX = 3;
        internal const int LOGICAL_DEVICE_ERROR_COLUMN_INDEX = 4;
        internal const int BC_ERROR_COLUMN_INDEX = 5;
        internal const int SIGNAL_STRENGTH_COUNT_COLUMN_INDEX = 6;
        internal const int MEAN_SIGNAL_STRENGTH_COLUMN_INDEX = 7;
        internal const int BATTERY_COUNT_COLUMN_INDEX = 8;
        internal const int MEAN_BATTERY_LEVEL_COLUMN_INDEX = 9;

        /// <summary>
        /// Slots 0 to 5 and slots 6 to 11 both map to rows 8 to 13; the column shift keeps the two
        /// groups apart.
        /// </summary>
        private static readonly int[] CHANNEL_ROW_INDEX_LOOKUP = { 8, 9, 10, 11, 12, 13, 8, 9, 10, 11, 12, 13 };

        public DevicePerformanceReportPage(NomadReport report, bool useLocalTime)
            : base(report, useLocalTime)
        {
            PageName = "Device Performance";
            ChannelRowIndexLookup = CHANNEL_ROW_INDEX_LOOKUP;
        }

        public override bool OutputDataToWorkbook(IWorkbook workbook)
        {
            var worksheet = workbook.Worksheets[PageName];            
            var initialRange = worksheet.Cells[0, 0];            
            uint offset = SharedCompnentInfo.Instance.ChannelReportOffsetIndex - 6u;
            int rowOffset = 0;

            foreach (var channel in Report.Channels)
            {
                uint channelIndex = (channel.ChannelIndex < 6) ? channel.ChannelIndex : channel.ChannelIndex - offset;
                int rowIndex = ChannelRowIndexLookup[channelIndex];
                // rowOffset is added to column indices, so the physical link error count goes to
                // column 3 for channels below 6 and to column 16 otherwise.
                rowOffset = (channel.ChannelIndex < 6) ? 0 : 13;
                // Counts are cast to int before they are written; the two means are rounded to 3
                // decimal places.
                initialRange[rowIndex, PHYSICAL_LINK_ERROR_COLUMN_INDEX + rowOffset].Value = (int)channel.PhysicalLinkErrorCount;
                initialRange[rowIndex, LOGICAL_DEVICE_ERROR_COLUMN_INDEX + rowOffset].Value = (int)channel.LogicalDeviceErrorCount;
                initialRange[rowIndex, BC_ERROR_COLUMN_INDEX + rowOffset].Value = (int)channel.BCErrorCount;
                initialRange[rowIndex, SIGNAL_STRENGTH_COUNT_COLUMN_INDEX + rowOffset].Value = (int)channel.SignalStrengthMessageCount;
                initialRange[rowIndex, MEAN_SIGNAL_STRENGTH_COLUMN_INDEX + rowOffset].Value = Math.Round(channel.MeanSignalStrength, 3);
                initialRange[rowIndex, BATTERY_COUNT_COLUMN_INDEX + rowOffset].Value = (int)channel.BatteryMessageCount;
                initialRange[rowIndex, MEAN_BATTERY_LEVEL_COLUMN_INDEX + rowOffset].Value = Math.Round(channel.MeanBatteryLevel, 3);
            }
            
            var worksheetColumn = worksheet.Cells["B:B"];
            worksheetColumn.Columns.AutoFit();
            // After AutoFit, column B is made 2 units wider than its fitted width.
            worksheetColumn.Columns.ColumnWidth = worksheetColumn.Columns.ColumnWidth + 2;

            return true;
        }
    }
}
