// Stand-in for DevExpress.XtraReports.UI report controls (DevExpress is not served by any registry); written
// from the callers. Controls and bands are plain holders: they keep their properties, children, expression
// bindings and data source/member; nothing is laid out or drawn.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraPrinting.Drawing;

namespace DevExpress.XtraReports.UI
{
    public enum VerticalAnchorStyles { None = 0, Top = 1, Bottom = 2, Both = 3 }
    public enum HorizontalAnchorStyles { None = 0, Left = 1, Right = 2, Both = 3 }
    public enum LineDirection { Horizontal = 0, Vertical = 1, Slant = 2, BackSlant = 3 }
    public enum PageBreak { None = 0, BeforeBand = 1, AfterBand = 2, BeforeBandExceptFirstEntry = 3, AfterBandExceptLastEntry = 4 }
    public enum XRColumnSortOrder { None = 0, Ascending = 1, Descending = 2 }
    public enum GroupUnion { None = 0, WholePage = 1, WithFirstDetail = 2 }
    public enum GroupFooterUnion { None = 0, WithLastDetail = 1 }
    public enum MultiColumnMode { None = 0, UseColumnCount = 1, UseColumnWidth = 2 }
    public enum ColumnDirection { DownThenAcross = 0, AcrossThenDown = 1 }
    public enum ReportUnit { HundredthsOfAnInch = 0, TenthsOfAMillimeter = 1, Pixels = 2 }
    public enum TextFitMode { None = 0, GrowOnly = 1, ShrinkOnly = 2, ShrinkAndGrow = 3 }
    public enum AutoSizeMode { None = 0, GrowOnly = 1, ShrinkOnly = 2, ShrinkAndGrow = 3 }
    public enum PrintOnPages { AllPages = 0, NotWithReportHeader = 1, NotWithReportFooter = 2, NotWithReportHeaderAndFooter = 3 }
    public enum SummaryRunning { None = 0, Group = 1, Page = 2, Report = 3 }
    public enum SummaryFunc { Sum = 0, Avg = 1, Count = 2, Min = 3, Max = 4 }
    public enum FieldType { None = 0, String = 1, DateTime = 2, TimeSpan = 3, Byte = 4, Int16 = 5, Int32 = 6, Float = 7, Double = 8, Decimal = 9, Boolean = 10, Guid = 11, Int64 = 12 }
    public enum BandKind { TopMargin, ReportHeader, PageHeader, GroupHeader, Detail, DetailReport, GroupFooter, ReportFooter, PageFooter, BottomMargin, SubBand }
    public enum RightToLeft { No = 0, Yes = 1, Inherit = 2 }
    public enum ProcessNullValues { Leave = 0, Suppress = 1, SuppressAndShrink = 2 }

    public delegate void PrintOnPageEventHandler(object sender, PrintOnPageEventArgs e);
    public delegate void BeforePrintEventHandler(object sender, CancelEventArgs e);

