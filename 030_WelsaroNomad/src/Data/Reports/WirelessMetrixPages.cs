/*
 * Builds one sheet per channel from companion measurement files and fills the "DM Analysis" sheet
 * from them. The page object copies up to six files per source file into the workbook as sheets
 * DM_CH_1 to DM_CH_6, placed after "DM Analysis". The static RemoveBadColumns then trims those
 * sheets. Calculate copies MOS rows from "VQ_MOSData" into "DM Analysis" and, for each channel
 * sheet, finds each MOS timestamp there, links to it and writes min/avg/max summaries of the rows
 * that follow. Calculate keeps the time mode, row counts and header column positions in static
 * fields, so FormatDateToUtcOrLocal has effect only after Calculate has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SpreadsheetGear;
using Miroria.Components.Shared;

namespace Welsaro.Nomad.Data.Reports
{

    /// <summary>
    /// Report page whose own workbook output is only the copying of channel sheets. The rest of the
    /// work runs through static methods that take the workbook as an argument and share state
    /// through static fields, so values left by one report stay visible to the next call in the
    /// same process.
    /// </summary>
    public class WirelessMetrixPages : Welsaro.Nomad.Data.Reports.Pages.NomadReportPageBase
    {
        /// <summary>
        /// Time mode stored by Calculate and read by both timestamp converters and by the private
        /// FormatDateToUtcOrLocal; it keeps its last value across calls and instances.
        /// </summary>
        private static bool UserLocalTIme;
        /// <summary>
        /// Zero-based column positions in the channel sheet being processed, set from its header
        /// row through MapColumnNameToIndex. A header that is not found leaves the position from
        /// the previous sheet, or 0 if nothing has matched yet.
        /// </summary>
        private static int sidIndex;
        private static int delayIndex;
        private static int packetIndex;
        private static int jitterIndex;
        private static int rsrpIndex;
        private static int rsrqIndex;
        private static int sinrIndex;

        /// <summary>
        /// PageName is also the name of the sheet AddDMSheets copies after, so a workbook without a
        /// sheet of that name gets no channel sheets.
        /// </summary>
        public WirelessMetrixPages(NomadReport report, bool userLocalTime)
            : base(report, userLocalTime)
        {
            PageName = "DM Analysis";
        }

        /// <summary>
        /// Only copies the channel sheets in; trimming and calculation happen later through the
        /// static methods. Returns true whether or not any file or sheet was found.
        /// </summary>
        public override bool OutputDataToWorkbook(IWorkbook workbook)
        {


            AddDMSheets(workbook);
            return true;
        }

        /// <summary>
        /// Used-range row count of "VQ_MOSData", set by AddMosData and again by Calculate; it
        /// bounds the outer loop of CalcWM and CalcWMOld.
        /// </summary>
        public static int LastRowCount { get; set; }

        /// <summary>
        /// Used-range row counts of DM_CH_1 to DM_CH_6 as recorded by SetWMRowCounts during
        /// Calculate. They stay 0 until then, so FormatDateToUtcOrLocal converts no rows for a
        /// sheet Calculate has not processed.
        /// </summary>
        private static int LastRowWM_CH1 { get; set; }
        private static int LastRowWM_CH2 { get; set; }
        private static int LastRowWM_CH3 { get; set; }
        private static int LastRowWM_CH4 { get; set; }
        private static int LastRowWM_CH5 { get; set; }
        private static int LastRowWM_CH6 { get; set; }

        /// <summary>
        /// For each report source file, looks in the same directory for files named after it with
        /// suffixes _0 to _5, and copies the first worksheet of each file it finds into this
        /// workbook.
        /// </summary>
        private void AddDMSheets(IWorkbook workbook)
        {
            // With no anchor sheet there is nowhere to insert the copies, so the method returns
            // without adding anything.
            var sheetToCopyAfter = workbook.Worksheets[PageName];
            if(sheetToCopyAfter == null)
            {
                return;
            }
            // Each copy goes after the sheet added before it, so the channel sheets end up in
            // ascending order right after "DM Analysis".
            var previousSheet = sheetToCopyAfter;
            // Load DMS
            foreach (ReportSourceFile sourceFile in Report.SourceFiles)
            {

                var dir = Path.GetDirectoryName(sourceFile.FilePath);
                string filename = Path.GetFileNameWithoutExtension(sourceFile.FilePath);

                // Suffix i maps to sheet DM_CH_(i + 1): for example a file ending in _2 becomes
                // DM_CH_3. For each suffix .xlsx is tried first, then .xls, then .csv, and only
                // the first file that exists is used.
                for (var i = 0; i < 6; i++)
                {
                    // The path is joined with a literal backslash separator rather than
                    // Path.Combine.
                    var fileXLSX = dir + "\\" + filename + "_" + i + ".xlsx";
                    var fileXLS = dir + "\\" + filename + "_" + i + ".xls";
                    var fileCSV = dir + "\\" + filename + "_" + i + ".csv";

                    int wmIndex = i + 1;
                    var newWorkSheetName = "DM_CH_" + wmIndex;
                    if (File.Exists(fileXLSX))
                    {
                        var newWorkbook = Factory.GetWorkbook(fileXLSX);
                        // Only the first sheet of the opened file is copied; any other sheets in
                        // that file are not used.
                        newWorkbook.Worksheets[0].CopyAfter(previousSheet);
                        // The rename goes to the sheet right after previousSheet, where CopyAfter
                        // has placed the copy.
                        workbook.Worksheets[previousSheet.Index + 1].Name = newWorkSheetName;
                        // Flags in the shared component state that at least one channel sheet was
                        // added.
                        SharedCompnentInfo.Instance.WMSheetsAvailable = true;

                        // Looked up again under its new name so that the next copy is placed after
                        // this one.
                        previousSheet = workbook.Worksheets[newWorkSheetName];
                    }
                    else if (File.Exists(fileXLS))
                    {
                        var newWorkbook = Factory.GetWorkbook(fileXLS);
                        newWorkbook.Worksheets[0].CopyAfter(previousSheet);
                        workbook.Worksheets[previousSheet.Index + 1].Name = newWorkSheetName;
                        SharedCompnentInfo.Instance.WMSheetsAvailable = true;

                        previousSheet = workbook.Worksheets[newWorkSheetName];
                    }
                    else if (File.Exists(fileCSV))
                    {
                        var newWorkbook = Factory.GetWorkbook(fileCSV);
                        newWorkbook.Worksheets[0].CopyAfter(previousSheet);
                        workbook.Worksheets[previousSheet.Index + 1].Name = newWorkSheetName;
                        SharedCompnentInfo.Instance.WMSheetsAvailable = true;

                        previousSheet = workbook.Worksheets[newWorkSheetName];
                    }
                }
                
              
            }
        }

        /// <summary>
        /// Trims each channel sheet that exists to the layout CalcWM and FormatDateToUtcOrLocal
        /// read: headers in row 0 and timestamps in column C, index 2. Sheets that are missing are
        /// skipped.
        /// </summary>
        public static void RemoveBadColumns(IWorkbook workbook, bool userLocalTime = false )
        {
            for (int i = 1; i <= 6; i++)
            {
                var worksheetname = "DM_CH_" + i;
                var wksheet = workbook.Worksheets[worksheetname];
                // Columns are deleted from right to left so that each deletion does not shift the
                // letters of the columns still to be removed; deleting B first would move the
                // original D into C and the wrong column would go next.
                if (wksheet != null)
                {
                    // Delete the first five rows
                    wksheet.Cells["A1:B5"].EntireRow.Delete();

                    // remove columns G, E, D and B
                    wksheet.Cells["G1:G1"].EntireColumn.Delete();
                    wksheet.Cells["E1:E1"].EntireColumn.Delete();
                    wksheet.Cells["D1:D1"].EntireColumn.Delete();
                                      
                    wksheet.Cells["B1:B1"].EntireColumn.Delete();

                    // Format date
                    var col = wksheet.Cells["C1:C1"].EntireColumn;
                    // After the four deletions the remaining original columns read A, C, F, H and
                    // so on, so the column now lettered C holds what was originally column F.
                    col.NumberFormat = "mm/dd/yyyy hh:mm:ss";
                    col.AutoFit();

                }
            }
        }

        /// <summary>
        /// Entry point for the analysis: stores the time mode, fills "DM Analysis" from
        /// "VQ_MOSData", then processes each channel sheet that exists, in order 1 to 6. Both named
        /// sheets must exist, since their lookups are used without a null check.
        /// </summary>
        public static void Calculate(IWorkbook workbook, bool userLocalTime, List<ChannelPair> ChannelPairs)
        {
            UserLocalTIme = userLocalTime;
            AddMosData(workbook, ChannelPairs);

            // Reads the same count AddMosData already stored; CalcWM walks r up to this value.
            LastRowCount = workbook.Worksheets["VQ_MOSData"].UsedRange.RowCount;
            
            for (int i = 1; i <= 6; i++)
            {
                var worksheetname = "DM_CH_" + i;
                var wksheet = workbook.Worksheets[worksheetname];
                if (wksheet != null)
                {
                    // Header mapping and calculation run together for one sheet at a time, so the
                    // static column positions belong to the sheet being calculated.
                    SetWMRowCounts(i,wksheet,workbook,worksheetname);
                    
                }
            }

        }

        /// <summary>
        /// Copies each MOS row of "VQ_MOSData" into "DM Analysis" eight rows lower, then, when
        /// channel pairs are given, overwrites the per-channel MOS cells according to the pairing.
        /// </summary>
        private static void AddMosData(IWorkbook workbook, List<ChannelPair> ChannelPairs)
        {
            var VQ_MOSData = workbook.Worksheets["VQ_MOSData"];

            var DM_Analysis = workbook.Worksheets["DM Analysis"];

            LastRowCount = VQ_MOSData.UsedRange.RowCount;
            var VQ_MOSData_rowCnt = LastRowCount;
            // Zero-based rows from 2 up to one less than the used row count are copied. VQ row r
            // lands in DM row 8 + r, so VQ row 2 becomes DM row 10, which CalcWM reads back as 7 +
            // r with r = 3.
            for (int r = 2; r < VQ_MOSData_rowCnt; r++)
            {
                if (VQ_MOSData.Cells[r, 0] == null) continue;

                DateTime scoretime = (DateTime.FromOADate(Convert.ToDouble(VQ_MOSData.Cells[r, 0].Value)));
                DM_Analysis.Cells[8 + r, 0].Value = VQ_MOSData.Cells[r, 0].Value;
                // Column 1 gets a running number that starts at 1 for VQ row 2.
                DM_Analysis.Cells[8 + r, 1].Value = (r - 1);
                // DM columns 2 to 7 take VQ columns 3 to 8, one per channel; CalcWM for channel
                // sheet i reads DM column i + 1 to decide which MOS rows to search.
                DM_Analysis.Cells[8 + r, 2].Value = VQ_MOSData.Cells[r, 3].Value;
                DM_Analysis.Cells[8 + r, 3].Value = VQ_MOSData.Cells[r, 4].Value;
                DM_Analysis.Cells[8 + r, 4].Value = VQ_MOSData.Cells[r, 5].Value;
                DM_Analysis.Cells[8 + r, 5].Value = VQ_MOSData.Cells[r, 6].Value;
                DM_Analysis.Cells[8 + r, 6].Value = VQ_MOSData.Cells[r, 7].Value;
                DM_Analysis.Cells[8 + r, 7].Value = VQ_MOSData.Cells[r, 8].Value;

                // Even rows are shaded across columns 0 to 49, which covers the last channel
                // block, whose summaries end at column 43 + 6 = 49.
                if (r % 2 == 0)
                {
                    for (int c = 0; c <= 49; c++)
                    {
                        DM_Analysis.Cells[8 + r, c].Interior.ColorIndex = 23;
                    }
                }
            }

            // The pairing pass runs only for a non-null, non-empty list; otherwise the values from
            // the first pass stand.
            if (ChannelPairs != null)
            {
                if (ChannelPairs.Any())
                {
                    // Second pass: VQ columns 9 to 14 hold values for mobile-side channel index 0
                    // to 5. Each value goes to DM column 2 + BaseSiteChannelIndex of the first
                    // pair with that mobile index, replacing what the first pass wrote there.
                    for (int r = 2; r < VQ_MOSData_rowCnt; r++)
                    {
                        if (VQ_MOSData.Cells[r, 9] != null)
                        {
                            try
                            {
                                // Example: a pair with mobile index 0 and base index 3 sends VQ
                                // column 9 to DM column 5. Each block has no branch for a base
                                // index equal to its own mobile index or outside 0 to 5, so such a
                                // pair writes nothing.
                                var chpair = ChannelPairs.Where(x => x.MobileSideChannelIndex == 0).FirstOrDefault();
                                if (chpair != null)
                                {
                                    if (chpair.BaseSiteChannelIndex == 1)
                                    {
                                        DM_Analysis.Cells[8 + r, 3].Value = VQ_MOSData.Cells[r, 9].Value;
                                    }
                                    else if (chpair.BaseSiteChannelIndex == 2)
                                    {
                                        DM_Analysis.Cells[8 + r, 4].Value = VQ_MOSData.Cells[r, 9].Value;
                                    }

                                    else if (chpair.BaseSiteChannelIndex == 3)
                                    {
                                        DM_Analysis.Cells[8 + r, 5].Value = VQ_MOSData.Cells[r, 9].Value;
                                    }

                                    else if (chpair.BaseSiteChannelIndex == 4)
                                    {
                                        DM_Analysis.Cells[8 + r, 6].Value = VQ_MOSData.Cells[r, 9].Value;
                                    }

                                    else if (chpair.BaseSiteChannelIndex == 5)
                                    {
                                        DM_Analysis.Cells[8 + r, 7].Value = VQ_MOSData.Cells[r, 9].Value;
                                    }
                                }
                            }
                            catch (Exception)
                            {

                                throw;
                            }
                        }
                        if (VQ_MOSData.Cells[r, 10] != null)
                        {
                            // As in every block, the pair is looked up again for each row and only
                            // the first pair with this mobile index is used.
                            var chpair = ChannelPairs.Where(x => x.MobileSideChannelIndex == 1).FirstOrDefault();
                            if (chpair != null)
                            {
                                if (chpair.BaseSiteChannelIndex == 0)
                                {
                                    DM_Analysis.Cells[8 + r, 2].Value = VQ_MOSData.Cells[r, 10].Value;
                                }
                                
                                else if (chpair.BaseSiteChannelIndex == 2)
                                {
                                    DM_Analysis.Cells[8 + r, 4].Value = VQ_MOSData.Cells[r, 10].Value;
                                }

                                else if (chpair.BaseSiteChannelIndex == 3)
                                {
                                    DM_Analysis.Cells[8 + r, 5].Value = VQ_MOSData.Cells[r, 10].Value;
                                }

                                else if (chpair.BaseSiteChannelIndex == 4)
                                {
                                    DM_Analysis.Cells[8 + r, 6].Value = VQ_MOSData.Cells[r, 10].Value;
                                }

                                else if (chpair.BaseSiteChannelIndex == 5)
                                {
                                    DM_Analysis.Cells[8 + r, 7].Value = VQ_MOSData.Cells[r, 10].Value;
                                }
                            }

                        }
                        if (VQ_MOSData.Cells[r, 11] != null)
                        {
                            var chpair = ChannelPairs.Where(x => x.MobileSideChannelIndex == 2).FirstOrDefault();
                            if (chpair != null)
                            {
                                if (chpair.BaseSiteChannelIndex == 0)
                                {
                                    DM_Analysis.Cells[8 + r, 2].Value = VQ_MOSData.Cells[r, 11].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 1)
                                {
                                    DM_Analysis.Cells[8 + r, 3].Value = VQ_MOSData.Cells[r, 11].Value;
                                }

                                else if (chpair.BaseSiteChannelIndex == 3)
                                {
                                    DM_Analysis.Cells[8 + r, 5].Value = VQ_MOSData.Cells[r, 11].Value;
                                }

                                else if (chpair.BaseSiteChannelIndex == 4)
                                {
                                    DM_Analysis.Cells[8 + r, 6].Value = VQ_MOSData.Cells[r, 11].Value;
                                }

                                else if (chpair.BaseSiteChannelIndex == 5)
                                {
                                    DM_Analysis.Cells[8 + r, 7].Value = VQ_MOSData.Cells[r, 11].Value;
                                }
                            }
                        }
                        if (VQ_MOSData.Cells[r, 12] != null)
                        {
                            var chpair = ChannelPairs.Where(x => x.MobileSideChannelIndex == 3).FirstOrDefault();
                            if (chpair != null)
                            {
                                if (chpair.BaseSiteChannelIndex == 0)
                                {
                                    DM_Analysis.Cells[8 + r, 2].Value = VQ_MOSData.Cells[r, 12].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 1)
                                {
                                    DM_Analysis.Cells[8 + r, 3].Value = VQ_MOSData.Cells[r, 12].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 2)
                                {
                                    DM_Analysis.Cells[8 + r, 4].Value = VQ_MOSData.Cells[r, 12].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 4)
                                {
                                    DM_Analysis.Cells[8 + r, 6].Value = VQ_MOSData.Cells[r, 12].Value;
                                }

                                else if (chpair.BaseSiteChannelIndex == 5)
                                {
                                    DM_Analysis.Cells[8 + r, 7].Value = VQ_MOSData.Cells[r, 12].Value;
                                }
                            }

                        }
                        if (VQ_MOSData.Cells[r, 13] != null)
                        {
                            var chpair = ChannelPairs.Where(x => x.MobileSideChannelIndex == 4).FirstOrDefault();
                            if (chpair != null)
                            {
                                if (chpair.BaseSiteChannelIndex == 0)
                                {
                                    DM_Analysis.Cells[8 + r, 2].Value = VQ_MOSData.Cells[r, 13].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 1)
                                {
                                    DM_Analysis.Cells[8 + r, 3].Value = VQ_MOSData.Cells[r, 13].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 2)
                                {
                                    DM_Analysis.Cells[8 + r, 4].Value = VQ_MOSData.Cells[r, 13].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 3)
                                {
                                    DM_Analysis.Cells[8 + r, 5].Value = VQ_MOSData.Cells[r, 13].Value;
                                }


                                else if (chpair.BaseSiteChannelIndex == 5)
                                {
                                    DM_Analysis.Cells[8 + r, 7].Value = VQ_MOSData.Cells[r, 13].Value;
                                }
                            }
                        }
                        if (VQ_MOSData.Cells[r, 14] != null)
                        {
                            var chpair = ChannelPairs.Where(x => x.MobileSideChannelIndex == 5).FirstOrDefault();
                            if (chpair != null)
                            {
                                if (chpair.BaseSiteChannelIndex == 0)
                                {
                                    DM_Analysis.Cells[8 + r, 2].Value = VQ_MOSData.Cells[r, 14].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 1)
                                {
                                    DM_Analysis.Cells[8 + r, 3].Value = VQ_MOSData.Cells[r, 14].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 2)
                                {
                                    DM_Analysis.Cells[8 + r, 4].Value = VQ_MOSData.Cells[r, 14].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 3)
                                {
                                    DM_Analysis.Cells[8 + r, 5].Value = VQ_MOSData.Cells[r, 14].Value;
                                }
                                else if (chpair.BaseSiteChannelIndex == 4)
                                {
                                    DM_Analysis.Cells[8 + r, 6].Value = VQ_MOSData.Cells[r, 14].Value;
                                }
                            }

                        }
                    }
                }
            }
           
        }

        /// <summary>
        /// Reads header row 0 of the named sheet across its used columns, logs each header with its
        /// index to the console, and passes it to MapColumnNameToIndex.
        /// </summary>
        private static void GetColumnNames(IWorkbook workbook, string sheetname)
        {
            var wksheet = workbook.Worksheets[sheetname];
            var rows = wksheet.Cells.Rows;
            for (int i = 0; i < wksheet.UsedRange.ColumnCount; i++)
            {
                var colname = rows.Cells[0, i].Value;
                Console.WriteLine("i:" + i + ", colname:" + colname);
                MapColumnNameToIndex(colname,i);

            }
        }

        /// <summary>
        /// A header must match the full text exactly, case included. A blank header cell has a null
        /// value and is skipped.
        /// </summary>
        private static void MapColumnNameToIndex(object colname, int i)
        {
            if (colname == null) return;
            string colnameString = colname.ToString();
            // Text that matches none of the cases leaves every stored position unchanged.
            switch (colnameString)
            {
                case "[Packet Data][RTP][Audio Media Type]Rx Audio Frame Type":
                    sidIndex = i;
                    break;
                case "[Call Test][VoLTE][RTP Analysis]Rx Delay (Avg)":
                    delayIndex = i;
                    break;
                case "[Call Test][VoLTE][RTP Analysis]Rx Loss (Count)":
                    packetIndex = i;
                    break;
                case "[Call Test][VoLTE][RTP Analysis]Rx Jitter (Avg)":
                    jitterIndex = i;
                    break;
                case "[LTE][L1][RF]RSRP":
                    rsrpIndex = i;
                    break;
                case "[LTE][L1][RF]RSRQ":
                    rsrqIndex = i;
                    break;
                case "[LTE][L1][RF]RS SNR":
                    sinrIndex = i;
                    break;

            }
        }

        /// <summary>
        /// Column definitions loaded by ReadWirelessMetrixColumnsjson; left as it was if the file
        /// is missing.
        /// </summary>
        public static List<WirelessMetrixColumn> WirelessMetrixColumns { get; set; }
        private static void ReadWirelessMetrixColumnsjson()
        {

            // A relative name, so the file is looked for in the process's current working
            // directory.
            var flexReportColumnDataFile = "WirelessMetrixColumn.json";
            if (File.Exists(flexReportColumnDataFile))
            {
                var jsonTxt = File.ReadAllText(flexReportColumnDataFile);
                WirelessMetrixColumns = JsonConvert.DeserializeObject<List<WirelessMetrixColumn>>(jsonTxt, SharedCompnentInfo.Instance.JsonSerializerSettings);

                foreach (var wmcol in WirelessMetrixColumns)
                {

                    // Only an entry whose Id prints as "1" is acted on, setting the RSRQ position
                    // from its ColumnIndex; other entries are only kept in the list.
                    switch (wmcol.Id.ToString())
                    {
                        case "1":
                            rsrqIndex = wmcol.ColumnIndex;
                            break;

                    }

                }

            }

        }

        /// <summary>
        /// Picks the first report channel with a TaskType and classifies that task type into two
        /// flags; with no such channel it returns at once.
        /// </summary>
        private void AddMosDataNew(IWorkbook workbook)
        {
            var MOSChannel = Report.Channels.Where(x => x.TaskType != null).FirstOrDefault();
            if (MOSChannel == null)
            {
                return;
            }

            var mosChannelIsMobile = (MOSChannel.TaskType == "AQ_MOBILE" ||
                                      MOSChannel.TaskType == "AQ_BASE");

            var mosChannelIsComposite = (MOSChannel.TaskType == "CPMO2MTVQ" ||
                                         MOSChannel.TaskType == "CPMT2MOVQ");

           
        }

            /// <summary>
            /// Records the sheet's row count, maps its header columns, then runs CalcWM. Channel i
            /// reads MOS from DM column i + 1 and writes into seven DM columns starting at 8 + 7 ×
            /// (i − 1): for channel 3 the link goes to column 22 and summaries to 23 through 28.
            /// </summary>
            private static void SetWMRowCounts(int i, IWorksheet worksheet, IWorkbook workbook, string sheetname)
        {
            if (i == 1)
            {
                LastRowWM_CH1 = worksheet.UsedRange.RowCount;
                GetColumnNames(workbook, sheetname);

                // Calculate

                CalcWM(LastRowWM_CH1, workbook, sheetname, 2, 8);

            }
            else if (i == 2)
            {
                LastRowWM_CH2 = worksheet.UsedRange.RowCount;
                GetColumnNames(workbook, sheetname);
                CalcWM(LastRowWM_CH2, workbook, sheetname, 3, 15);
            }


            else if (i == 3)
            {
                LastRowWM_CH3 = worksheet.UsedRange.RowCount;
                GetColumnNames(workbook, sheetname);
                CalcWM(LastRowWM_CH3, workbook, sheetname, 4, 22);
            }
            else if (i == 4)
            {
                LastRowWM_CH4 = worksheet.UsedRange.RowCount;
                GetColumnNames(workbook, sheetname);
                CalcWM(LastRowWM_CH4, workbook, sheetname, 5, 29);
            }
            else if (i == 5)
            {
                LastRowWM_CH5 = worksheet.UsedRange.RowCount;
                GetColumnNames(workbook, sheetname);
                CalcWM(LastRowWM_CH5, workbook, sheetname, 6, 36);

            }
            else if (i == 6)
            {
                LastRowWM_CH6 = worksheet.UsedRange.RowCount;
                GetColumnNames(workbook, sheetname);
                CalcWM(LastRowWM_CH6, workbook, sheetname, 7, 43);
            }
        }
       
        /// <summary>
        /// For each MOS row in "DM Analysis", finds the channel-sheet row with the same timestamp
        /// to the second, links to it, and summarises the measurement rows from there until ten
        /// seconds later.
        /// </summary>
        private static void CalcWM(int wmrowcount, IWorkbook workbook, string sheetname, int mosindex, int linkindex)
        {
            var wksheet = workbook.Worksheets[sheetname];
            var DM_Analysis = workbook.Worksheets["DM Analysis"];
            // Start row for the channel-sheet search. It moves forward to each match, so later MOS
            // rows search only from the last matched row on, which relies on both sheets being in
            // ascending time order.
            var lastDateMatchIndex = 3;

            // r starts at 3, so DM row 7 + r starts at 10, the first row AddMosData wrote.
            for (int r = 3; r <= LastRowCount; r++)
            {
                for (int i = lastDateMatchIndex; i <= wmrowcount; i++)
                {
                    // A MOS row whose cell for this channel is empty is passed over without
                    // comparing times.
                    if (DM_Analysis.Cells[7 + r, mosindex] == null || DM_Analysis.Cells[7 + r, mosindex].Value == null)
                        continue;


                    // Column index 2 is column C, the timestamp column left by RemoveBadColumns.
                    var dtb = wksheet.Cells[i, 2].Value;
                    try
                    {
                        // The two times go through different converters: in local mode the MOS
                        // time is kept as read while the channel time passes through ToLocalTime;
                        // otherwise both pass through ToUniversalTime.
                        var dm_dt = ConverDoubleToDateTime(DM_Analysis.Cells[7 + r, 0].Value);
                        string dt = "";
                        try
                        {
                            // A cell that cannot be converted leaves dt empty, which cannot equal
                            // the formatted MOS time, so that row simply does not match.
                            var dt1 = ConverDoubleToDateTimeForWMSheets(dtb);
                            dt = dt1.ToString("MM/dd/yyyy hh:mm:ss");
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("Not a date");
                        }


                        // dm_dt is already a DateTime, so this returns it unchanged; both sides
                        // are then compared as text in the same format, to the second.
                        var dtx1 = Convert.ToDateTime(dm_dt);
                        var check_dt = dtx1.ToString("MM/dd/yyyy hh:mm:ss");

                        // Check if date matches
                        if (dt == check_dt)
                        {
                            // Recording the match makes the next MOS row's search start here
                            // rather than at row 3; the inner loop itself continues past a match.
                            lastDateMatchIndex = i;

                            // Cell indices are zero-based while A1 references are one-based, so
                            // row index i becomes A(i + 1): for example i = 4 links to A5 of this
                            // channel sheet.
                            var tocell = i + 1;
                            var ref1 = sheetname + "!A" + tocell;
                            var sh = DM_Analysis.Hyperlinks.Add(DM_Analysis.Cells[7 + r, linkindex], "", ref1, "", "Link");
                            // Offsets 1 to 6 after the link column receive the delay, packet loss,
                            // jitter, RSRQ, RSRP and SINR summaries in that order.
                            var linktodelay = linkindex + 1;
                            var linktorxpacket = linkindex + 2;
                            var linktojitter = linkindex + 3;
                            var linkToRsrq = linkindex + 4;
                            var linkToRsrp = linkindex + 5;
                            var linkToSinr = linkindex + 6;

                            // The lists are created fresh for each match, so each summary covers
                            // one window only.
                            var delays = new List<int>();
                            var rxpacket = new List<int>();
                            var jitter = new List<int>();
                            var rsrq = new List<int>();
                            var rsrp = new List<int>();
                            var sinr = new List<int>();

                            // Scans at most 201 rows starting with the matched row itself, since j
                            // starts at 0.
                            for (int j = 0; j <= 200; j++)
                            {
                                var dt11 = ConverDoubleToDateTimeForWMSheets(wksheet.Cells[i + j, 2].Value);
                                var wmTime = dt11.ToString("MM/dd/yyyy hh:mm:ss");

                                // The ten-second end time is recomputed on each scanned row from
                                // the same MOS time.
                                var dtx = Convert.ToDateTime(dm_dt);
                                dtx = dtx.AddSeconds(10);
                                var dmDtPlus10 = dtx.ToString("MM/dd/yyyy hh:mm:ss");

                                // Stops at the first row whose time text equals the MOS time plus
                                // ten seconds, or equals the fixed sentinel text; otherwise only
                                // the 201-row limit ends the scan. If a conversion throws during
                                // the scan, the catch below logs it and this match keeps its link
                                // but gets no summaries.
                                if (wmTime == dmDtPlus10 || wmTime == "12/30/1899 05:00:00")
                                {
                                    break;
                                }
                                else
                                {
                                    var entireRow = wksheet.Cells.Rows[i + j, 0].EntireRow;
                                    // Every row inside the window is shaded on the channel sheet,
                                    // showing which rows fed the summaries.
                                    entireRow.Interior.ColorIndex = 36;

                                    // Frame type is read from the column mapped to sidIndex; it
                                    // decides only whether jitter is collected.
                                    var sid = wksheet.Cells.Rows[i + j, sidIndex].Value;
                                    // Each metric is collected only when its cell has non-empty
                                    // text. Convert.ToInt32 rounds a fractional value to the
                                    // nearest integer with halves to even, so 12.5 counts as 12
                                    // and 13.5 as 14.
                                    if (wksheet.Cells.Rows[i + j, delayIndex].Value != null && !String.IsNullOrEmpty(wksheet.Cells.Rows[i + j, delayIndex].Value.ToString()))
                                    {
                                        delays.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, delayIndex].Value));
                                    }

                                    if (wksheet.Cells.Rows[i + j, packetIndex].Value != null && !String.IsNullOrEmpty(wksheet.Cells.Rows[i + j, packetIndex].Value.ToString()))
                                    {
                                        rxpacket.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, packetIndex].Value));
                                    }

                                    // A row with no frame-type value contributes no jitter.
                                    if (sid != null)
                                    {
                                        if (!sid.ToString().Contains("SID")) // jitter should be only for VOICE frames. Not for SID frames
                                        {
                                            // Like the other metrics, an empty jitter cell is
                                            // skipped.
                                            if (wksheet.Cells.Rows[i + j, jitterIndex].Value != null && !String.IsNullOrEmpty(wksheet.Cells.Rows[i + j, jitterIndex].Value.ToString()))
                                            {
                                                jitter.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, jitterIndex].Value));
                                            }
                                        }
                                    }

                                    if (wksheet.Cells.Rows[i + j, rsrqIndex].Value != null && !String.IsNullOrEmpty(wksheet.Cells.Rows[i + j, rsrqIndex].Value.ToString()))
                                    {
                                        rsrq.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, rsrqIndex].Value));
                                    }

                                    if (wksheet.Cells.Rows[i + j, rsrpIndex].Value != null && !String.IsNullOrEmpty(wksheet.Cells.Rows[i + j, rsrpIndex].Value.ToString()))
                                    {
                                        rsrp.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, rsrpIndex].Value));
                                    }

                                    if (wksheet.Cells.Rows[i + j, sinrIndex].Value != null && !String.IsNullOrEmpty(wksheet.Cells.Rows[i + j, sinrIndex].Value.ToString()))
                                    {
                                        sinr.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, sinrIndex].Value));
                                    }

                                }
                            }
                            
                            if (delays != null && delays.Any())
                            {
                                // Writes min/avg/max with the average to at most one decimal:
                                // delays 40, 45 and 52 give "40/45.7/52", and an average of
                                // exactly 45 prints as "45". A metric with no collected values
                                // leaves its cell untouched.
                                var calstr = delays.Min().ToString() + "/" + (string.Format("{0:0.#}", delays.Average())) + "/" + delays.Max().ToString();
                                DM_Analysis.Cells[7 + r, linktodelay].Value = calstr;

                            }


                            if (rxpacket != null && rxpacket.Any())
                            {
                                var calstr = rxpacket.Min().ToString() + "/" + (string.Format("{0:0.#}", rxpacket.Average())) + "/" + rxpacket.Max().ToString();
                                DM_Analysis.Cells[7 + r, linktorxpacket].Value = calstr;

                            }

                            if (jitter != null && jitter.Any())
                            {
                                var calstr = jitter.Min().ToString() + "/" + (string.Format("{0:0.#}", jitter.Average())) + "/" + jitter.Max().ToString();
                                DM_Analysis.Cells[7 + r, linktojitter].Value = calstr;

                            }

                            if (rsrq != null && rsrq.Any())
                            {
                                var calstr = rsrq.Min().ToString() + "/" + (string.Format("{0:0.#}", rsrq.Average())) + "/" + rsrq.Max().ToString();
                                DM_Analysis.Cells[7 + r, linkToRsrq].Value = calstr;

                            }
                            if (rsrp != null && rsrp.Any())
                            {
                                var calstr = rsrp.Min().ToString() + "/" + (string.Format("{0:0.#}", rsrp.Average())) + "/" + rsrp.Max().ToString();
                                DM_Analysis.Cells[7 + r, linkToRsrp].Value = calstr;

                            }

                            if (sinr != null && sinr.Any())
                            {
                                var calstr = sinr.Min().ToString() + "/" + (string.Format("{0:0.#}", sinr.Average())) + "/" + sinr.Max().ToString();
                                DM_Analysis.Cells[7 + r, linkToSinr].Value = calstr;
                            }

                        }


                    }
                    catch (Exception e)
                    {
                        // An exception while handling one candidate row is logged to the console
                        // and the search moves on to the next row.
                        Console.WriteLine("Error " + e.Message);

                    }
                }
            }

                
            
        }
        /// <summary>
        /// Turns an OLE Automation date number into a DateTime of unspecified kind. In UTC mode
        /// ToUniversalTime treats that value as machine local time and shifts it by the local
        /// offset; in local mode it is returned as read.
        /// </summary>
        private static DateTime ConverDoubleToDateTime(object val)
        {
            var dtdm = (DateTime.FromOADate(Convert.ToDouble(val)));
            if (UserLocalTIme)
            {
                return dtdm;
            }
            else
            {
                return dtdm.ToUniversalTime();
            }
            
        }
        /// <summary>
        /// Same as ConverDoubleToDateTime in UTC mode, but in local mode calls ToLocalTime, which
        /// treats the unspecified-kind value as UTC and shifts it to machine local time.
        /// </summary>
        private static DateTime ConverDoubleToDateTimeForWMSheets(object val)
        {
            var dtdm = (DateTime.FromOADate(Convert.ToDouble(val)));
            if (UserLocalTIme)
            {
                return dtdm.ToLocalTime();
            }
            else
            {
                return dtdm.ToUniversalTime();
            }

        }

        /// <summary>
        /// Passes each existing channel sheet to the private overload with the row count Calculate
        /// stored for it; before Calculate those counts are 0 and nothing is converted.
        /// </summary>
        public static void FormatDateToUtcOrLocal(IWorkbook workbook)
        {

            for (int i = 1; i <= 6; i++)
            {
                var worksheetname = "DM_CH_" + i;
                var wksheet = workbook.Worksheets[worksheetname];
                if (wksheet != null)
                {
                    if (i == 1)
                    {
                        FormatDateToUtcOrLocal(workbook, worksheetname, LastRowWM_CH1);

                    }
                    else if (i == 2)
                    {
                        FormatDateToUtcOrLocal(workbook, worksheetname, LastRowWM_CH2);
                    }


                    else if (i == 3)
                    {
                        FormatDateToUtcOrLocal(workbook, worksheetname, LastRowWM_CH3);
                    }
                    else if (i == 4)
                    {
                        FormatDateToUtcOrLocal(workbook, worksheetname, LastRowWM_CH4);
                    }
                    else if (i == 5)
                    {
                        FormatDateToUtcOrLocal(workbook, worksheetname, LastRowWM_CH5);
                    }
                    else if (i == 6)
                    {
                        FormatDateToUtcOrLocal(workbook, worksheetname, LastRowWM_CH6);
                    }

                }
            }

        }

        /// <summary>
        /// Acts only in local mode: rewrites column C of rows 1 through wmrowcount as local time,
        /// leaving header row 0 alone. Each cell is read as an OLE Automation number, so a cell
        /// whose text cannot be read as a number throws out of the whole call.
        /// </summary>
        private static void FormatDateToUtcOrLocal(IWorkbook workbook, string sheetname, int wmrowcount)
        {
            if (UserLocalTIme)
            {
                var wmsheet = workbook.Worksheets[sheetname];

                for (int r = 1; r <= wmrowcount; r++)
                {
                    var dtb = (DateTime.FromOADate(Convert.ToDouble(wmsheet.Cells[r, 2].Value)));

                    // A DateTime is stored back in place of the original number.
                    wmsheet.Cells[r, 2].Value = dtb.ToLocalTime();
                }

            }
        }
        /// <summary>
        /// Variant of CalcWM marked Obsolete. Its outer loop walks channel-sheet rows and its inner
        /// loop MOS rows, with no resume point, and both timestamps use ConverDoubleToDateTime.
        /// Metrics come from fixed column indexes 11, 13, 14, 15, 22, 23 and 24 rather than header
        /// lookups.
        /// </summary>
        [Obsolete]
        private static void CalcWMOld(int wmrowcount, IWorkbook workbook, string sheetname, int mosindex, int linkindex)

        {
            var wksheet = workbook.Worksheets[sheetname];
            var DM_Analysis = workbook.Worksheets["DM Analysis"];

            for (int i = 1; i <= wmrowcount; i++)
            {
                for (int r = 3; r <= LastRowCount; r++)
                {
                    var dtb = wksheet.Cells[i, 2].Value;
                    if (DM_Analysis.Cells[7 + r, mosindex] != null && DM_Analysis.Cells[7 + r, mosindex].Value != null)
                    {

                        try
                        {
                            var dm_dt = ConverDoubleToDateTime(DM_Analysis.Cells[7 + r, 0].Value);
                            string dt = "";
                            try
                            {
                                var dt1 = ConverDoubleToDateTime(dtb);
                                dt = dt1.ToString("MM/dd/yyyy hh:mm:ss");
                            }
                            catch (Exception)
                            {
                                Console.WriteLine("Not a date");
                            }
                          

                            var dtx1 = Convert.ToDateTime(dm_dt);
                            var check_dt = dtx1.ToString("MM/dd/yyyy hh:mm:ss");

                            // Check if date matches
                            if (dt == check_dt)
                            {
                                var tocell = i + 1;
                                var ref1 = sheetname + "!A" + tocell;
                                var sh = DM_Analysis.Hyperlinks.Add(DM_Analysis.Cells[7 + r, linkindex], "", ref1, "", "Link");
                                var linktodelay = linkindex + 1;
                                var linktorxpacket = linkindex + 2;
                                var linktojitter = linkindex + 3;
                                var linkToRsrq = linkindex+ 4;
                                var linkToRsrp = linkindex + 5;
                                var linkToSinr = linkindex + 6;

                                var delays = new List<Int32>();
                                var rxpacket = new List<Int32>();
                                var jitter = new List<Int32>();
                                var rsrq = new List<Int32>();
                                var rsrp = new List<Int32>();
                                var sinr = new List<Int32>();

                                for (int j = 0; j <= 200; j++)
                                {
                                    var dt11 = ConverDoubleToDateTime(wksheet.Cells[i + j, 2].Value);
                                    var wmTime = dt11.ToString("MM/dd/yyyy hh:mm:ss");

                                    var dtx = Convert.ToDateTime(dm_dt);
                                    dtx= dtx.AddSeconds(10);
                                    var dmDtPlus10 = dtx.ToString("MM/dd/yyyy hh:mm:ss");

                                    if (wmTime == dmDtPlus10 || wmTime== "12/30/1899 05:00:00")
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        var entireRow = wksheet.Cells.Rows[i + j, 0].EntireRow;
                                        entireRow.Interior.ColorIndex = 36;

                                        var sid = wksheet.Cells.Rows[i + j, 11].Value;
                                        
                                            // Values are added for every scanned row without the
                                            // empty-cell checks of CalcWM, so an empty cell counts
                                            // as 0 in the summary.
                                            delays.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, 13].Value));

                                            rxpacket.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, 14].Value));

                                            if (sid != null)
                                            {
                                                if (!sid.ToString().Contains("SID")) // jitter should be only for VOICE frames. Not for SID frames
                                                {
                                                    jitter.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, 15].Value));
                                                }
                                            }


                                            rsrq.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, 22].Value));
                                            rsrp.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, 23].Value));
                                            sinr.Add(Convert.ToInt32(wksheet.Cells.Rows[i + j, 24].Value));

                                    }
                                }
                                if (delays != null && delays.Any())
                                {
                                    var calstr = delays.Min().ToString() + "/" + (string.Format("{0:0.#}", delays.Average())) + "/" + delays.Max().ToString();
                                    DM_Analysis.Cells[7 + r, linktodelay].Value = calstr;

                                }


                                if (rxpacket != null && rxpacket.Any())
                                {
                                    var calstr = rxpacket.Min().ToString() + "/" + (string.Format("{0:0.#}", rxpacket.Average())) + "/" + rxpacket.Max().ToString();
                                    DM_Analysis.Cells[7 + r, linktorxpacket].Value = calstr;

                                }

                                if (jitter != null && jitter.Any())
                                {
                                    var calstr = jitter.Min().ToString() + "/" + (string.Format("{0:0.#}", jitter.Average())) + "/" + jitter.Max().ToString();
                                    DM_Analysis.Cells[7 + r, linktojitter].Value = calstr;

                                }

                                if (rsrq != null && rsrq.Any())
                                {
                                    var calstr = rsrq.Min().ToString() + "/" + (string.Format("{0:0.#}", rsrq.Average())) + "/" + rsrq.Max().ToString();
                                    DM_Analysis.Cells[7 + r, linkToRsrq].Value = calstr;

                                }
                                if (rsrp != null && rsrp.Any())
                                {
                                    var calstr = rsrp.Min().ToString() + "/" + (string.Format("{0:0.#}", rsrp.Average())) + "/" + rsrp.Max().ToString();
                                    DM_Analysis.Cells[7 + r, linkToRsrp].Value = calstr;

                                }

                                if (sinr != null && sinr.Any())
                                {
                                    var calstr = sinr.Min().ToString() + "/" + (string.Format("{0:0.#}", sinr.Average())) + "/" + sinr.Max().ToString();
                                    DM_Analysis.Cells[7 + r, linkToSinr].Value = calstr;
                                }

                            }

                        }
                        catch (Exception e)
                        {
                             Console.WriteLine("Error "+ e.Message);

                        }
                    }
                }
            }

        }

      



    }
}
