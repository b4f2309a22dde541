// Stand-in for DevExpress.XtraReports.UI bands and reports (DevExpress is not served by any registry);
// written from the callers. A report keeps its bands, data source/member, parameters, calculated fields
// and page settings; CreateDocument only runs the print events (no pages are drawn), export and print
// write nothing.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public class Band : XRControl
    {
        public Band() { SubBands = new SubBandCollection(this); }
        public virtual BandKind BandKind => BandKind.Detail;
        public PageBreak PageBreak { get; set; }
        public bool KeepTogetherWithDetailReports { get; set; }
        public SubBandCollection SubBands { get; }
        public bool RepeatEveryPage { get; set; }
        public bool PrintAtBottom { get; set; }

        internal override bool RunPrintEvents()
        {
            if (!base.RunPrintEvents()) return false;
            foreach (var sub in SubBands.ToList()) sub.RunPrintEvents();
            return true;
        }
    }

    public class SubBandCollection : Collection<SubBand>
    {
        private readonly Band _owner;
        public SubBandCollection(Band owner) { _owner = owner; }
        public void AddRange(IEnumerable<SubBand> bands) { foreach (var b in bands) Add(b); }
        protected override void InsertItem(int index, SubBand item) { item.Owner = _owner; base.InsertItem(index, item); }
    }

    public class SubBand : Band
    {
        public override BandKind BandKind => BandKind.SubBand;
        public Band Owner { get; internal set; }
    }

    public class TopMarginBand : Band { public override BandKind BandKind => BandKind.TopMargin; }
    public class BottomMarginBand : Band { public override BandKind BandKind => BandKind.BottomMargin; }
    public class PageHeaderBand : Band { public override BandKind BandKind => BandKind.PageHeader; public PrintOnPages PrintOn { get; set; } }
    public class PageFooterBand : Band { public override BandKind BandKind => BandKind.PageFooter; public PrintOnPages PrintOn { get; set; } }
    public class ReportHeaderBand : Band { public override BandKind BandKind => BandKind.ReportHeader; }
    public class ReportFooterBand : Band { public override BandKind BandKind => BandKind.ReportFooter; }

    public class GroupField
    {
        public GroupField() { }
        public GroupField(string fieldName) { FieldName = fieldName; }
        public GroupField(string fieldName, XRColumnSortOrder sortOrder) { FieldName = fieldName; SortOrder = sortOrder; }
        public string FieldName { get; set; }
        public XRColumnSortOrder SortOrder { get; set; } = XRColumnSortOrder.Ascending;
    }

    public class GroupFieldCollection : Collection<GroupField>
    {
        public void AddRange(IEnumerable<GroupField> fields) { foreach (var f in fields) Add(f); }
    }

    public class GroupBand : Band
    {
        public int Level { get; set; }
    }

    public class GroupHeaderBand : GroupBand
    {
        public override BandKind BandKind => BandKind.GroupHeader;
        public GroupFieldCollection GroupFields { get; } = new GroupFieldCollection();
        public GroupUnion GroupUnion { get; set; }
        public bool SortingSummary { get; set; }
    }

    public class GroupFooterBand : GroupBand
    {
        public override BandKind BandKind => BandKind.GroupFooter;
        public GroupFooterUnion GroupUnion { get; set; }
    }

    public class MultiColumn
    {
        public MultiColumnMode Layout { get; set; }
        public MultiColumnMode Mode { get => Layout; set => Layout = value; }
        public int ColumnCount { get; set; } = 1;
        public float ColumnWidth { get; set; }
        public float ColumnSpacing { get; set; }
        public ColumnDirection ColumnDirection { get; set; }
    }

    public class DetailBand : Band
    {
        public override BandKind BandKind => BandKind.Detail;
        public GroupFieldCollection SortFields { get; } = new GroupFieldCollection();
        public MultiColumn MultiColumn { get; } = new MultiColumn();
        public string FilterString { get; set; }
    }

    public class BandCollection : Collection<Band>
    {
        private readonly XtraReportBase _owner;
        public BandCollection(XtraReportBase owner) { _owner = owner; }
        public void AddRange(IEnumerable<Band> bands) { foreach (var b in bands) Add(b); }
        public Band this[BandKind kind] => this.FirstOrDefault(b => b.BandKind == kind);
        public T GetBandByType<T>() where T : Band => this.OfType<T>().FirstOrDefault();
        public Band GetBandByType(Type type) => this.FirstOrDefault(type.IsInstanceOfType);

        protected override void InsertItem(int index, Band item)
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
    }

    public class ReportPrintOptions
    {
        public bool PrintOnEmptyDataSource { get; set; } = true;
        public int DetailCountOnEmptyDataSource { get; set; } = 1;
        public int DetailCount { get; set; }
        public bool BlankDetailCount { get; set; }
    }

    /// <summary>A report or a detail report: holds bands and the data it binds.</summary>
    public class XtraReportBase : Band
    {
        private int _currentRowIndex = -1;

        public XtraReportBase() { Bands = new BandCollection(this); }

        public BandCollection Bands { get; }
        public object DataSource { get; set; }
        public string DataMember { get; set; } = string.Empty;
        public string FilterString { get; set; } = string.Empty;
        public ReportPrintOptions ReportPrintOptions { get; } = new ReportPrintOptions();

        /// <summary>The rows this report walks: its data source (through an IListSource such as an
        /// ObjectDataSource) narrowed by its data member.</summary>
        public IList GetRows()
        {
            var source = DataSource;
            if (source is IListSource listSource) source = listSource.GetList();
            if (!string.IsNullOrEmpty(DataMember) && source != null)
            {
                if (source is IList l && l.Count > 0 && source is not string)
                {
                    var children = new ArrayList();
                    foreach (var row in l)
                    {
                        var value = row?.GetType().GetProperty(DataMember)?.GetValue(row);
                        if (value is IEnumerable e && value is not string) foreach (var v in e) children.Add(v);
                        else if (value != null) children.Add(value);
                    }
                    return children;
                }
                if (source is not IEnumerable) source = source.GetType().GetProperty(DataMember)?.GetValue(source);
            }
            return source switch
            {
                null => new ArrayList(),
                IList list => list,
                string s => new ArrayList { s },
                IEnumerable e => e.Cast<object>().ToList(),
                _ => new ArrayList { source },
            };
        }

        public int RowCount => GetRows().Count;
        public int CurrentRowIndex => _currentRowIndex < 0 && RowCount > 0 ? 0 : _currentRowIndex;

        public object GetCurrentRow()
        {
            var rows = GetRows();
            var i = CurrentRowIndex;
            return i >= 0 && i < rows.Count ? rows[i] : null;
        }

        public object GetPreviousRow()
        {
            var rows = GetRows();
            var i = CurrentRowIndex - 1;
            return i >= 0 && i < rows.Count ? rows[i] : null;
        }

        public object GetNextRow()
        {
            var rows = GetRows();
            var i = CurrentRowIndex + 1;
            return i >= 0 && i < rows.Count ? rows[i] : null;
        }

        public object GetCurrentColumnValue(string columnName)
        {
            var row = GetCurrentRow();
            if (row == null) return null;
            if (row is IDictionary d) return d[columnName];
            return row.GetType().GetProperty(columnName)?.GetValue(row);
        }

        public T GetCurrentColumnValue<T>(string columnName)
        {
            var value = GetCurrentColumnValue(columnName);
            if (value == null || value is DBNull) return default;
            if (value is T t) return t;
            return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        public object GetNextColumnValue(string columnName)
        {
            var rows = GetRows();
            var i = CurrentRowIndex + 1;
            if (i >= rows.Count) return null;
            var row = rows[i];
            return row?.GetType().GetProperty(columnName)?.GetValue(row);
        }

        public object GetPreviousColumnValue(string columnName)
        {
            var rows = GetRows();
            var i = CurrentRowIndex - 1;
            if (i < 0 || i >= rows.Count) return null;
            var row = rows[i];
            return row?.GetType().GetProperty(columnName)?.GetValue(row);
        }

        /// <summary>Runs the report-level print events, then each band once per row (detail) or once.</summary>
        internal void RunDocumentEvents()
        {
            _currentRowIndex = -1;
            var args = new CancelEventArgs();
            OnBeforePrint(args);
            if (args.Cancel) return;
            // GetRows applies neither FilterString nor the detail band's SortFields, and group
            // header and footer bands run once below rather than once per group; DevExpress
            // filters and sorts the rows and repeats group bands for each group formed by
            // GroupFields.
            var rows = GetRows();
            foreach (var band in Bands.ToList())
            {
                if (band is DetailBand)
                {
                    // With no rows the detail band still runs exactly once, whatever
                    // ReportPrintOptions holds; DevExpress decides this case with
                    // PrintOnEmptyDataSource and DetailCountOnEmptyDataSource.
                    for (var i = 0; i < Math.Max(rows.Count, 1); i++)
                    {
                        _currentRowIndex = rows.Count == 0 ? -1 : i;
                        band.RunPrintEvents();
                    }
                    _currentRowIndex = -1;
                }
                else if (band is DetailReportBand detailReport)
                {
                    detailReport.RunDocumentEvents();
                }
                else
                {
                    band.RunPrintEvents();
                }
            }
            OnAfterPrint(EventArgs.Empty);
        }

        internal override bool RunPrintEvents()
        {
            RunDocumentEvents();
            return true;
        }
    }

    public class DetailReportBand : XtraReportBase
    {
        public override BandKind BandKind => BandKind.DetailReport;
        public int Level { get; set; }
    }

    public class XRWatermark : PageWatermark
    {
        public string Id { get; set; }
    }

    public class XRWatermarkCollection : Collection<XRWatermark>
    {
        public void AddRange(IEnumerable<XRWatermark> items) { foreach (var i in items) Add(i); }
    }

    public class ScriptSecurityPermission { }

    public class XtraReport : XtraReportBase, ISupportInitialize
    {
        private PrintingSystemBase _printingSystem;

        public XtraReport() { }

        public string DisplayName { get; set; } = string.Empty;
        public ReportUnit ReportUnit { get; set; }
        public DXPaperKind PaperKind { get; set; } = DXPaperKind.Letter;
        public string PaperName { get; set; }
        public bool Landscape { get; set; }
        public bool RollPaper { get; set; }
        public int PageWidth { get; set; } = 850;
        public int PageHeight { get; set; } = 1100;
        /// <summary>
        /// PageWidthF and PageHeightF are stored in the integer PageWidth and PageHeight, so a
        /// fraction is cut off (826.8 reads back as 826), whereas DevExpress keeps the float value.
        /// </summary>
        public float PageWidthF { get => PageWidth; set => PageWidth = (int)value; }
        public float PageHeightF { get => PageHeight; set => PageHeight = (int)value; }
        public DXMargins Margins { get; set; } = new DXMargins(100, 100, 100, 100);
        public string PrinterName { get; set; }
        public bool RequestParameters { get; set; } = true;
        public string Version { get; set; }
        public string ScriptsSource { get; set; }
        public bool DrawWatermark { get; set; }
        public bool ShowPrintMarginsWarning { get; set; } = true;
        public bool ShowPrintStatusDialog { get; set; } = true;
        public bool ShowPreviewMarginLines { get; set; } = true;
        public string ScriptLanguage { get; set; }
        public XtraPrinting.Drawing.Watermark Watermark { get; } = new XtraPrinting.Drawing.Watermark();
        public XRWatermarkCollection Watermarks { get; } = new XRWatermarkCollection();
        public string DefaultPrinterSettingsUsing { get; set; }
        public ParameterCollection Parameters { get; } = new ParameterCollection();
        public CalculatedFieldCollection CalculatedFields { get; } = new CalculatedFieldCollection();
        public XRControlStyleSheet StyleSheet { get; } = new XRControlStyleSheet();
        public List<IComponent> ComponentStorage { get; } = new List<IComponent>();
        public ExportOptions ExportOptions => PrintingSystem.ExportOptions;
        public PageList Pages => PrintingSystem.Pages;
        public bool IsDocumentCreated { get; private set; }
        public XRSubreport MasterReportSubreport => Parent as XRSubreport;
        public XtraReport MasterReport => (Parent as XRSubreport)?.RootReport;

        public PrintingSystemBase PrintingSystem
        {
            get => _printingSystem ??= new PrintingSystem();
            set => _printingSystem = value;
        }

        public event EventHandler ParametersRequestBeforeShow;
        public event EventHandler DataSourceDemanded;

        /// <summary>Runs the report's print events over its rows; no pages are drawn.</summary>
        public void CreateDocument()
        {
            BeforeReportPrint();
            DataSourceDemanded?.Invoke(this, EventArgs.Empty);
            RunDocumentEvents();
            IsDocumentCreated = true;
        }

        /// <summary>Called first when the document is built, before the data source is read.</summary>
        protected virtual void BeforeReportPrint() { }

        /// <summary>
        /// buildPagesInBackground is ignored and the build always runs synchronously, unlike
        /// DevExpress, which can build the pages in the background.
        /// </summary>
        public void CreateDocument(bool buildPagesInBackground) => CreateDocument();

        /// <summary>Changes the built document's pages (e.g. appends the pages of other reports to a merged one).</summary>
        public void ModifyDocument(Action<DevExpress.XtraPrinting.IDocumentModifier> callback)
        {
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            callback(new DevExpress.XtraPrinting.PageListModifier(Pages));
        }
        public Task CreateDocumentAsync() { CreateDocument(); return Task.CompletedTask; }
        /// <summary>
        /// The token is ignored, so cancelling it never stops the build, unlike DevExpress, which
        /// honours the cancellation request.
        /// </summary>
        public Task CreateDocumentAsync(CancellationToken token) { CreateDocument(); return Task.CompletedTask; }

        private void EnsureDocument() { if (!IsDocumentCreated) CreateDocument(); }

        public void ExportToPdf(Stream stream) => EnsureDocument();
        public void ExportToPdf(Stream stream, PdfExportOptions options) => EnsureDocument();
        public void ExportToPdf(string path) => EnsureDocument();
        public void ExportToPdf(string path, PdfExportOptions options) => EnsureDocument();
        public Task ExportToPdfAsync(Stream stream, PdfExportOptions options = null, CancellationToken token = default) { EnsureDocument(); return Task.CompletedTask; }
        public Task ExportToPdfAsync(string path, PdfExportOptions options = null, CancellationToken token = default) { EnsureDocument(); return Task.CompletedTask; }
        public void ExportToImage(Stream stream) => EnsureDocument();
        public void ExportToImage(Stream stream, ImageExportOptions options) => EnsureDocument();
        public void ExportToImage(string path) => EnsureDocument();
        public void ExportToImage(string path, ImageExportOptions options) => EnsureDocument();
        public Task ExportToImageAsync(Stream stream, ImageExportOptions options = null, CancellationToken token = default) { EnsureDocument(); return Task.CompletedTask; }
        public void ExportToXlsx(Stream stream) => EnsureDocument();
        public void ExportToXlsx(Stream stream, XlsxExportOptions options) => EnsureDocument();
        public void ExportToXlsx(string path) => EnsureDocument();
        public void ExportToXlsx(string path, XlsxExportOptions options) => EnsureDocument();
        public void ExportToXls(Stream stream) => EnsureDocument();
        public void ExportToXls(string path) => EnsureDocument();
        public Task ExportToXlsAsync(Stream stream, CancellationToken token = default) { EnsureDocument(); return Task.CompletedTask; }
        public void ExportToCsv(Stream stream) => EnsureDocument();
        public void ExportToCsv(string path) => EnsureDocument();
        public void ExportToHtml(Stream stream) => EnsureDocument();
        public void ExportToHtml(string path) => EnsureDocument();

        /// <summary>
        /// SaveLayout and SaveLayoutToXml write nothing, and LoadLayout and LoadLayoutFromXml leave
        /// the report unchanged, whereas DevExpress serializes the report layout to the stream or
        /// file and restores it from there.
        /// </summary>
        public void SaveLayout(Stream stream) { }
        public void SaveLayout(string path) { }
        public void SaveLayoutToXml(Stream stream) { }
        public void SaveLayoutToXml(string path) { }
        public void LoadLayout(Stream stream) { }
        public void LoadLayout(string path) { }
        public void LoadLayoutFromXml(Stream stream) { }
        public void LoadLayoutFromXml(Stream stream, bool loadState) { }
        public void LoadLayoutFromXml(string path) { }
        /// <summary>
        /// FromStream and FromFile return a new empty report and read nothing, whereas DevExpress
        /// builds the report from the saved layout.
        /// </summary>
        public static XtraReport FromStream(Stream stream) => new XtraReport();
        public static XtraReport FromStream(Stream stream, bool loadState) => new XtraReport();
        public static XtraReport FromFile(string path) => new XtraReport();
        public static XtraReport FromFile(string path, bool loadState) => new XtraReport();

        public void Print() => Print(null);
        public void Print(string printerName) { EnsureDocument(); PrintingSystem.RaisePrint(printerName); }
        public Task PrintAsync(string printerName) { Print(printerName); return Task.CompletedTask; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>
        /// The culture is ignored and no property changes, unlike DevExpress, which applies the
        /// report's localized property values for that culture.
        /// </summary>
        public void ApplyLocalization(string culture) { }
    }
}