    public class PrintOnPageEventArgs : EventArgs
    {
        public PrintOnPageEventArgs(int pageIndex, int pageCount) { PageIndex = pageIndex; PageCount = pageCount; }
        public int PageIndex { get; }
        public int PageCount { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>Which of a control's appearance properties come from the control itself rather than its style.</summary>
    public class StylePriority
    {
        public bool UseFont { get; set; } = true;
        public bool UseForeColor { get; set; } = true;
        public bool UseBackColor { get; set; } = true;
        public bool UseBorderColor { get; set; } = true;
        public bool UseBorders { get; set; } = true;
        public bool UseBorderWidth { get; set; } = true;
        public bool UseBorderDashStyle { get; set; } = true;
        public bool UsePadding { get; set; } = true;
        public bool UseTextAlignment { get; set; } = true;
    }

    public class ExpressionBinding
    {
        public ExpressionBinding() { }
        public ExpressionBinding(string propertyName, string expression) : this("BeforePrint", propertyName, expression) { }
        public ExpressionBinding(string eventName, string propertyName, string expression)
        {
            EventName = eventName; PropertyName = propertyName; Expression = expression;
        }
        public string EventName { get; set; }
        public string PropertyName { get; set; }
        public string Expression { get; set; }
    }

    public class ExpressionBindingCollection : Collection<ExpressionBinding>
    {
        public void AddRange(IEnumerable<ExpressionBinding> bindings)
        {
            foreach (var b in bindings) Add(b);
        }

        /// <summary>Takes the bindings as a params list; callers pass one binding without an array
        /// (OMS.Reports ShipOrderReport).</summary>
        public void AddRange(params ExpressionBinding[] bindings) => AddRange((IEnumerable<ExpressionBinding>)bindings);
    }

    public class XRControlCollection : Collection<XRControl>
    {
        private readonly XRControl _owner;
        public XRControlCollection(XRControl owner) { _owner = owner; }

        public void AddRange(IEnumerable<XRControl> controls)
        {
            foreach (var c in controls.ToList()) Add(c);
        }

        public XRControl this[string name] => this.FirstOrDefault(c => c.Name == name);

        protected override void InsertItem(int index, XRControl item)
        {
            item.Parent?.Controls.Remove(item);
            item.Parent = _owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var c in this) c.Parent = null;
            base.ClearItems();
        }
    }

    public class XRControl : Component
    {
        private string _text = string.Empty;

        public XRControl()
        {
            Controls = new XRControlCollection(this);
        }

