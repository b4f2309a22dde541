// Stand-in for DevExpress.Export.Xl (DevExpress is not served by any registry): the row-by-row spreadsheet
// writer, written from the callers in this repository. The work is handed on to ClosedXML: the document
// collects sheets, columns, rows and cells in a ClosedXML workbook and writes the .xlsx into the given
// stream when it is disposed (the stream is left open).
using System.Collections;
using System.Globalization;
using ClosedXML.Excel;

namespace DevExpress.Export.Xl
{
    public enum XlDocumentFormat { Xlsx = 0, Xls = 1, Csv = 2 }

    public enum XlPatternType { None = 0, Solid = 1 }

    public static class XlExport
    {
        public static IXlExporter CreateExporter(XlDocumentFormat documentFormat)
        {
            if (documentFormat != XlDocumentFormat.Xlsx)
                throw new NotSupportedException($"Only {XlDocumentFormat.Xlsx} documents are written, not {documentFormat}.");
            return new XlsxExporter();
        }
    }

    public interface IXlExporter
    {
        IXlDocument CreateDocument(Stream stream);
    }

    public interface IXlDocument : IDisposable
    {
        XlDocumentOptions Options { get; }
        IXlSheet CreateSheet();
    }

    public interface IXlSheet : IDisposable
    {
        string Name { get; set; }
        IXlColumn CreateColumn();
        IXlRow CreateRow();
    }

    public interface IXlColumn : IDisposable
    {
        int WidthInPixels { get; set; }
    }

    public interface IXlRow : IDisposable
    {
        int HeightInPixels { get; set; }
        void ApplyFormatting(XlCellFormatting formatting);
        IXlCell CreateCell();
        void BulkCells(IEnumerable values, XlCellFormatting formatting = null);
        IXlTable BeginTable(IEnumerable<string> columnNames, bool hasHeaderRow);
        void EndTable(IXlTable table, bool hasTotalRow);
    }

    public interface IXlCell : IDisposable
    {
        object Value { get; set; }
        XlCellFormatting Formatting { get; set; }
    }

    public interface IXlTable
    {
        XlTableStyleInfo Style { get; }
        IList<IXlTableColumn> Columns { get; }
    }

    public interface IXlTableColumn
    {
        string Name { get; }
        XlCellFormatting DataFormatting { get; set; }
    }

    public class XlDocumentOptions
    {
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
    }

    public class XlTableStyleInfo
    {
        /// <summary>Name of an Excel table style (TableStyleMedium2, ...); empty for none.</summary>
        public string Name { get; set; } = "TableStyleMedium2";
    }

    public class XlColor
    {
        private XlColor(int a, int r, int g, int b) { A = a; R = r; G = g; B = b; }
        public int A { get; }
        public int R { get; }
        public int G { get; }
        public int B { get; }
        public static XlColor FromArgb(int r, int g, int b) => new XlColor(255, r, g, b);
        public static XlColor FromArgb(int a, int r, int g, int b) => new XlColor(a, r, g, b);
        internal XLColor ToXLColor() => XLColor.FromArgb(A, R, G, B);
    }

