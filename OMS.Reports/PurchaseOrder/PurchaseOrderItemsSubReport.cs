/*
 * Prints a purchase order's item lines as a subreport: a title table over a main table whose
 * header, value and subtotal rows are driven by the item data source. Before printing starts, the
 * report-level hook removes every column that the host settings or the form builder switch off,
 * from both tables, and then sets the column titles from the form builder. It also attaches
 * per-control handlers that size, pad and show or hide cells for each data row. How those handlers
 * act depends on the properties the caller sets beforehand, and on flags such as
 * CustomColumnsAdded that stop them adding custom columns more than once.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.PurchaseOrderReport;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.PurchaseOrder;

public class PurchaseOrderItemsSubReport : XtraReport
{
    /// <summary>
    /// True only when Bookmark matches the phrase "Do not Override", ignoring case; it is set at
    /// print start and changes the header description padding.
    /// </summary>
    private bool _isCustomReport;
    /// <summary>
    /// Backing value for CurrencySymbol; it stays null until a caller sets it.
    /// </summary>
    private string _currencySymbol;

    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private DetailBand Detail;
    private GroupHeaderBand GroupHeader1;
    private XRTable xrMainTable;
    private XRTableRow trHeader;
    private XRTableRow xrTableRowValue;
    private XRTableRow trSubTotal;
    private XRTableCell tcHeaderNumber;
    private XRTableCell tcHeaderImage;
    private XRTableCell tcHeaderName;
    private XRRichText rtHeaderDescription;
    private XRTableCell xrTableCellNumber;
    private XRTableCell xrTableCellImage;
    private XRTableCell xrTableCellItemName;
    private XRTableCell xrTableCellManufacturerPartNumber;
    private XRTableCell xrTableCellDescription;
    private XRTableCell xrTableCellQty;
    private XRTableCell xrTableCellUom;
    private XRTableCell xrTableCellCBM;
    private XRTableCell xrTableCellFirstCustomColumn;
    private XRTableCell xrTableCellSecondCustomColumn;
    private XRTableCell xrTableCellQtyPerCase;
    private XRTableCell xrTableCellNumberOfCartons;
    private XRTableCell xrTableCellUnitCost;
    private XRTableCell xrTableCellAmount;
    private XRPictureBox pbItemImage;
    private XRRichText rtItemName;
    private XRRichText rtDescription;
    private XRTableCell tcSubTotalNumber;
    private XRTableCell tcSubTotalImage;
    private XRTableCell tcSubTotalItemName;
    private XRTableCell tcSubTotalManufacturerPartNumber;
    private XRTableCell tcSubTotalDescription;
    private XRTableCell tcSubTotalQty;
    private XRTableCell tcSubTotalUom;
    private XRTableCell tcSubTotalCBM;
    private XRTableCell tcSubTotalFirstCustomColumn;
    private XRTableCell tcSubTotalSecondCustomColumn;
    private XRTableCell tcSubTotalQtyPerCase;
    private XRTableCell tcSubTotalNumberOfCartons;
    private XRTableCell tcSubTotalUnitCost;
    private XRTableCell tcSubTotalAmount;
    private XRTable xrHeaderTable;
    private XRTableRow xrTableRow1;
    private XRTableCell xrTableCellNumberTitle;
    private XRTableCell xrTableCellImageTitle;
    private XRTableCell xrTableCellItemNameTitle;
    private XRTableCell xrTableCellManufacturerPartNumberTitle;
    private XRTableCell xrTableCellDescriptionTitle;
    private XRTableCell xrTableCellQtyTitle;
    private XRTableCell xrTableCellUomTitle;
    private XRTableCell xrTableCellCBMTitle;
    private XRTableCell xrTableCellFirstCustomColumnTitle;
    private XRTableCell xrTableCellSecondCustomColumnTitle;
    private XRTableCell xrTableCellQtyPerCaseTitle;
    private XRTableCell xrTableCellNumberOfCartonsTitle;
    private XRTableCell xrTableCellUnitCostTitle;
    private XRTableCell xrTableCellAmountTitle;
    private ObjectDataSource objectDataSource1;

    public PurchaseOrderItemsSubReport()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Host-side switches, set before printing; HideUom, HideQtyPerCarton and HideNumberOfCartons
    /// remove a column even when the form builder would show it.
    /// </summary>
    public bool HideUom { get; set; }
    public bool HideQtyPerCarton { get; set; }
    public bool HideNumberOfCartons { get; set; }
    /// <summary>
    /// Gates the image column together with FormBuilderFields.ShowImageColumn, and is checked again
    /// per row before an image is loaded or the row is made taller.
    /// </summary>
    public bool ShowItemImage { get; set; }
    /// <summary>
    /// When false, the unit cost and amount columns are removed whatever the form builder flags
    /// say.
    /// </summary>
    public bool ShowItemAmount { get; set; }
    /// <summary>
    /// An empty or null title removes the matching custom column from all tables; a non-empty title
    /// becomes its header text.
    /// </summary>
    public string FirstCustomColumnTitle { get; set; }
    public string SecondCustomColumnTitle { get; set; }
    /// <summary>
    /// Titles for the extra columns appended at runtime, 58 units wide each; the code reads Count
    /// and enumerates it, so it must not be null when those handlers run.
    /// </summary>
    public List<NameDto> CustomColumnsTitles { get; set; }
    /// <summary>
    /// Set once the title row has received the extra cells, so later calls of the handler add
    /// nothing more.
    /// </summary>
    public bool CustomTitleColumnsAdded { get; set; }
    /// <summary>
    /// Holds the result of ReportTableCellHelper.CreateValuesTableCells; while false, the main
    /// table handler keeps trying to add the value cells.
    /// </summary>
    public bool CustomColumnsAdded { get; set; }

    /// <summary>
    /// Falls back to "$" when no usable symbol is set, so a value of null, "" or "  " prints dollar
    /// amounts.
    /// </summary>
    public string CurrencySymbol
    {
        get => string.IsNullOrWhiteSpace(_currencySymbol)
            ? "$"
            : _currencySymbol;
        set => _currencySymbol = value;
    }

    /// <summary>
    /// Column visibility flags and column names from the form builder; OnBeforePrint reads it
    /// without a null check, so it must be assigned before printing.
    /// </summary>
    public PurchaseOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }

    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        // Evaluated on every print, so a changed Bookmark is picked up the next time the report
        // runs.
        _isCustomReport = Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);
        // Totals and rates get separate format strings from RoundHelper, so amounts and unit costs
        // can be rounded differently.
        var totalFormatString = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(CurrencySymbol);
        var rateFormatString = RoundHelper.CreateRateWithCurrencySymbolStringFormat(CurrencySymbol);

        // Unit cost is left blank when ItemCost is null or the row is a section header (ISHeader);
        // otherwise it is formatted with the rate format.
        var cellExpressionBinding = new ExpressionBinding("BeforePrint",
                    "Text", $"Iif(IsNull([ItemCost]) || [ISHeader], '', FormatString('{rateFormatString}', [ItemCost]))")
                ;
        // Amount follows the same rule as unit cost but uses the total format.
        var cellExpressionBinding2 = new ExpressionBinding("BeforePrint",
                    "Text", $"Iif(IsNull([Amount]) || [ISHeader], '', FormatString('{totalFormatString}', [Amount]))")
                ;

        // Only a null SubtotalAmount blanks the subtotal cell, because the subtotal row's
        // visibility is already controlled by trSubTotal_BeforePrint.
        var cellExpressionBinding3 = new ExpressionBinding("BeforePrint",
                    "Text", $"Iif(IsNull([SubtotalAmount]), '', FormatString('{totalFormatString}', [SubtotalAmount]))")
                ;

        xrTableCellUnitCost.ExpressionBindings.AddRange(new[] { cellExpressionBinding });
        xrTableCellAmount.ExpressionBindings.AddRange(new[] { cellExpressionBinding2 });
        tcSubTotalAmount.ExpressionBindings.AddRange(new[] { cellExpressionBinding3 });

        // The cell deletions are done between BeginInit and EndInit so the table lays out its
        // remaining cells once at the end instead of after each removal.
        xrMainTable.BeginInit();

        // Each row of the main table is asked to drop the value, header and subtotal cells of a
        // hidden column, so the three rows keep the same column set.
        foreach (var row in xrMainTable.Rows)
        {
            if (row is XRTableRow tableRow)
            {
                if (!FormBuilderFields.ShowLineNumberColumn)
                {
                    tableRow.DeleteCell(xrTableCellNumber);
                    tableRow.DeleteCell(tcHeaderNumber);
                    tableRow.DeleteCell(tcSubTotalNumber);
                }

                // The image column needs both switches on; either one false removes it.
                if (!ShowItemImage || !FormBuilderFields.ShowImageColumn)
                {
                    tableRow.DeleteCell(xrTableCellImage);
                    tableRow.DeleteCell(tcHeaderImage);
                    tableRow.DeleteCell(tcSubTotalImage);
                }

                if (!FormBuilderFields.ShowItemColumn)
                {
                    tableRow.DeleteCell(xrTableCellItemName);
                    tableRow.DeleteCell(tcSubTotalItemName);
                }

                if (!FormBuilderFields.ShowManufacturerPartNumberColumn)
                {
                    tableRow.DeleteCell(xrTableCellManufacturerPartNumber);
                    tableRow.DeleteCell(tcSubTotalManufacturerPartNumber);
                }

                if (!FormBuilderFields.ShowDescriptionColumn)
                {
                    tableRow.DeleteCell(xrTableCellDescription);
                    tableRow.DeleteCell(tcSubTotalDescription);
                }

                if (!FormBuilderFields.ShowQtyColumn)
                {
                    tableRow.DeleteCell(xrTableCellQty);
                    tableRow.DeleteCell(tcSubTotalQty);
                }

                if (string.IsNullOrEmpty(FirstCustomColumnTitle))
                {
                    tableRow.DeleteCell(xrTableCellFirstCustomColumn);
                    tableRow.DeleteCell(tcSubTotalFirstCustomColumn);
                }

                if (string.IsNullOrEmpty(SecondCustomColumnTitle))
                {
                    tableRow.DeleteCell(xrTableCellSecondCustomColumn);
                    tableRow.DeleteCell(tcSubTotalSecondCustomColumn);
                }

                // The host Hide flags win over the form builder: HideQtyPerCarton true removes the
                // column even if ShowQtyPerCaseColumn is true.
                if (HideQtyPerCarton || !FormBuilderFields.ShowQtyPerCaseColumn)
                {
                    tableRow.DeleteCell(xrTableCellQtyPerCase);
                    tableRow.DeleteCell(tcSubTotalQtyPerCase);
                }

                if (HideNumberOfCartons || !FormBuilderFields.ShowNumOfCasesColumn)
                {
                    tableRow.DeleteCell(xrTableCellNumberOfCartons);
                    tableRow.DeleteCell(tcSubTotalNumberOfCartons);
                }

                if (HideUom || !FormBuilderFields.ShowUomColumn)
                {
                    tableRow.DeleteCell(xrTableCellUom);
                    tableRow.DeleteCell(tcSubTotalUom);
                }

                if (!FormBuilderFields.ShowCBMColumn)
                {
                    tableRow.DeleteCell(xrTableCellCBM);
                    tableRow.DeleteCell(tcSubTotalCBM);
                }

                if (!FormBuilderFields.ShowPriceColumn)
                {
                    tableRow.DeleteCell(xrTableCellUnitCost);
                    tableRow.DeleteCell(tcSubTotalUnitCost);
                }

                if (!FormBuilderFields.ShowAmountColumn)
                {
                    tableRow.DeleteCell(xrTableCellAmount);
                    tableRow.DeleteCell(tcSubTotalAmount);
                }

                // This runs after the price and amount checks, so ShowItemAmount false removes
                // both columns even when the form builder shows them.
                if (!ShowItemAmount)
                {
                    tableRow.DeleteCell(xrTableCellUnitCost);
                    tableRow.DeleteCell(xrTableCellAmount);
                    tableRow.DeleteCell(tcSubTotalUnitCost);
                    tableRow.DeleteCell(tcSubTotalAmount);
                }
            }
        }

        xrMainTable.EndInit();

        // Titles are assigned to every cell first, and the hidden ones are removed afterwards, so
        // the surviving cells keep their texts.
        xrHeaderTable.BeginInit();
        xrTableCellNumberTitle.Text = FormBuilderFields.LineNumberName;
        xrTableCellImageTitle.Text = FormBuilderFields.ImageName;
        xrTableCellItemNameTitle.Text = FormBuilderFields.ItemName;
        xrTableCellManufacturerPartNumberTitle.Text = FormBuilderFields.ManufacturerPartNumberName;
        xrTableCellDescriptionTitle.Text = FormBuilderFields.DescriptionName;
        xrTableCellQtyTitle.Text = FormBuilderFields.QtyName;
        // The custom column titles come from the host properties, not from the form builder.
        xrTableCellFirstCustomColumnTitle.Text = FirstCustomColumnTitle;
        xrTableCellSecondCustomColumnTitle.Text = SecondCustomColumnTitle;
        xrTableCellQtyPerCaseTitle.Text = FormBuilderFields.QtyPerCaseName;
        xrTableCellNumberOfCartonsTitle.Text = FormBuilderFields.NumOfCasesName;
        xrTableCellUomTitle.Text = FormBuilderFields.UomName;
        xrTableCellCBMTitle.Text = FormBuilderFields.CBMName;
        xrTableCellUnitCostTitle.Text = FormBuilderFields.PriceName;
        xrTableCellAmountTitle.Text = FormBuilderFields.AmountName;

        // These rules match the main table rules one for one; a change to either loop must be made
        // in both, or titles and values will be out of step.
        foreach (var row in xrHeaderTable.Rows)
        {
            if (row is XRTableRow tableRow)
            {
                if (!FormBuilderFields.ShowLineNumberColumn)
                    tableRow.DeleteCell(xrTableCellNumberTitle);

                if (!ShowItemImage || !FormBuilderFields.ShowImageColumn)
                    tableRow.DeleteCell(xrTableCellImageTitle);

                if (!FormBuilderFields.ShowItemColumn)
                    tableRow.DeleteCell(xrTableCellItemNameTitle);

                if (!FormBuilderFields.ShowManufacturerPartNumberColumn)
                    tableRow.DeleteCell(xrTableCellManufacturerPartNumberTitle);

                if (!FormBuilderFields.ShowDescriptionColumn)
                    tableRow.DeleteCell(xrTableCellDescriptionTitle);

                if (!FormBuilderFields.ShowQtyColumn)
                    tableRow.DeleteCell(xrTableCellQtyTitle);

                if (string.IsNullOrEmpty(FirstCustomColumnTitle)) tableRow.DeleteCell(xrTableCellFirstCustomColumnTitle);

                if (string.IsNullOrEmpty(SecondCustomColumnTitle)) tableRow.DeleteCell(xrTableCellSecondCustomColumnTitle);

                if (HideQtyPerCarton || !FormBuilderFields.ShowQtyPerCaseColumn)
                    tableRow.DeleteCell(xrTableCellQtyPerCaseTitle);

                if (HideNumberOfCartons || !FormBuilderFields.ShowNumOfCasesColumn)
                    tableRow.DeleteCell(xrTableCellNumberOfCartonsTitle);

                if (HideUom || !FormBuilderFields.ShowUomColumn) tableRow.DeleteCell(xrTableCellUomTitle);

                if (!FormBuilderFields.ShowCBMColumn) tableRow.DeleteCell(xrTableCellCBMTitle);

                if (!FormBuilderFields.ShowPriceColumn) tableRow.DeleteCell(xrTableCellUnitCostTitle);

                if (!FormBuilderFields.ShowAmountColumn) tableRow.DeleteCell(xrTableCellAmountTitle);

                if (!ShowItemAmount)
                {
                    tableRow.DeleteCell(xrTableCellUnitCostTitle);
                    tableRow.DeleteCell(xrTableCellAmountTitle);
                }
            }
        }

        xrHeaderTable.EndInit();

        // The handlers are attached at print start, so they run for each detail row printed
        // afterwards.
        xrTableCellImage.BeforePrint += xrTableCellImage_BeforePrint;
        // The title, value, subtotal and header image cells all share one handler so they are
        // forced to the same 54 width and stay lined up.
        xrTableCellImageTitle.BeforePrint += xrTableCellImage_BeforePrint;
        tcSubTotalImage.BeforePrint += xrTableCellImage_BeforePrint;
        tcHeaderImage.BeforePrint += xrTableCellImage_BeforePrint;

        // The number cells in all tables are likewise forced to a width of 34.
        xrTableCellNumber.BeforePrint += xrTableCellNumber_BeforePrint;
        xrTableCellNumberTitle.BeforePrint += xrTableCellNumber_BeforePrint;
        tcHeaderNumber.BeforePrint += xrTableCellNumber_BeforePrint;
        tcSubTotalNumber.BeforePrint += xrTableCellNumber_BeforePrint;

        pbItemImage.BeforePrint += pbItemImage_BeforePrint;
        rtHeaderDescription.BeforePrint += rtHeaderName_BeforePrint;

        this.SetHebrew();
    }

    /// <summary>
    /// For a section header description, the top padding grows to 30 except on the row treated as
    /// first (the current row equals GetPreviousRow's result), which gets 10; PaddingInfo takes
    /// left, right, top, bottom. Custom reports use a tight 8, 8, 2, 2 instead.
    /// </summary>
    private void rtHeaderName_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as PurchaseOrderDataSourceItemRow;
        var control = sender as XRRichText;
        if (currentRow == null || control == null) return;
        if (!_isCustomReport)
        {
            var isFirstRow = currentRow == GetPreviousRow();
            control.Padding = isFirstRow ? new PaddingInfo(9, 8, 10, 8) : new PaddingInfo(9, 8, 30, 8);
        }
        else
        {
            control.Padding = new PaddingInfo(8, 8, 2, 2);
        }
    }

    /// <summary>
    /// The width is set again on every print, so a width recalculated by the table after column
    /// removal is overridden.
    /// </summary>
    private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
    {
        var control = sender as XRTableCell;
        if (control == null) return;
        control.Width = 54;
    }

    private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
    {
        var control = sender as XRTableCell;
        if (control == null) return;
        control.Width = 34;
    }

    /// <summary>
    /// Only non-header rows with a stream get an image and a height of 49; any other row drops the
    /// image and shrinks the box to 10 so it does not take up empty space.
    /// </summary>
    private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as PurchaseOrderDataSourceItemRow;
        if (currentRow == null) return;

        var control = sender as XRPictureBox;
        if (currentRow.ImageStream != null && !currentRow.IsHeader && ShowItemImage)
        {
            control.Height = 49;
            // The stream is rewound because it may have been read already, for example when a
            // previous print pass loaded the same row.
            currentRow.ImageStream.Seek(0, SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(currentRow.ImageStream);
            // FromStreamSafe may give null for data it cannot read, in which case the box stays
            // empty instead of showing an old image.
            pbItemImage.ImageSource = image != null ? new ImageSource(image) : null;
        }
        else
        {
            pbItemImage.Height = 10;
            pbItemImage.ImageSource = null;
        }
    }

    /// <summary>
    /// Header rows print bold with the same first-row padding rule as the header description (10 or
    /// 30 on top); item rows are regular weight with a 10 top padding.
    /// </summary>
    private void xrTableCellDescription_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as PurchaseOrderDataSourceItemRow;
        var isFirstRow = currentRow == GetPreviousRow();
        if (currentRow == null) return;
        var control = sender as XRTableCell;
        if (currentRow.IsHeader)
        {
            control.Padding = isFirstRow ? new PaddingInfo(8, 8, 10, 8) : new PaddingInfo(8, 8, 30, 8);
            control.Font = new DXFont("Segoe UI", 9, DXFontStyle.Bold, DXGraphicsUnit.Point);
        }
        else
        {
            control.Padding = new PaddingInfo(8, 8, 10, 8);
            control.Font = new DXFont("Segoe UI", 9, DXFontStyle.Regular, DXGraphicsUnit.Point);
        }
    }

    /// <summary>
    /// The rich text is stretched to its parent cell's width, and grouped child rows are indented
    /// 10 on the left instead of 4; it is hidden on header rows.
    /// </summary>
    private void rtItemName_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as PurchaseOrderDataSourceItemRow;
        if (currentRow == null) return;
        var control = sender as XRRichText;
        if (control == null) return;
        var cell = control.Parent as XRTableCell;
        control.Width = cell.Width;
        if (currentRow.IsGroupChild)
            control.Padding = new PaddingInfo(10, 2, 8, 2);
        else
            control.Padding = new PaddingInfo(4, 2, 8, 2);
        control.Visible = !currentRow.IsHeader;
    }

    /// <summary>
    /// Adds one 58 wide title cell for each custom column title, then removes the borders of the
    /// last cell in the row; the flag check keeps repeated prints from adding the cells again.
    /// </summary>
    private void trTitles_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as PurchaseOrderDataSourceItemRow;
        var tableRow = sender as XRTableRow;
        if (currentRow == null || tableRow == null || CustomTitleColumnsAdded) return;

        foreach (var titleColumn in CustomColumnsTitles)
        {
            var tableCell = ReportTableCellHelper.CreateHeaderTableCell(titleColumn.Name);
            tableCell.Width = 58;
            tableRow.Cells.Add(tableCell);
        }

        // Counting after the additions means the border change hits the newest cell, or the last
        // existing one if CustomColumnsTitles is empty.
        var cellsCount = tableRow.Cells.Count;
        tableRow.Cells[cellsCount - 1].Borders = BorderSide.None;
        CustomTitleColumnsAdded = true;
    }

    /// <summary>
    /// Value cells are added only when there are custom titles; the 58 width matches the title
    /// cells so the extra columns stay lined up.
    /// </summary>
    private void xrMainTable_BeforePrint(object sender, CancelEventArgs e)
    {
        var control = sender as XRTable;
        if (control == null || CustomColumnsAdded || CustomColumnsTitles.Count == 0) return;
        CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(control, CustomColumnsTitles.Count, 58, 1);
    }

    /// <summary>
    /// Only the table's last cell gets a right border added, keeping any borders it already has,
    /// and the row is shown only for section header items.
    /// </summary>
    private void trHeader_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as PurchaseOrderDataSourceItemRow;
        var control = sender as XRTableRow;
        if (currentRow == null || control == null) return;

        var cellsCount = control.Cells.Count;
        var tableCell = control.Cells[cellsCount - 1];
        tableCell.Borders = tableCell.Borders | BorderSide.Right;
        control.Visible = currentRow.IsHeader;
    }

    /// <summary>
    /// Custom values fill the rightmost cells from left to right. With 10 cells and 3 values, the
    /// first value goes to index 7, the second to 8 and the third to 9, so values must be appended
    /// as the last cells of the row.
    /// </summary>
    private void trValues_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as PurchaseOrderDataSourceItemRow;
        var control = sender as XRTableRow;
        if (currentRow == null || control == null) return;

        var cellsCount = control.Cells.Count;
        var valuesCount = currentRow.CustomColumnValues.Count;
        foreach (var value in currentRow.CustomColumnValues)
        {
            control.Cells[cellsCount - valuesCount].Text = value;
            valuesCount--;
        }

        // A row with a non-empty image stream is 54 tall; the empty or null stream case also takes
        // the short path.
        if (currentRow.ImageStream != null && currentRow.ImageStream.Length != 0 && !currentRow.IsHeader &&
            ShowItemImage)
            control.Height = 54;
        else
        {
            // Setting the height of the row's parent and grandparent as well lets the table and
            // its container shrink to 28 along with the row.
            control.Height = 28;
            control.Parent.Height = 28;
            control.Parent.Parent.Height = 28;
        }

        // Value rows are hidden on section header items, which print through trHeader instead.
        control.Visible = !currentRow.IsHeader;
    }

    /// <summary>
    /// The subtotal row shows only when the current item says it has a subtotal, and its last cell
    /// gets the same added right border as the header row.
    /// </summary>
    private void trSubTotal_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as PurchaseOrderDataSourceItemRow;
        var control = sender as XRTableRow;
        if (currentRow == null || control == null) return;

        var cellsCount = control.Cells.Count;
        var tableCell = control.Cells[cellsCount - 1];
        tableCell.Borders = tableCell.Borders | BorderSide.Right;
        control.Visible = currentRow.HasSubtotal;
    }

    /// <summary>
    /// The description box matches the width of its cell and is shown only when the item has a
    /// description or an order note, so rows with neither print no empty text area.
    /// </summary>
    private void rtDescription_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as PurchaseOrderDataSourceItemRow;
        if (currentRow == null) return;

        var control = sender as XRRichText;
        var cell = control.Parent as XRTableCell;
        control.Width = cell.Width;
        control.Visible = !string.IsNullOrEmpty(currentRow.ItemDescription) ||
                          !string.IsNullOrEmpty(currentRow.OrderNote);
    }

    /// <summary>
    /// Loads the layout from the embedded report definition and binds each field to the control
    /// with the same name, so renaming a control in the layout also requires changing it here; the
    /// object data source is typed to the item row that every handler casts GetCurrentRow to.
    /// </summary>
    private void InitializeComponent()
    {
        var initializer = new ReportInitializer(this, "OMS.Reports.PurchaseOrder.PurchaseOrderItemsSubReport.vsrepx");

        TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
        BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
        Detail = initializer.GetControl<DetailBand>("Detail");
        GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");

        xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
        trHeader = initializer.GetControl<XRTableRow>("trHeader");
        xrTableRowValue = initializer.GetControl<XRTableRow>("xrTableRowValue");
        trSubTotal = initializer.GetControl<XRTableRow>("trSubTotal");

        tcHeaderNumber = initializer.GetControl<XRTableCell>("tcHeaderNumber");
        tcHeaderImage = initializer.GetControl<XRTableCell>("tcHeaderImage");
        tcHeaderName = initializer.GetControl<XRTableCell>("tcHeaderName");
        rtHeaderDescription = initializer.GetControl<XRRichText>("rtHeaderDescription");

        xrTableCellNumber = initializer.GetControl<XRTableCell>("xrTableCellNumber");
        xrTableCellImage = initializer.GetControl<XRTableCell>("xrTableCellImage");
        xrTableCellItemName = initializer.GetControl<XRTableCell>("xrTableCellItemName");
        xrTableCellManufacturerPartNumber = initializer.GetControl<XRTableCell>("xrTableCellManufacturerPartNumber");
        xrTableCellDescription = initializer.GetControl<XRTableCell>("xrTableCellDescription");
        xrTableCellQty = initializer.GetControl<XRTableCell>("xrTableCellQty");
        xrTableCellUom = initializer.GetControl<XRTableCell>("xrTableCellUom");
        xrTableCellCBM = initializer.GetControl<XRTableCell>("xrTableCellCBM");
        xrTableCellFirstCustomColumn = initializer.GetControl<XRTableCell>("xrTableCellFirstCustomColumn");
        xrTableCellSecondCustomColumn = initializer.GetControl<XRTableCell>("xrTableCellSecondCustomColumn");
        xrTableCellQtyPerCase = initializer.GetControl<XRTableCell>("xrTableCellQtyPerCase");
        xrTableCellNumberOfCartons = initializer.GetControl<XRTableCell>("xrTableCellNumberOfCartons");
        xrTableCellUnitCost = initializer.GetControl<XRTableCell>("xrTableCellUnitCost");
        xrTableCellAmount = initializer.GetControl<XRTableCell>("xrTableCellAmount");
        pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
        rtItemName = initializer.GetControl<XRRichText>("rtItemName");
        rtDescription = initializer.GetControl<XRRichText>("rtDescription");

        tcSubTotalNumber = initializer.GetControl<XRTableCell>("tcSubTotalNumber");
        tcSubTotalImage = initializer.GetControl<XRTableCell>("tcSubTotalImage");
        tcSubTotalItemName = initializer.GetControl<XRTableCell>("tcSubTotalItemName");
        tcSubTotalManufacturerPartNumber = initializer.GetControl<XRTableCell>("tcSubTotalManufacturerPartNumber");
        tcSubTotalDescription = initializer.GetControl<XRTableCell>("tcSubTotalDescription");
        tcSubTotalQty = initializer.GetControl<XRTableCell>("tcSubTotalQty");
        tcSubTotalUom = initializer.GetControl<XRTableCell>("tcSubTotalUom");
        tcSubTotalCBM = initializer.GetControl<XRTableCell>("tcSubTotalCBM");
        tcSubTotalFirstCustomColumn = initializer.GetControl<XRTableCell>("tcSubTotalFirstCustomColumn");
        tcSubTotalSecondCustomColumn = initializer.GetControl<XRTableCell>("tcSubTotalSecondCustomColumn");
        tcSubTotalQtyPerCase = initializer.GetControl<XRTableCell>("tcSubTotalQtyPerCase");
        tcSubTotalNumberOfCartons = initializer.GetControl<XRTableCell>("tcSubTotalNumberOfCartons");
        tcSubTotalUnitCost = initializer.GetControl<XRTableCell>("tcSubTotalUnitCost");
        tcSubTotalAmount = initializer.GetControl<XRTableCell>("tcSubTotalAmount");

        xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
        xrTableRow1 = initializer.GetControl<XRTableRow>("xrTableRow1");
        xrTableCellNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberTitle");
        xrTableCellImageTitle = initializer.GetControl<XRTableCell>("xrTableCellImageTitle");
        xrTableCellItemNameTitle = initializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
        xrTableCellManufacturerPartNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellManufacturerPartNumberTitle");
        xrTableCellDescriptionTitle = initializer.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
        xrTableCellQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellQtyTitle");
        xrTableCellUomTitle = initializer.GetControl<XRTableCell>("xrTableCellUomTitle");
        xrTableCellCBMTitle = initializer.GetControl<XRTableCell>("xrTableCellCBMTitle");
        xrTableCellFirstCustomColumnTitle = initializer.GetControl<XRTableCell>("xrTableCellFirstCustomColumnTitle");
        xrTableCellSecondCustomColumnTitle = initializer.GetControl<XRTableCell>("xrTableCellSecondCustomColumnTitle");
        xrTableCellQtyPerCaseTitle = initializer.GetControl<XRTableCell>("xrTableCellQtyPerCaseTitle");
        xrTableCellNumberOfCartonsTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberOfCartonsTitle");
        xrTableCellUnitCostTitle = initializer.GetControl<XRTableCell>("xrTableCellUnitCostTitle");
        xrTableCellAmountTitle = initializer.GetControl<XRTableCell>("xrTableCellAmountTitle");

        objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
        objectDataSource1.DataSource = typeof(PurchaseOrderDataSourceItemRow);
    }
}
