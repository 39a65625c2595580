// Stand-in for the commercial SpreadsheetGear spreadsheet engine (not served by any registry): a plain
// workbook/worksheet/cell model that holds the values the Nomad report pages (030) write and read, with
// the members they call. Numbers are held as double and dates as OLE Automation serial numbers, as
// SpreadsheetGear does; Factory.GetWorkbook reads a .csv file or the sheets of an .xlsx file, a workbook set
// opens an .xlsx workbook from memory (030's report template), and SaveAs writes one (values, number formats,
// column widths, merged cells). The .xlsx file format is read and written through the Open XML SDK
// (package DocumentFormat.OpenXml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

using Xl = DocumentFormat.OpenXml.Spreadsheet;

using Sheet = SpreadsheetGear.Worksheet;

namespace SpreadsheetGear
{


    public static class Factory
    {
        /// <summary>A new workbook with one empty sheet, "Sheet1".</summary>
        public static IWorkbook GetWorkbook()
        {
            var workbook = new Workbook();
            workbook.AddSheet("Sheet1");
            return workbook;
        }

        /// <summary>Reads a .csv file or the sheets of an .xlsx file into a new workbook.</summary>
        public static IWorkbook GetWorkbook(string fileName)
        {
            var workbook = new Workbook();
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".csv":
                    FileReaders.ReadCsv(fileName, workbook.AddSheet(Path.GetFileNameWithoutExtension(fileName)));
                    break;
                case ".xlsx":
                    using (var stream = File.OpenRead(fileName)) FileReaders.ReadXlsx(stream, workbook);
                    break;
                // SpreadsheetGear also opens .xls workbooks, but here any extension other than
                // .csv or .xlsx throws.
                default:
                    throw new NotSupportedException("The SpreadsheetGear stand-in reads .csv and .xlsx files only: " + fileName);
            }
            return workbook;
        }