        public string Name { get; set; }
        /// <summary>
        /// Setting Text never raises TextChanged in this stub, unlike DevExpress, which raises it
        /// when the text changes.
        /// </summary>
        public virtual string Text { get => _text; set => _text = value ?? string.Empty; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public string Bookmark { get; set; } = string.Empty;
        public XRControl BookmarkParent { get; set; }
        public string NavigateUrl { get; set; }
        public string Target { get; set; }
        public DXFont Font { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public BorderSide Borders { get; set; }
        public float BorderWidth { get; set; }
        public BorderDashStyle BorderDashStyle { get; set; }
        public PaddingInfo Padding { get; set; } = new PaddingInfo();
        public TextAlignment TextAlignment { get; set; } = TextAlignment.TopLeft;
        public PointFloat LocationFloat { get; set; }
        public PointF LocationF { get => LocationFloat.ToPointF(); set => LocationFloat = new PointFloat(value); }
        public Point Location { get => Point.Round(LocationF); set => LocationF = value; }
        public virtual SizeF SizeF { get; set; }
        public Size Size { get => Size.Round(SizeF); set => SizeF = value; }
        public float WidthF { get => SizeF.Width; set => SizeF = new SizeF(value, SizeF.Height); }
        public virtual float HeightF { get => SizeF.Height; set => SizeF = new SizeF(SizeF.Width, value); }
        public int Width { get => (int)WidthF; set => WidthF = value; }
        public int Height { get => (int)HeightF; set => HeightF = value; }
        public float LeftF { get => LocationFloat.X; set => LocationFloat = new PointFloat(value, LocationFloat.Y); }
        public float TopF { get => LocationFloat.Y; set => LocationFloat = new PointFloat(LocationFloat.X, value); }
        public float RightF => LeftF + WidthF;
        public float BottomF => TopF + HeightF;
        public int Left { get => (int)LeftF; set => LeftF = value; }
        public int Top { get => (int)TopF; set => TopF = value; }
        public int Right => (int)RightF;
        public int Bottom => (int)BottomF;
        public RectangleF BoundsF
        {
            get => new RectangleF(LocationF, SizeF);
            set { LocationF = value.Location; SizeF = value.Size; }
        }
        public Rectangle Bounds { get => Rectangle.Round(BoundsF); set => BoundsF = value; }
        public float Dpi { get; set; } = 100f;
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool WordWrap { get; set; } = true;
        public bool Multiline { get; set; }
        public bool KeepTogether { get; set; }
        public bool AutoWidth { get; set; }
        public string TextFormatString { get; set; }
        public DXStringTrimming TextTrimming { get; set; }
        public TextFitMode TextFitMode { get; set; }
        public ProcessNullValues ProcessNullValues { get; set; }
        public RightToLeft RightToLeft { get; set; } = RightToLeft.Inherit;
        public VerticalAnchorStyles AnchorVertical { get; set; }
        public HorizontalAnchorStyles AnchorHorizontal { get; set; }
        public string StyleName { get; set; }
        public string EvenStyleName { get; set; }
        public string OddStyleName { get; set; }
        public XRControlStyles Styles { get; } = new XRControlStyles();
        public StylePriority StylePriority { get; } = new StylePriority();
        public ExpressionBindingCollection ExpressionBindings { get; } = new ExpressionBindingCollection();
        public XRControlCollection Controls { get; }
        public XRControl Parent { get; internal set; }
        public bool HasChildren => Controls.Count > 0;

        public Band Band => this as Band ?? Parent?.Band;

        public XtraReport RootReport
        {
            get
            {
                XRControl c = this;
                XtraReport last = null;
                while (c != null) { if (c is XtraReport r) last = r; c = c.Parent; }
                return last;
            }
        }

        public XtraReportBase Report
        {
            get
            {
                var c = this is XtraReportBase ? Parent : this;
                while (c != null && c is not XtraReportBase) c = c.Parent;
                return c as XtraReportBase ?? this as XtraReportBase;
            }
        }

        public event BeforePrintEventHandler BeforePrint;
        public event EventHandler AfterPrint;
        /// <summary>
        /// PrintOnPage is never raised here because no pages are built; DevExpress raises it for
        /// each page the control is printed on.
        /// </summary>
        public event PrintOnPageEventHandler PrintOnPage;
        public event EventHandler TextChanged;

        protected virtual void OnBeforePrint(CancelEventArgs e) => BeforePrint?.Invoke(this, e);
        protected virtual void OnAfterPrint(EventArgs e) => AfterPrint?.Invoke(this, e);
        protected virtual void OnPrintOnPage(PrintOnPageEventArgs e) => PrintOnPage?.Invoke(this, e);

        /// <summary>Runs the print events of this control and its children (what a document build does
        /// apart from drawing). Returns false when a BeforePrint handler cancelled it.</summary>
        internal virtual bool RunPrintEvents()
        {
            var args = new CancelEventArgs();
            // Expression bindings, summaries and styles are not evaluated during these events, so
            // Text and other bound properties keep whatever was assigned, whereas DevExpress
            // evaluates them while printing.
            OnBeforePrint(args);
            if (args.Cancel || !Visible) return false;
            foreach (var child in Controls.ToList()) child.RunPrintEvents();
            OnAfterPrint(EventArgs.Empty);
            return true;
        }

        public T FindControl<T>(string name) where T : XRControl => (T)FindControl(name, true);

        public XRControl FindControl(string name, bool ignoreCase)
        {
            var cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (var c in Controls)
            {
                if (string.Equals(c.Name, name, cmp)) return c;
                var found = c.FindControl(name, ignoreCase);
                if (found != null) return found;
            }
            return null;
        }

        public IEnumerable<T> AllControls<T>() where T : XRControl
        {
            foreach (var c in Controls)
            {
                if (c is T t) yield return t;
                foreach (var d in c.AllControls<T>()) yield return d;
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
        public void SuspendLayout() { }
        public void ResumeLayout() { }
        public void ResumeLayout(bool performLayout) { }

        public void SendToBack()
        {
            var p = Parent;
            if (p == null) return;
            p.Controls.Remove(this);
            p.Controls.Insert(0, this);
        }

        public void BringToFront()
        {
            var p = Parent;
            if (p == null) return;
            p.Controls.Remove(this);
            p.Controls.Add(this);
        }
    }

    public class XRControlStyles
    {
        public XRControlStyle Style { get; set; }
        public XRControlStyle EvenStyle { get; set; }
        public XRControlStyle OddStyle { get; set; }
    }

    public class XRControlStyle : Component
    {
        public XRControlStyle() { }
        public string Name { get; set; }
        public DXFont Font { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public BorderSide Borders { get; set; }
        public float BorderWidth { get; set; }
        public PaddingInfo Padding { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public StylePriority StylePriority { get; } = new StylePriority();
    }

    public class XRControlStyleSheet : Collection<XRControlStyle>
    {
        public XRControlStyle this[string name] => this.FirstOrDefault(s => s.Name == name);
        public void AddRange(IEnumerable<XRControlStyle> styles) { foreach (var s in styles) Add(s); }
    }

    public class XRLabel : XRControl
    {
        public XRLabel() { }
        public bool AllowMarkupText { get; set; }
        public float Angle { get; set; }
        public XRSummary Summary { get; set; } = new XRSummary();
        public string NullValueText { get; set; }
        public AutoSizeMode AutoSize { get; set; }
    }

    public class XRSummary
    {
        public XRSummary() { }
        public XRSummary(SummaryRunning running) { Running = running; }
        public XRSummary(SummaryRunning running, SummaryFunc func, string formatString) { Running = running; Func = func; FormatString = formatString; }
        public SummaryRunning Running { get; set; }
        public SummaryFunc Func { get; set; }
        public string FormatString { get; set; }
        public bool IgnoreNullValues { get; set; }
    }

    public class XRTableCell : XRLabel
    {
        public XRTableRow Row => Parent as XRTableRow;
        public double Weight { get; set; } = 1;
        public int RowSpan { get; set; } = 1;
        public int Index => Row?.Cells.IndexOf(this) ?? -1;
        public XRTableCell NextCell => Row != null && Index + 1 < Row.Cells.Count ? Row.Cells[Index + 1] : null;
        public XRTableCell PreviousCell => Row != null && Index > 0 ? Row.Cells[Index - 1] : null;
    }

    public class XRTableCellCollection : IEnumerable<XRTableCell>
    {
        private readonly XRTableRow _row;
        public XRTableCellCollection(XRTableRow row) { _row = row; }
        private IEnumerable<XRTableCell> Items => _row.Controls.OfType<XRTableCell>();
        public int Count => Items.Count();
        public XRTableCell this[int index] => Items.ElementAt(index);
        public XRTableCell this[string name] => Items.FirstOrDefault(c => c.Name == name);
        public void Add(XRTableCell cell) => _row.Controls.Add(cell);
        public void AddRange(IEnumerable<XRTableCell> cells) { foreach (var c in cells) Add(c); }
        public void Insert(int index, XRTableCell cell) => _row.Controls.Insert(index, cell);
        public bool Remove(XRTableCell cell) => _row.Controls.Remove(cell);
        public void RemoveAt(int index) => Remove(this[index]);
        public void Clear() { foreach (var c in Items.ToList()) Remove(c); }
        public bool Contains(XRTableCell cell) => Items.Contains(cell);
        public int IndexOf(XRTableCell cell) => Items.ToList().IndexOf(cell);
        public IEnumerator<XRTableCell> GetEnumerator() => Items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class XRTableRow : XRControl
    {
        public XRTableRow() { Cells = new XRTableCellCollection(this); }
        public XRTableCellCollection Cells { get; }
        public XRTable Table => Parent as XRTable;
        public double Weight { get; set; } = 1;
        public int Index => Table?.Rows.IndexOf(this) ?? -1;

        /// <summary>Removes the cell from this row; the remaining cells keep their weights.</summary>
        public void DeleteCell(XRTableCell cell) => Cells.Remove(cell);
        public XRTableCell InsertCell(XRTableCell cell, int index) { Cells.Insert(index, cell); return cell; }
    }

    public class XRTableRowCollection : IEnumerable<XRTableRow>
    {
        private readonly XRTable _table;
        public XRTableRowCollection(XRTable table) { _table = table; }
        private IEnumerable<XRTableRow> Items => _table.Controls.OfType<XRTableRow>();
        public int Count => Items.Count();
        public XRTableRow this[int index] => Items.ElementAt(index);
        public XRTableRow FirstRow => Items.FirstOrDefault();
        public XRTableRow LastRow => Items.LastOrDefault();
        public void Add(XRTableRow row) => _table.Controls.Add(row);
        public void AddRange(IEnumerable<XRTableRow> rows) { foreach (var r in rows) Add(r); }
        public void Insert(int index, XRTableRow row) => _table.Controls.Insert(index, row);
        public bool Remove(XRTableRow row) => _table.Controls.Remove(row);
        public void RemoveAt(int index) => Remove(this[index]);
        public void Clear() { foreach (var r in Items.ToList()) Remove(r); }
        public bool Contains(XRTableRow row) => Items.Contains(row);
        public int IndexOf(XRTableRow row) => Items.ToList().IndexOf(row);
        public IEnumerator<XRTableRow> GetEnumerator() => Items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class XRTable : XRControl
    {
        public XRTable() { Rows = new XRTableRowCollection(this); }
        public XRTableRowCollection Rows { get; }
        public bool AdjustTableWidth { get; set; }

        public void BeginInit(bool suspendLayout) { }

        /// <summary>Removes every cell standing in the given cell's column, across all rows.</summary>
        public void DeleteColumn(XRTableCell cell)
        {
            var index = cell.Index;
            if (index < 0) return;
            foreach (var row in Rows)
                if (index < row.Cells.Count) row.Cells.RemoveAt(index);
        }

        public void DeleteRow(XRTableRow row) => Rows.Remove(row);

        public XRTableRow InsertRowBelow(XRTableRow baseRow)
        {
            var row = new XRTableRow();
            Rows.Insert(baseRow == null ? Rows.Count : Rows.IndexOf(baseRow) + 1, row);
            return row;
        }

        /// <summary>
        /// The new cells get the default weight and no existing cell shrinks, whereas DevExpress
        /// makes room for the new column by taking width from the neighbouring cells.
        /// </summary>
        public XRTableCell InsertColumnToRight(XRTableCell baseCell)
        {
            var index = baseCell.Index + 1;
            XRTableCell result = null;
            foreach (var row in Rows)
            {
                var cell = new XRTableCell();
                row.Cells.Insert(Math.Min(index, row.Cells.Count), cell);
                if (row == baseCell.Row) result = cell;
            }
            return result;
        }

        public static XRTable CreateTable(RectangleF bounds, int rowCount, int columnCount)
        {
            var table = new XRTable { BoundsF = bounds };
            for (var r = 0; r < rowCount; r++)
            {
                var row = new XRTableRow();
                for (var c = 0; c < columnCount; c++) row.Cells.Add(new XRTableCell());
                table.Rows.Add(row);
            }
            return table;
        }
    }

    public class XRLine : XRControl
    {
        public LineDirection LineDirection { get; set; }
        public float LineWidth { get; set; } = 1;
        public System.Drawing.Drawing2D.DashStyle LineStyle { get; set; }
    }

    public class XRPanel : XRControl
    {
    }

    public class XRPageBreak : XRControl
    {
    }

    public class XRShape : XRControl
    {
        public int LineWidth { get; set; }
        public Color FillColor { get; set; }
    }

    public class XRCheckBox : XRLabel
    {
        public bool Checked { get; set; }
        public CheckState CheckState { get; set; }
        public CheckBoxState CheckBoxState { get; set; }
    }

    public enum CheckState { Unchecked = 0, Checked = 1, Indeterminate = 2 }
    public enum CheckBoxState { Unchecked = 0, Checked = 1, Indeterminate = 2 }

    public class XRPageInfo : XRLabel
    {
        public PageInfo PageInfo { get; set; } = PageInfo.NumberOfTotal;
        public int StartPageNumber { get; set; } = 1;
        public bool RunningBand { get; set; }
    }

    public class XRPictureBox : XRControl
    {
        public ImageSource ImageSource { get; set; }
        public string ImageUrl { get; set; }
        public ImageSizeMode Sizing { get; set; }
        public ImageAlignment ImageAlignment { get; set; }
        public bool UseImageResolution { get; set; }
    }

    public class XRRichText : XRLabel
    {
        private string _html;
        private string _rtf;
        /// <summary>
        /// Setting Html clears Rtf and setting Rtf clears Html, so the other property reads null;
        /// DevExpress converts between the two formats, so both read back the same content.
        /// </summary>
        public string Html { get => _html; set { _html = value; _rtf = null; } }
        public string Rtf { get => _rtf; set { _rtf = value; _html = null; } }
        public string SerializableRtfString { get => Rtf; set => Rtf = value; }
        public void LoadFile(Stream stream, XRRichTextStreamType streamType)
        {
            using var reader = new StreamReader(stream);
            var content = reader.ReadToEnd();
            if (streamType == XRRichTextStreamType.HtmlText) Html = content;
            else if (streamType == XRRichTextStreamType.RtfText) Rtf = content;
            else Text = content;
        }
    }

    public enum XRRichTextStreamType { RtfText = 0, PlainText = 1, HtmlText = 2, XmlText = 3 }

    public class XRBarCode : XRControl
    {
        private BarCodeGeneratorBase _symbology = new Code128Generator();
        public BarCodeGeneratorBase Symbology { get => _symbology; set => _symbology = value; }
        public bool ShowText { get; set; } = true;
        public bool AutoModule { get; set; }
        public float Module { get; set; } = 2;
        public TextAlignment Alignment { get; set; }
        public BarCodeOrientation BarCodeOrientation { get; set; }
        public string TargetDevice { get; set; }
        public byte[] BinaryData { get; set; }
    }

    public enum BarCodeOrientation { Normal = 0, UpsideDown = 1, RotateLeft = 2, RotateRight = 3 }

    public class XRPdfContent : XRControl
    {
        public object Source { get; set; }
        public string SourceUrl { get; set; }
        public bool GenerateOwnPages { get; set; } = true;
    }

    public class XRPdfSignature : XRControl { }

    public class XRChart : XRControl
    {
        public object DataSource { get; set; }
    }

    public class SubreportBase : XRControl
    {
        private XtraReport _reportSource;
        public XtraReport ReportSource
        {
            get => _reportSource;
            set
            {
                if (_reportSource != null) _reportSource.Parent = null;
                _reportSource = value;
                if (value != null) value.Parent = this;
            }
        }
        public string ReportSourceUrl { get; set; }
        public bool GenerateOwnPages { get; set; }
        public ParameterBindingCollection ParameterBindings { get; } = new ParameterBindingCollection();

        internal override bool RunPrintEvents()
        {
            if (!base.RunPrintEvents()) return false;
            // ParameterBindings are not applied before the subreport runs, so its parameters keep
            // their own values, whereas DevExpress passes the bound values into the subreport's
            // parameters first.
            ReportSource?.RunDocumentEvents();
            return true;
        }
    }

    public class XRSubreport : SubreportBase
    {
    }

    public class ParameterBinding
    {
        public ParameterBinding() { }
        public ParameterBinding(string parameterName, object dataSource, string dataMember) { ParameterName = parameterName; DataSource = dataSource; DataMember = dataMember; }
        public ParameterBinding(string parameterName, DevExpress.XtraReports.Parameters.Parameter parameter) { ParameterName = parameterName; Parameter = parameter; }
        public string ParameterName { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public DevExpress.XtraReports.Parameters.Parameter Parameter { get; set; }
    }

    public class ParameterBindingCollection : Collection<ParameterBinding>
    {
        public void AddRange(IEnumerable<ParameterBinding> items) { foreach (var i in items) Add(i); }
    }

    public class CalculatedField : Component
    {
        public CalculatedField() { }
        public CalculatedField(object dataSource, string dataMember) { DataSource = dataSource; DataMember = dataMember; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Expression { get; set; }
        public string DataMember { get; set; }
        public object DataSource { get; set; }
        public FieldType FieldType { get; set; }
    }

    public class CalculatedFieldCollection : Collection<CalculatedField>
    {
        public CalculatedField this[string name] => this.FirstOrDefault(f => f.Name == name);
        public void AddRange(IEnumerable<CalculatedField> fields) { foreach (var f in fields) Add(f); }
    }
}