    public class XlFont
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public double Size { get; set; }
        public string Name { get; set; }
        public XlColor Color { get; set; }
    }

    public class XlFill
    {
        public XlPatternType PatternType { get; set; }
        public XlColor ForeColor { get; set; }
        public XlColor BackColor { get; set; }
    }

    public class XlNumberFormat
    {
        private XlNumberFormat(int formatId, string formatCode) { FormatId = formatId; FormatCode = formatCode; }
        /// <summary>Excel's built-in number format id, or -1 for a custom format code.</summary>
        public int FormatId { get; }
        public string FormatCode { get; }
        public static XlNumberFormat General { get; } = new XlNumberFormat(0, "General");
        public static XlNumberFormat Number { get; } = new XlNumberFormat(1, "0");
        public static XlNumberFormat Number2 { get; } = new XlNumberFormat(2, "0.00");
        public static XlNumberFormat ShortDate { get; } = new XlNumberFormat(14, "m/d/yyyy");
        public static XlNumberFormat ShortDateTime { get; } = new XlNumberFormat(22, "m/d/yyyy h:mm");
        public static implicit operator XlNumberFormat(string formatCode) => new XlNumberFormat(-1, formatCode);
    }

    /// <summary>What a row, cell or table column is formatted with; any part left null is not set.</summary>
    public class XlCellFormatting
    {
        public XlFont Font { get; set; }
        public XlFill Fill { get; set; }
        public XlNumberFormat NumberFormat { get; set; }

        public static implicit operator XlCellFormatting(XlFont font) => new XlCellFormatting { Font = font };
        public static implicit operator XlCellFormatting(XlFill fill) => new XlCellFormatting { Fill = fill };
        public static implicit operator XlCellFormatting(XlNumberFormat numberFormat) => new XlCellFormatting { NumberFormat = numberFormat };

        internal void ApplyTo(IXLStyle style)
        {
            if (Font != null)
            {
                style.Font.Bold = Font.Bold;
                style.Font.Italic = Font.Italic;
                if (Font.Size > 0) style.Font.FontSize = Font.Size;
                if (!string.IsNullOrEmpty(Font.Name)) style.Font.FontName = Font.Name;
                if (Font.Color != null) style.Font.FontColor = Font.Color.ToXLColor();
            }
            if (Fill != null)
            {
                if (Fill.PatternType == XlPatternType.None)
                {
                    style.Fill.PatternType = XLFillPatternValues.None;
                }
                else
                {
                    style.Fill.PatternType = XLFillPatternValues.Solid;
                    // A solid fill shows its foreground colour.
                    if (Fill.ForeColor != null) style.Fill.BackgroundColor = Fill.ForeColor.ToXLColor();
                    else if (Fill.BackColor != null) style.Fill.BackgroundColor = Fill.BackColor.ToXLColor();
                }
            }
            if (NumberFormat != null)
            {
                if (NumberFormat.FormatId >= 0) style.NumberFormat.NumberFormatId = NumberFormat.FormatId;
                else style.NumberFormat.Format = NumberFormat.FormatCode;
            }
        }
    }

    internal sealed class XlsxExporter : IXlExporter
    {
        public IXlDocument CreateDocument(Stream stream) => new XlsxDocument(stream ?? throw new ArgumentNullException(nameof(stream)));
    }

    internal sealed class XlsxDocument : IXlDocument
    {
        private readonly Stream _stream;
        private bool _disposed;
        internal XLWorkbook Workbook { get; } = new XLWorkbook();
        internal int TableCount;

        public XlsxDocument(Stream stream) { _stream = stream; }

        public XlDocumentOptions Options { get; } = new XlDocumentOptions();

        public IXlSheet CreateSheet()
        {
            var worksheet = Workbook.Worksheets.Add("Sheet" + (Workbook.Worksheets.Count + 1));
            return new XlsxSheet(this, worksheet);
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            // A workbook needs at least one sheet.
            if (Workbook.Worksheets.Count == 0) Workbook.Worksheets.Add("Sheet1");
            Workbook.SaveAs(_stream);
            Workbook.Dispose();
        }
    }

    internal sealed class XlsxSheet : IXlSheet
    {
        private readonly IXLWorksheet _worksheet;
        private int _columnCount;
        private int _rowCount;

        public XlsxSheet(XlsxDocument document, IXLWorksheet worksheet) { Document = document; _worksheet = worksheet; }

        internal XlsxDocument Document { get; }
        internal IXLWorksheet Worksheet => _worksheet;

        public string Name
        {
            get => _worksheet.Name;
            set => _worksheet.Name = value;
        }

        public IXlColumn CreateColumn() => new XlsxColumn(_worksheet.Column(++_columnCount));

        public IXlRow CreateRow() => new XlsxRow(this, ++_rowCount);

        public void Dispose() { }
    }

    internal sealed class XlsxColumn : IXlColumn
    {
        private readonly IXLColumn _column;
        private int _widthInPixels;

        public XlsxColumn(IXLColumn column) { _column = column; }

        public int WidthInPixels
        {
            get => _widthInPixels;
            set
            {
                _widthInPixels = value;
                // Excel widths count characters of the default font (7 pixels each, plus 5 pixels of padding).
                _column.Width = Math.Max(0, (value - 5) / 7.0);
            }
        }

        public void Dispose() { }
    }

    internal sealed class XlsxTable : IXlTable
    {
        public XlsxTable(IEnumerable<string> columnNames, bool hasHeaderRow, int firstRow)
        {
            foreach (var name in columnNames) Columns.Add(new XlsxTableColumn(name));
            HasHeaderRow = hasHeaderRow;
            FirstRow = firstRow;
        }

        public XlTableStyleInfo Style { get; } = new XlTableStyleInfo();
        public IList<IXlTableColumn> Columns { get; } = new List<IXlTableColumn>();
        internal bool HasHeaderRow { get; }
        internal int FirstRow { get; }
        internal bool Ended { get; set; }
    }

    internal sealed class XlsxTableColumn : IXlTableColumn
    {
        public XlsxTableColumn(string name) { Name = name; }
        public string Name { get; }
        public XlCellFormatting DataFormatting { get; set; }
    }

    internal sealed class XlsxRow : IXlRow
    {
        private readonly XlsxSheet _sheet;
        private readonly int _rowNumber;
        private readonly List<XlCellFormatting> _formatting = new List<XlCellFormatting>();
        private int _cellCount;
        private int _heightInPixels;

        public XlsxRow(XlsxSheet sheet, int rowNumber) { _sheet = sheet; _rowNumber = rowNumber; }

        private IXLRow Row => _sheet.Worksheet.Row(_rowNumber);

        public int HeightInPixels
        {
            get => _heightInPixels;
            set
            {
                _heightInPixels = value;
                // Excel row heights are in points: 3 points for every 4 pixels.
                Row.Height = value * 0.75;
            }
        }

        /// <summary>The formatting is applied to the row and to every cell written in it.</summary>
        public void ApplyFormatting(XlCellFormatting formatting)
        {
            if (formatting == null) return;
            _formatting.Add(formatting);
            formatting.ApplyTo(Row.Style);
            for (var column = 1; column <= _cellCount; column++) formatting.ApplyTo(_sheet.Worksheet.Cell(_rowNumber, column).Style);
        }

        public IXlCell CreateCell() => new XlsxCell(this, _sheet.Worksheet.Cell(_rowNumber, ++_cellCount));

        public void BulkCells(IEnumerable values, XlCellFormatting formatting = null)
        {
            if (values == null) return;
            foreach (var value in values)
            {
                using (var cell = CreateCell())
                {
                    cell.Value = value;
                    if (formatting != null) cell.Formatting = formatting;
                }
            }
        }

        /// <summary>Starts a table at this row: with a header row the column names are written here, else the
        /// table's data starts here.</summary>
        public IXlTable BeginTable(IEnumerable<string> columnNames, bool hasHeaderRow)
        {
            var names = columnNames?.ToList() ?? throw new ArgumentNullException(nameof(columnNames));
            var table = new XlsxTable(names, hasHeaderRow, _rowNumber);
            if (hasHeaderRow)
            {
                foreach (var name in names)
                    using (var cell = CreateCell())
                        cell.Value = name;
            }
            return table;
        }

        /// <summary>Ends the table at this row: the row is the table's total row, or the first row after it.</summary>
        public void EndTable(IXlTable table, bool hasTotalRow)
        {
            if (table is not XlsxTable xlsxTable || xlsxTable.Ended) throw new InvalidOperationException("The table was not begun or is already ended.");
            xlsxTable.Ended = true;
            var worksheet = _sheet.Worksheet;
            var lastRow = hasTotalRow ? _rowNumber : _rowNumber - 1;
            var firstDataRow = xlsxTable.HasHeaderRow ? xlsxTable.FirstRow + 1 : xlsxTable.FirstRow;
            var columnCount = xlsxTable.Columns.Count;
            if (columnCount == 0) return;

            for (var index = 0; index < columnCount; index++)
            {
                var formatting = xlsxTable.Columns[index].DataFormatting;
                if (formatting == null) continue;
                for (var row = firstDataRow; row <= lastRow; row++) formatting.ApplyTo(worksheet.Cell(row, index + 1).Style);
            }

            // A real Excel table needs its header row and at least one data row.
            if (!xlsxTable.HasHeaderRow || lastRow < firstDataRow) return;
            var range = worksheet.Range(xlsxTable.FirstRow, 1, lastRow, columnCount);
            var xlTable = range.CreateTable("Table" + (++_sheet.Document.TableCount));
            xlTable.ShowAutoFilter = false;
            xlTable.Theme = string.IsNullOrEmpty(xlsxTable.Style.Name)
                ? XLTableTheme.None
                : XLTableTheme.FromName(xlsxTable.Style.Name) ?? XLTableTheme.None;
        }

        internal void ApplyRowFormatting(IXLCell cell)
        {
            foreach (var formatting in _formatting) formatting.ApplyTo(cell.Style);
        }

        internal CultureInfo Culture => _sheet.Document.Options.Culture ?? CultureInfo.CurrentCulture;

        public void Dispose() { }
    }

    internal sealed class XlsxCell : IXlCell
    {
        private readonly XlsxRow _row;
        private readonly IXLCell _cell;
        private object _value;
        private XlCellFormatting _formatting;

        public XlsxCell(XlsxRow row, IXLCell cell)
        {
            _row = row;
            _cell = cell;
            row.ApplyRowFormatting(cell);
        }

        public object Value
        {
            get => _value;
            set
            {
                _value = value;
                _cell.Value = ToCellValue(value, _row.Culture);
            }
        }

        /// <summary>The cell's own formatting; read it to set parts of it (cell.Formatting.Fill = ...).</summary>
        public XlCellFormatting Formatting
        {
            get => _formatting ??= new XlCellFormatting();
            set => _formatting = value;
        }

        public void Dispose()
        {
            _formatting?.ApplyTo(_cell.Style);
        }

        private static XLCellValue ToCellValue(object value, CultureInfo culture)
        {
            switch (value)
            {
                case null: return Blank.Value;
                case string text: return text;
                case bool flag: return flag;
                case DateTime dateTime: return dateTime;
                case DateTimeOffset dateTimeOffset: return dateTimeOffset.DateTime;
                case TimeSpan timeSpan: return timeSpan;
                case byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case IFormattable formattable: return formattable.ToString(null, culture);
                default: return value.ToString();
            }
        }
    }
}