        public static IWorkbookSet GetWorkbookSet()
        {
            return new WorkbookSet();
        }
    }

    public interface IWorkbookSet
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        /// <summary>Opens the .xlsx workbook held in the buffer.</summary>
        IWorkbook OpenFromMemory(byte[] buffer);
    }

    /// <summary>The file formats SaveAs writes.</summary>
    public enum FileFormat
    {
        OpenXMLWorkbook
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        /// <summary>Writes the workbook to the file, replacing it.</summary>
        void SaveAs(string filename, FileFormat fileFormat);
    }

    public interface IWorksheets
    {
        /// <summary>The sheet of that name (case-insensitive), or null.</summary>
        IWorksheet this[string name] { get; }
        IWorksheet this[int index] { get; }
        int Count { get; }
        IWorksheet Add();
    }

    public interface IWorksheet
    {
        string Name { get; set; }
        /// <summary>The sheet's zero-based position in its workbook.</summary>
        int Index { get; }
        IWorkbook Workbook { get; }
        /// <summary>All cells of the sheet, from A1.</summary>
        IRange Cells { get; }
        /// <summary>From A1 to the last row and column holding a value.</summary>
        IRange UsedRange { get; }
        /// <summary>Copies this sheet, values and formats, into the other sheet's workbook right after it.</summary>
        void CopyAfter(IWorksheet sheet);
        IHyperlinks Hyperlinks { get; }
    }

    public interface IHyperlinks
    {
        int Count { get; }
        IHyperlink this[int index] { get; }
        /// <summary>Links the anchor cell to an address (file or URL) and/or a place in the workbook ("Sheet!A10"); the cell shows textToDisplay.</summary>
        IHyperlink Add(IRange anchor, string address, string subAddress, string screenTip, string textToDisplay);
    }

    public interface IHyperlink
    {
        IRange Range { get; }
        string Address { get; }
        string SubAddress { get; }
        string ScreenTip { get; }
        string TextToDisplay { get; }
    }

    public interface IInterior
    {
        int ColorIndex { get; set; }
    }

    public interface IRange
    {
        /// <summary>The cell at row and column offsets from this range's top-left cell.</summary>
        IRange this[int row, int column] { get; }
        /// <summary>The cells between two offsets from this range's top-left cell.</summary>
        IRange this[int row1, int column1, int row2, int column2] { get; }
        /// <summary>A range by A1 address relative to this range ("B:B", "A1:B5", "C3").</summary>
        IRange this[string address] { get; }
        /// <summary>The top-left cell's value; setting writes every cell of the range.</summary>
        object Value { get; set; }
        /// <summary>The range's cells, indexed like the range itself.</summary>
        IRange Cells { get; }
        IRange Rows { get; }
        IRange Columns { get; }
        IRange EntireRow { get; }
        IRange EntireColumn { get; }
        int Row { get; }
        int Column { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        string NumberFormat { get; set; }
        double ColumnWidth { get; set; }
        IInterior Interior { get; }
        IWorksheet Worksheet { get; }
        void Merge();
        void AutoFit();
        /// <summary>Deletes the range's rows (an entire-row range) or columns (an entire-column range), shifting the rest up or left.</summary>
        void Delete();
    }

    internal class WorkbookSet : IWorkbookSet, IWorkbooks
    {
        public IWorkbooks Workbooks { get { return this; } }

        public IWorkbook OpenFromMemory(byte[] buffer)
        {
            var workbook = new Workbook();
            using (var stream = new MemoryStream(buffer)) FileReaders.ReadXlsx(stream, workbook);
            return workbook;
        }
    }

    internal class Workbook : IWorkbook, IWorksheets
    {
        internal readonly List<Worksheet> Sheets = new List<Worksheet>();

        public IWorksheets Worksheets { get { return this; } }

        public IWorksheet this[string name]
        {
            get { return Sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public IWorksheet this[int index] { get { return Sheets[index]; } }

        public int Count { get { return Sheets.Count; } }

        public IWorksheet Add()
        {
            return AddSheet("Sheet" + (Sheets.Count + 1));
        }

        internal Worksheet AddSheet(string name)
        {
            var sheet = new Worksheet(this, name);
            Sheets.Add(sheet);
            return sheet;
        }

        /// <summary>
        /// The file gets values, number formats, column widths and merged cells only. Interior
        /// colours and hyperlinks set on the sheets are left out, though SpreadsheetGear saves
        /// both. The file format argument is ignored.
        /// </summary>
        public void SaveAs(string filename, FileFormat fileFormat)
        {
            using (var stream = File.Create(filename)) FileWriters.WriteXlsx(this, stream);
        }
    }

    internal class Cell
    {
        public object Value;
        public string NumberFormat = "General";
        public int ColorIndex = -4142;

        public Cell Copy()
        {
            return new Cell { Value = Value, NumberFormat = NumberFormat, ColorIndex = ColorIndex };
        }
    }

    internal class Worksheet : IWorksheet
    {
        // Excel's limits, the extent of an entire row or column.
        internal const int MaxRows = 1048576;
        internal const int MaxColumns = 16384;
        internal const double DefaultColumnWidth = 8.43;

        internal Dictionary<long, Cell> CellMap = new Dictionary<long, Cell>();
        internal Dictionary<int, double> ColumnWidths = new Dictionary<int, double>();
        internal readonly List<Tuple<int, int, int, int>> Merges = new List<Tuple<int, int, int, int>>();
        private Workbook _workbook;

        public Worksheet(Workbook workbook, string name)
        {
            _workbook = workbook;
            Name = name;
        }

        public string Name { get; set; }
        public int Index { get { return _workbook.Sheets.IndexOf(this); } }
        public IWorkbook Workbook { get { return _workbook; } }
        public IHyperlinks Hyperlinks { get { return _hyperlinks; } }

        private readonly HyperlinkList _hyperlinks = new HyperlinkList();
        public IRange Cells { get { return new Range(this, 0, 0, MaxRows - 1, MaxColumns - 1); } }

        public IRange UsedRange
        {
            // Counts only cells holding a value and always starts at A1, so an empty sheet gives
            // A1 alone. SpreadsheetGear's used range starts at the first used cell instead.
            get
            {
                var used = CellMap.Where(p => p.Value.Value != null).Select(p => p.Key).ToList();
                if (used.Count == 0) return new Range(this, 0, 0, 0, 0);
                return new Range(this, 0, 0, used.Max(k => (int)(k >> 16)), used.Max(k => (int)(k & 0xFFFF)));
            }
        }

        public void CopyAfter(IWorksheet sheet)
        {
            var target = (Worksheet)sheet;
            // The copy keeps the source's name, so a workbook can end up with two sheets of one
            // name; SpreadsheetGear gives the copy a unique name. Hyperlinks are not copied.
            var copy = new Worksheet(target._workbook, Name)
            {
                CellMap = CellMap.ToDictionary(p => p.Key, p => p.Value.Copy()),
                ColumnWidths = new Dictionary<int, double>(ColumnWidths)
            };
            copy.Merges.AddRange(Merges);
            var sheets = target._workbook.Sheets;
            sheets.Insert(sheets.IndexOf(target) + 1, copy);
        }

        internal static long Key(int row, int column)
        {
            return ((long)row << 16) | (uint)column;
        }

        internal Cell GetCell(int row, int column, bool create)
        {
            Cell cell;
            if (!CellMap.TryGetValue(Key(row, column), out cell) && create)
            {
                cell = new Cell();
                CellMap[Key(row, column)] = cell;
            }
            return cell;
        }

        internal void DeleteRows(int first, int last)
        {
            int count = last - first + 1;
            CellMap = CellMap.Where(p => (int)(p.Key >> 16) < first || (int)(p.Key >> 16) > last)
                .ToDictionary(p => (int)(p.Key >> 16) > last ? Key((int)(p.Key >> 16) - count, (int)(p.Key & 0xFFFF)) : p.Key, p => p.Value);
        }

        internal void DeleteColumns(int first, int last)
        {
            int count = last - first + 1;
            CellMap = CellMap.Where(p => (int)(p.Key & 0xFFFF) < first || (int)(p.Key & 0xFFFF) > last)
                .ToDictionary(p => (int)(p.Key & 0xFFFF) > last ? Key((int)(p.Key >> 16), (int)(p.Key & 0xFFFF) - count) : p.Key, p => p.Value);
            ColumnWidths = ColumnWidths.Where(p => p.Key < first || p.Key > last)
                .ToDictionary(p => p.Key > last ? p.Key - count : p.Key, p => p.Value);
        }
    }

    internal class Hyperlink : IHyperlink
    {
        public IRange Range { get; set; }
        public string Address { get; set; }
        public string SubAddress { get; set; }
        public string ScreenTip { get; set; }
        public string TextToDisplay { get; set; }
    }

    internal class HyperlinkList : IHyperlinks
    {
        private readonly List<IHyperlink> _links = new List<IHyperlink>();

        public int Count { get { return _links.Count; } }
        public IHyperlink this[int index] { get { return _links[index]; } }

        public IHyperlink Add(IRange anchor, string address, string subAddress, string screenTip, string textToDisplay)
        {
            var link = new Hyperlink { Range = anchor, Address = address, SubAddress = subAddress, ScreenTip = screenTip, TextToDisplay = textToDisplay };
            _links.Add(link);
            if (!string.IsNullOrEmpty(textToDisplay)) anchor.Value = textToDisplay;
            return link;
        }
    }

    internal class Range : IRange, IInterior
    {
        private readonly Worksheet _sheet;
        private readonly int _row1, _column1, _row2, _column2;

        public Range(Worksheet sheet, int row1, int column1, int row2, int column2)
        {
            _sheet = sheet;
            _row1 = row1;
            _column1 = column1;
            _row2 = Math.Min(row2, Sheet.MaxRows - 1);
            _column2 = Math.Min(column2, Sheet.MaxColumns - 1);
        }

        public IRange this[int row, int column]
        {
            get { return new Range(_sheet, _row1 + row, _column1 + column, _row1 + row, _column1 + column); }
        }

        public IRange this[int row1, int column1, int row2, int column2]
        {
            get { return new Range(_sheet, _row1 + row1, _column1 + column1, _row1 + row2, _column1 + column2); }
        }

        public IRange this[string address]
        {
            get
            {
                var parts = address.Replace("$", string.Empty).Split(':');
                int r1, c1, r2, c2;
                ParseReference(parts[0], out r1, out c1, true);
                ParseReference(parts.Length > 1 ? parts[1] : parts[0], out r2, out c2, false);
                return new Range(_sheet, _row1 + r1, _column1 + c1, _row1 + r2, _column1 + c2);
            }
        }

        /// <summary>"C3", "C" (a whole column) or "3" (a whole row) to zero-based indexes.</summary>
        private static void ParseReference(string reference, out int row, out int column, bool start)
        {
            var letters = new string(reference.TakeWhile(char.IsLetter).ToArray()).ToUpperInvariant();
            var digits = reference.Substring(letters.Length);
            column = letters.Length == 0 ? (start ? 0 : Sheet.MaxColumns - 1) : letters.Aggregate(0, (n, ch) => n * 26 + (ch - 'A' + 1)) - 1;
            row = digits.Length == 0 ? (start ? 0 : Sheet.MaxRows - 1) : int.Parse(digits, CultureInfo.InvariantCulture) - 1;
        }

        public object Value
        {
            get
            {
                var cell = _sheet.GetCell(_row1, _column1, false);
                return cell == null ? null : cell.Value;
            }
            set
            {
                var stored = ToStored(value);
                foreach (var cell in AllCells(true)) cell.Value = stored;
            }
        }

        /// <summary>Numbers are held as double, dates as serial numbers, empty text as no value.</summary>
        private static object ToStored(object value)
        {
            if (value == null) return null;
            if (value is DateTime) return ((DateTime)value).ToOADate();
            if (value is string) return ((string)value).Length == 0 ? null : value;
            if (value is bool) return value;
            if (value is IConvertible) return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        private IEnumerable<Cell> AllCells(bool create)
        {
            if (!create)
            {
                return _sheet.CellMap.Where(p => Contains((int)(p.Key >> 16), (int)(p.Key & 0xFFFF))).Select(p => p.Value).ToList();
            }
            var cells = new List<Cell>();
            for (int r = _row1; r <= _row2; r++)
                for (int c = _column1; c <= _column2; c++)
                    cells.Add(_sheet.GetCell(r, c, true));
            return cells;
        }

        private bool Contains(int row, int column)
        {
            return row >= _row1 && row <= _row2 && column >= _column1 && column <= _column2;
        }

        public IRange Cells { get { return this; } }
        public IRange Rows { get { return this; } }
        public IRange Columns { get { return this; } }
        public IRange EntireRow { get { return new Range(_sheet, _row1, 0, _row2, Sheet.MaxColumns - 1); } }
        public IRange EntireColumn { get { return new Range(_sheet, 0, _column1, Sheet.MaxRows - 1, _column2); } }
        public int Row { get { return _row1; } }
        public int Column { get { return _column1; } }
        public int RowCount { get { return _row2 - _row1 + 1; } }
        public int ColumnCount { get { return _column2 - _column1 + 1; } }
        public IWorksheet Worksheet { get { return _sheet; } }

        public string NumberFormat
        {
            get
            {
                var cell = _sheet.GetCell(_row1, _column1, false);
                return cell == null ? "General" : cell.NumberFormat;
            }
            // A range over 65536 cells formats only the cells that already exist. "B:B" holds
            // 1,048,576 cells, so a value written there later gets "General". In SpreadsheetGear,
            // a format on an entire row or column applies to cells written later too.
            set
            {
                // An entire row or column keeps the format on the cells it holds.
                foreach (var cell in AllCells(RowCount * (long)ColumnCount <= 65536)) cell.NumberFormat = value;
            }
        }

        public double ColumnWidth
        {
            get
            {
                double width;
                return _sheet.ColumnWidths.TryGetValue(_column1, out width) ? width : Sheet.DefaultColumnWidth;
            }
            set
            {
                for (int c = _column1; c <= _column2; c++) _sheet.ColumnWidths[c] = value;
            }
        }

        public IInterior Interior { get { return this; } }

        int IInterior.ColorIndex
        {
            get
            {
                var cell = _sheet.GetCell(_row1, _column1, false);
                return cell == null ? -4142 : cell.ColorIndex;
            }
            // Uses the same 65536-cell rule as NumberFormat, and the colour never reaches the
            // saved file.
            set
            {
                foreach (var cell in AllCells(RowCount * (long)ColumnCount <= 65536)) cell.ColorIndex = value;
            }
        }

        public void Merge()
        {
            _sheet.Merges.Add(Tuple.Create(_row1, _column1, _row2, _column2));
        }

        /// <summary>Widens each column to its longest text, in characters.</summary>
        public void AutoFit()
        {
            // Each column's width is its longest raw value in characters plus 0.71, never below
            // 8.43; twenty characters give 20.71. A date counts as the length of its serial
            // number. SpreadsheetGear instead measures the formatted text in the cell's font and
            // can narrow a column.
            var widths = _sheet.CellMap.Where(p => p.Value.Value != null && Contains((int)(p.Key >> 16), (int)(p.Key & 0xFFFF)))
                .GroupBy(p => (int)(p.Key & 0xFFFF))
                .Select(g => new { Column = g.Key, Width = g.Max(p => Convert.ToString(p.Value.Value, CultureInfo.CurrentCulture).Length) + 0.71 });
            foreach (var column in widths) _sheet.ColumnWidths[column.Column] = Math.Max(column.Width, Sheet.DefaultColumnWidth);
        }

        public void Delete()
        {
            // A range that is not an entire row or column loses its values and formats in place,
            // with no shift. SpreadsheetGear shifts the remaining cells. Merged areas and
            // hyperlinks keep their addresses after any delete here.
            if (ColumnCount == Sheet.MaxColumns)
                _sheet.DeleteRows(_row1, _row2);
            else if (RowCount == Sheet.MaxRows)
                _sheet.DeleteColumns(_column1, _column2);
            else
                foreach (var key in _sheet.CellMap.Keys.Where(k => Contains((int)(k >> 16), (int)(k & 0xFFFF))).ToList()) _sheet.CellMap.Remove(key);
        }
    }

    internal static class FileReaders
    {
        /// <summary>Comma-separated values with double-quoted fields; numbers are read as numbers.</summary>
        public static void ReadCsv(string fileName, Worksheet sheet)
        {
            var lines = File.ReadAllLines(fileName);
            for (int r = 0; r < lines.Length; r++)
            {
                var fields = SplitCsvLine(lines[r]);
                for (int c = 0; c < fields.Count; c++) SetText(sheet, r, c, fields[c]);
            }
        }

        private static List<string> SplitCsvLine(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else field.Append(ch);
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { fields.Add(field.ToString()); field.Clear(); }
                else field.Append(ch);
            }
            fields.Add(field.ToString());
            return fields;
        }

        private static void SetText(Worksheet sheet, int row, int column, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            double number;
            sheet.GetCell(row, column, true).Value = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : text;
        }

        /// <summary>Each worksheet of an Office Open XML workbook, opened with the Open XML SDK: shared strings,
        /// inline strings, numbers and booleans.</summary>
        public static void ReadXlsx(Stream stream, Workbook workbook)
        {
            // Only cell values are read. The file's number formats, column widths, merged cells
            // and hyperlinks are dropped, and a formula cell keeps only its cached value. An
            // opened and resaved template therefore loses them, where SpreadsheetGear keeps them.
            using (var document = SpreadsheetDocument.Open(stream, false))
            {
                var workbookPart = document.WorkbookPart;
                var shared = new List<string>();
                if (workbookPart.SharedStringTablePart != null)
                    shared.AddRange(workbookPart.SharedStringTablePart.SharedStringTable.Elements<Xl.SharedStringItem>().Select(si => string.Concat(si.Descendants<Xl.Text>().Select(t => t.Text))));

                foreach (var sheetElement in workbookPart.Workbook.Sheets.Elements<Xl.Sheet>())
                {
                    var sheet = workbook.AddSheet(sheetElement.Name);
                    foreach (var c in workbookPart.GetPartById(sheetElement.Id).RootElement.Descendants<Xl.Cell>())
                    {
                        int row, column;
                        ParseCellReference(c.CellReference, out row, out column);
                        var type = c.DataType == null ? Xl.CellValues.Number : c.DataType.Value;
                        var v = c.CellValue == null ? null : c.CellValue.Text;
                        object value;
                        if (type == Xl.CellValues.SharedString) value = shared[int.Parse(v, CultureInfo.InvariantCulture)];
                        else if (type == Xl.CellValues.InlineString) value = string.Concat(c.Descendants<Xl.Text>().Select(t => t.Text));
                        else if (type == Xl.CellValues.String) value = v;
                        else if (type == Xl.CellValues.Boolean) value = v == "1";
                        else if (v == null) continue;
                        else value = double.Parse(v, CultureInfo.InvariantCulture);
                        sheet.GetCell(row, column, true).Value = value;
                    }
                }
            }
        }

        private static void ParseCellReference(string reference, out int row, out int column)
        {
            var letters = new string(reference.TakeWhile(char.IsLetter).ToArray()).ToUpperInvariant();
            column = letters.Aggregate(0, (n, ch) => n * 26 + (ch - 'A' + 1)) - 1;
            row = int.Parse(reference.Substring(letters.Length), CultureInfo.InvariantCulture) - 1;
        }
    }
    internal static class FileWriters
    {
        /// <summary>An Office Open XML workbook, made with the Open XML SDK: each sheet's values (text inline),
        /// number formats as cell styles (custom formats from id 164), column widths and merged cells.</summary>
        public static void WriteXlsx(Workbook workbook, Stream stream)
        {
            var sheets = workbook.Sheets;
            var formats = sheets.SelectMany(sheet => sheet.CellMap.Values).Select(cell => cell.NumberFormat)
                .Where(format => format != "General").Distinct().ToList();
            using (var document = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Xl.Workbook(new Xl.Sheets());
                workbookPart.AddNewPart<WorkbookStylesPart>().Stylesheet = Styles(formats);
                for (int i = 0; i < sheets.Count; i++)
                {
                    var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    worksheetPart.Worksheet = Sheet(sheets[i], formats);
                    workbookPart.Workbook.Sheets.AppendChild(new Xl.Sheet { Name = sheets[i].Name, SheetId = (uint)(i + 1), Id = workbookPart.GetIdOfPart(worksheetPart) });
                }
            }
        }

        private static Xl.Stylesheet Styles(List<string> formats)
        {
            Func<int, Xl.CellFormat> xf = numFmtId => new Xl.CellFormat { NumberFormatId = (uint)numFmtId, FontId = 0, FillId = 0, BorderId = 0, ApplyNumberFormat = numFmtId != 0 };
            return new Xl.Stylesheet(
                formats.Count == 0 ? null : new Xl.NumberingFormats(formats.Select((format, i) => new Xl.NumberingFormat { NumberFormatId = (uint)(164 + i), FormatCode = format })) { Count = (uint)formats.Count },
                new Xl.Fonts(new Xl.Font(new Xl.FontSize { Val = 11 }, new Xl.FontName { Val = "Calibri" })) { Count = 1 },
                new Xl.Fills(new Xl.Fill(new Xl.PatternFill { PatternType = Xl.PatternValues.None }), new Xl.Fill(new Xl.PatternFill { PatternType = Xl.PatternValues.Gray125 })) { Count = 2 },
                new Xl.Borders(new Xl.Border(new Xl.LeftBorder(), new Xl.RightBorder(), new Xl.TopBorder(), new Xl.BottomBorder(), new Xl.DiagonalBorder())) { Count = 1 },
                new Xl.CellStyleFormats(xf(0)) { Count = 1 },
                new Xl.CellFormats(new[] { xf(0) }.Concat(formats.Select((format, i) => xf(164 + i)))) { Count = (uint)(formats.Count + 1) },
                new Xl.CellStyles(new Xl.CellStyle { Name = "Normal", FormatId = 0, BuiltinId = 0 }) { Count = 1 });
        }

        private static Xl.Worksheet Sheet(Worksheet sheet, List<string> formats)
        {
            var cells = sheet.CellMap.Where(p => p.Value.Value != null || p.Value.NumberFormat != "General").OrderBy(p => p.Key).ToList();
            return new Xl.Worksheet(
                sheet.ColumnWidths.Count == 0 ? null : new Xl.Columns(sheet.ColumnWidths.OrderBy(p => p.Key).Select(p => new Xl.Column
                    { Min = (uint)(p.Key + 1), Max = (uint)(p.Key + 1), Width = p.Value, CustomWidth = true })),
                new Xl.SheetData(cells.GroupBy(p => (int)(p.Key >> 16)).Select(row => new Xl.Row(
                    row.Select(p => Cell(Reference(row.Key, (int)(p.Key & 0xFFFF)), p.Value, formats))) { RowIndex = (uint)(row.Key + 1) })),
                sheet.Merges.Count == 0 ? null : new Xl.MergeCells(sheet.Merges.Select(m => new Xl.MergeCell { Reference = Reference(m.Item1, m.Item2) + ":" + Reference(m.Item3, m.Item4) }))
                    { Count = (uint)sheet.Merges.Count });
        }

        /// <summary>Numbers as numbers (NaN and infinities, which a workbook can't hold, as text), booleans, text inline.</summary>
        private static Xl.Cell Cell(string reference, Cell cell, List<string> formats)
        {
            var element = new Xl.Cell { CellReference = reference };
            if (cell.NumberFormat != "General") element.StyleIndex = (uint)(formats.IndexOf(cell.NumberFormat) + 1);
            var value = cell.Value;
            if (value is double && !double.IsNaN((double)value) && !double.IsInfinity((double)value))
                element.CellValue = new Xl.CellValue(((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (value is bool)
            {
                element.DataType = Xl.CellValues.Boolean;
                element.CellValue = new Xl.CellValue((bool)value ? "1" : "0");
            }
            else if (value != null)
            {
                element.DataType = Xl.CellValues.InlineString;
                element.InlineString = new Xl.InlineString(new Xl.Text(Convert.ToString(value, CultureInfo.InvariantCulture)) { Space = SpaceProcessingModeValues.Preserve });
            }
            return element;
        }

        /// <summary>Zero-based row and column to an A1 reference.</summary>
        private static string Reference(int row, int column)
        {
            var letters = string.Empty;
            for (int n = column + 1; n > 0; n = (n - 1) / 26) letters = (char)('A' + (n - 1) % 26) + letters;
            return letters + (row + 1).ToString(CultureInfo.InvariantCulture);
        }
    }
}
