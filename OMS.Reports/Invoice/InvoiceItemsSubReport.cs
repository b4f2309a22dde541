/*
 * Lays out and fills the invoice line-item table, with one header row, one values row and one
 * subtotal row per data row, plus a separate title table. OnBeforePrint runs first: it turns the
 * Hide* properties and the FormBuilderFields flags into column removals, sets the column titles
 * and binds the currency-formatted cells. The per-row BeforePrint handlers then choose which band
 * row is visible for the current InvoiceDataSourceItemRow and size the images, barcodes and rich
 * text. Custom columns are added at print time only once, guarded by the CustomTitleColumnsAdded
 * and CustomColumnsAdded flags.
 */
using System.ComponentModel;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.InvoiceReport;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.Invoice;

public partial class InvoiceItemsSubReport : XtraReport
{
    /// <summary>
    /// Set in OnBeforePrint from the Bookmark text. It switches the row heights, the border
    /// handling and the header padding between the custom and standard layouts.
    /// </summary>
    private bool _isCustomReport;
    /// <summary>
    /// Backing value for CurrencySymbol. It can hold null or blank; the getter maps those to the
    /// default.
    /// </summary>
    private string? _currencySymbol;

    public InvoiceItemsSubReport()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each Hide* flag is ORed with the matching FormBuilderFields Show* flag, so a column stays
    /// only when it is not hidden here and the form builder shows it.
    /// </summary>
    public bool HideItemName { get; set; }
    public bool HideUom { get; set; }
    public bool HideDiscount { get; set; }
    public bool HideUnitsPerCase { get; set; }
    public bool HideNumberOfCases { get; set; }
    public bool HideCasePerPallet { get; set; }
    public bool HideNumberOfPallets { get; set; }
    /// <summary>
    /// When false, this removes both the price and the amount columns, whatever the form builder
    /// says.
    /// </summary>
    public bool ShowItemAmountOnWebAndPdf { get; set; }
    public bool ShowItemImage { get; set; }
    public bool ShowQtyColumnAfterItemName { get; set; }
    public bool HideOrderedQty { get; set; }
    public bool HideShippedQty { get; set; }
    public bool HideBox { get; set; }
    public bool HidePallet { get; set; }
    /// <summary>
    /// The two fixed custom columns are kept only when their title is non-empty. A null or "" title
    /// removes the column from both tables.
    /// </summary>
    public string? FirstCustomColumnTitle { get; set; }
    public string? SecondCustomColumnTitle { get; set; }
    /// <summary>
    /// Titles for extra columns appended at print time. Each one becomes a 70-wide header cell in
    /// trTitles and a matching value cell in the main table.
    /// </summary>
    public List<NameDto> CustomColumnsTitles { get; set; } = [];
    /// <summary>
    /// Once-only guard for the title-cell append in trTitles_BeforePrint. It is public, so a caller
    /// that resets it to false makes the append run again.
    /// </summary>
    public bool CustomTitleColumnsAdded { get; set; }
    /// <summary>
    /// Holds the result of CreateValuesTableCells. While it is true, xrMainTable_BeforePrint adds
    /// no more value cells.
    /// </summary>
    public bool CustomColumnsAdded { get; set; }
    public string CurrencySymbol
    {
        // Null, empty or whitespace falls back to "$". For example, setting "  " gives "$" and
        // setting "€" gives "€".
        get => !string.IsNullOrWhiteSpace(_currencySymbol) ? _currencySymbol : "$";
        set => _currencySymbol = value;
    }
    /// <summary>
    /// Must be assigned before printing, because OnBeforePrint and several handlers read it with no
    /// null check.
    /// </summary>
    public InvoiceFormBuilderDataSourceRow FormBuilderFields { get; set; } = null!;
    
    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        // A Bookmark equal to "Do not Override" (any case) selects the custom layout, which uses a
        // 10-high header row and a 38-high values row.
        _isCustomReport = Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);
        if (_isCustomReport)
        {
            trHeader.Height = 10;
            trValues.Height = 38;
        }

        // Each handler is removed before it is added, so repeated OnBeforePrint calls on the same
        // instance still leave exactly one subscription per event.
        trTitles.BeforePrint -= trTitles_BeforePrint;
        trTitles.BeforePrint += trTitles_BeforePrint;
        trHeader.BeforePrint -= trHeader_BeforePrint;
        trHeader.BeforePrint += trHeader_BeforePrint;
        trValues.BeforePrint -= trValues_BeforePrint;
        trValues.BeforePrint += trValues_BeforePrint;
        trSubTotal.BeforePrint -= trSubTotal_BeforePrint;
        trSubTotal.BeforePrint += trSubTotal_BeforePrint;
        rtHeaderDescription.BeforePrint -= rtHeaderName_BeforePrint;
        rtHeaderDescription.BeforePrint += rtHeaderName_BeforePrint;
        
        xrMainTable.BeforePrint -= xrMainTable_BeforePrint;
        xrMainTable.BeforePrint += xrMainTable_BeforePrint;

        // One format string, built from CurrencySymbol, is shared by the price, amount and
        // subtotal bindings so that all three show the same symbol.
        var totalsFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(CurrencySymbol);
        // The expression gives empty text when Rate is null, so a row without a price shows a
        // blank cell instead of a formatted zero.
        xrTableCellPrice.ExpressionBindings.AddRange(
        [
            new ExpressionBinding("BeforePrint", "Text",
                $"Iif(IsNull([Rate]), '', FormatString('{totalsFormat}', [Rate]))")
        ]);
        
        xrTableCellAmount.ExpressionBindings.AddRange(
        [
            new ExpressionBinding("BeforePrint", "Text",
                $"Iif(IsNull([Amount]), '', FormatString('{totalsFormat}', [Amount]))")
        ]);
        
        // The percent sign sits outside the format item and prints as a literal. A DiscountRate of
        // 12.5 shows as "12.50%", and a null rate shows as blank.
        xrTableCellDiscount.ExpressionBindings.AddRange(
        [
            new ExpressionBinding("BeforePrint", "Text",
                "Iif(IsNull([DiscountRate]),'', FormatString('{0:0.00}%', [DiscountRate]))")
        ]);

        tcSubTotalAmount.ExpressionBindings.AddRange(
        [
            new ExpressionBinding("BeforePrint", "Text",
                $"Iif(IsNull([SubtotalAmount]),'', FormatString('{totalsFormat}', [SubtotalAmount]))")
        ]);

        // BeginInit and EndInit bracket the cell removals so the table applies its layout once,
        // after the whole set of changes.
        xrMainTable.BeginInit();
        foreach (var row in xrMainTable.Rows)
        {
            if (row is not XRTableRow tableRow)
                continue;

            // Each condition lists the detail cell and its subtotal counterpart, sometimes with
            // the header cell too, so the column goes from every row that holds one of them and
            // the rows stay aligned.
            if (FormBuilderFields.ShowLineNumberColumn is false)
            {
                tableRow.DeleteCell(tcHeaderNumber);
                tableRow.DeleteCell(xrTableCellRowNumber);
                tableRow.DeleteCell(tcSubTotalNumber);
            }

            // The item column stays when either the item or the SKU column is enabled. Its title
            // later picks between the two names.
            if (HideItemName || (!FormBuilderFields.ShowItemColumn && !FormBuilderFields.ShowSkuColumn))
            {
                tableRow.DeleteCell(xrTableCellItemName);
                tableRow.DeleteCell(tcSubTotalItemName);
            }

            if (FormBuilderFields.ShowManufacturePartNumberColumn is false)
            {
                tableRow.DeleteCell(xrTableCellManufacturePartNumber);
                tableRow.DeleteCell(tcSubTotalManufacturePartNumber);
            }

            if (FormBuilderFields.ShowCategoryColumn is false)
            {
                tableRow.DeleteCell(xrTableCellCategory);
                tableRow.DeleteCell(tcSubTotalCategory);
            }

            if (FormBuilderFields.ShowDescriptionColumn is false)
            {
                tableRow.DeleteCell(xrTableCellDescription);
                tableRow.DeleteCell(tcSubTotalDescription);
            }

            // UoM exists in a "Before" and an "After" position. Hiding UoM removes both, and the
            // ShowQtyColumnAfterItemName block below then keeps one position when UoM is still
            // shown.
            if (HideUom || FormBuilderFields.ShowUomColumn is false)
            {
                tableRow.DeleteCell(xrTableCellUomBefore);
                tableRow.DeleteCell(tcSubTotalUomBefore);
                tableRow.DeleteCell(xrTableCellUomAfter);
                tableRow.DeleteCell(tcSubTotalUomAfter);
            }

            if (HideDiscount || FormBuilderFields.ShowDiscountColumn is false)
            {
                tableRow.DeleteCell(xrTableCellDiscount);
                tableRow.DeleteCell(tcSubTotalDiscount);
            }

            if (HideUnitsPerCase || FormBuilderFields.ShowQtyPerCaseColumn is false)
            {
                tableRow.DeleteCell(xrTableCellUnitsPerCase);
                tableRow.DeleteCell(tcSubTotalUnitsPerCase);
            }

            if (HideNumberOfCases || FormBuilderFields.ShowNumOfCasesColumn is false)
            {
                tableRow.DeleteCell(xrTableCellCases);
                tableRow.DeleteCell(tcSubTotalCases);
            }

            if (HideCasePerPallet || FormBuilderFields.ShowCasePerPalletColumn is false)
            {
                tableRow.DeleteCell(xrTableCellCasePerPallet);
                tableRow.DeleteCell(tcSubTotalCasePerPallet);
            }

            if (HideNumberOfPallets || FormBuilderFields.ShowNumOfPalletsColumn is false)
            {
                tableRow.DeleteCell(xrTableCellNumberOfPallets);
                tableRow.DeleteCell(tcSubTotalNumberOfPallets);
            }

            // Price and amount are each gated twice, by ShowItemAmountOnWebAndPdf and by their own
            // form-builder flag.
            if (!ShowItemAmountOnWebAndPdf || FormBuilderFields.ShowPriceColumn is false)
            {
                tableRow.DeleteCell(xrTableCellPrice);
                tableRow.DeleteCell(tcSubTotalPrice);
            }

            if (!ShowItemAmountOnWebAndPdf || FormBuilderFields.ShowAmountColumn is false)
            {
                tableRow.DeleteCell(xrTableCellAmount);
                tableRow.DeleteCell(tcSubTotalAmount);
            }

            if (HideBox || FormBuilderFields.ShowBoxesColumn is false)
            {
                tableRow.DeleteCell(xrTableCellBoxes);
                tableRow.DeleteCell(tcSubTotalBoxes);
            }

            if (HidePallet || FormBuilderFields.ShowPalletsColumn is false)
            {
                tableRow.DeleteCell(xrTableCellPallets);
                tableRow.DeleteCell(tcSubTotalPallets);
            }

            if (!ShowItemImage || FormBuilderFields.ShowImageColumn is false)
            {
                tableRow.DeleteCell(tcHeaderImage);
                tableRow.DeleteCell(xrTableCellImage);
                tableRow.DeleteCell(tcSubTotalImage);
            }

            // Quantity also has two positions. Turning the column off removes both, and the block
            // below picks one when it stays.
            if (FormBuilderFields.ShowQtyColumn is false)
            {
                tableRow.DeleteCell(xrTableCellQtyAfter);
                tableRow.DeleteCell(xrTableCellQtyBefore);
                tableRow.DeleteCell(tcSubTotalQtyBefore);
                tableRow.DeleteCell(tcSubTotalQtyAfter);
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
            
            // With ShowQtyColumnAfterItemName true, the "Before" quantity and UoM cells are kept
            // and the "After" ones removed; when it is false, the reverse happens. At most one
            // position of each column is ever left.
            if (ShowQtyColumnAfterItemName)
            {
                tableRow.DeleteCell(xrTableCellQtyAfter);
                tableRow.DeleteCell(tcSubTotalQtyAfter);
                
                tableRow.DeleteCell(xrTableCellUomAfter);
                tableRow.DeleteCell(tcSubTotalUomAfter);
            }
            else
            {
                tableRow.DeleteCell(xrTableCellQtyBefore);
                tableRow.DeleteCell(tcSubTotalQtyBefore);
                
                tableRow.DeleteCell(xrTableCellUomBefore);
                tableRow.DeleteCell(tcSubTotalUomBefore);
            }

            if (HideOrderedQty || FormBuilderFields.ShowOrderedColumn is false)
            {
                tableRow.DeleteCell(xrTableCellOrderedQty);
                tableRow.DeleteCell(tcSubTotalOrderedQty);
            }
            
            if (HideShippedQty || FormBuilderFields.ShowShippedColumn is false)
            {
                tableRow.DeleteCell(xrTableCellShippedQty);
                tableRow.DeleteCell(tcSubTotalShippedQty);
            }
        }

        xrMainTable.EndInit();

        // Titles are assigned before the header table is pruned. Removed title cells simply go
        // away together with their text.
        xrTableCellRowNumberTitle.Text = FormBuilderFields.LineNumberName;
        xrTableCellImageTitle.Text = FormBuilderFields.ImageName;
        // When ShowItemColumn is false, the column can only still exist because ShowSkuColumn is
        // true, so it takes the SKU title.
        xrTableCellItemNameTitle.Text = FormBuilderFields.ShowItemColumn ? FormBuilderFields.ItemName : FormBuilderFields.SkuName;
        xrTableCellQtyTitleBefore.Text = FormBuilderFields.QtyName;
        xrTableCellManufacturePartnumberTitle.Text = FormBuilderFields.ManufacturePartNumberName;
        xrTableCellCategoryTitle.Text = FormBuilderFields.CategoryName;
        xrTableCellDescriptionTitle.Text = FormBuilderFields.DescriptionName;
        xrTableCellQtyTitleAfter.Text = FormBuilderFields.QtyName;
        // The custom titles are written as given. When one is empty, its cell is deleted in the
        // loop below.
        xrTableCellFirstCustomColumnTitle.Text = FirstCustomColumnTitle;
        xrTableCellSecondCustomColumnTitle.Text = SecondCustomColumnTitle;
        xrTableCellUnitsPerCaseTitle.Text = FormBuilderFields.QtyPerCaseName;
        xrTableCellCasesTitle.Text = FormBuilderFields.NumOfCasesName;
        xrTableCellCasePerPalletTitle.Text = FormBuilderFields.CasePerPalletName;
        xrTableCellNumberOfPalletsTitle.Text = FormBuilderFields.NumOfPalletsName;
        xrTableCellOrderedQtyTitle.Text = FormBuilderFields.OrderedName;
        xrTableCellShippedQtyTitle.Text = FormBuilderFields.ShippedName;
        xrTableCellUomTitleBefore.Text = FormBuilderFields.UomName;
        xrTableCellUomTitleAfter.Text = FormBuilderFields.UomName;
        xrTableCellPriceTitle.Text = FormBuilderFields.PriceName;
        xrTableCellDiscountTitle.Text = FormBuilderFields.DiscountName;
        xrTableCellAmountTitle.Text = FormBuilderFields.AmountName;
        xrTableCellBoxesTitle.Text = FormBuilderFields.BoxesName;
        xrTableCellPalletsTitle.Text = FormBuilderFields.PalletsName;

        // The title table is pruned with the same conditions as the main table, so the titles and
        // the value columns line up.
        xrHeaderTable.BeginInit();

        foreach (var row in xrHeaderTable.Rows)
        {
            if (row is not XRTableRow tableRow)
                continue;

            if (FormBuilderFields.ShowLineNumberColumn is false)
            {
                tableRow.DeleteCell(xrTableCellRowNumberTitle);
            }

            if (HideUom || FormBuilderFields.ShowUomColumn is false)
            {
                tableRow.DeleteCell(xrTableCellUomTitleBefore);
                tableRow.DeleteCell(xrTableCellUomTitleAfter);
            }

            if (HideUnitsPerCase || FormBuilderFields.ShowQtyPerCaseColumn is false)
            {
                tableRow.DeleteCell(xrTableCellUnitsPerCaseTitle);
            }

            if (HideNumberOfCases || FormBuilderFields.ShowNumOfCasesColumn is false)
            {
                tableRow.DeleteCell(xrTableCellCasesTitle);
            }

            if (HideCasePerPallet || FormBuilderFields.ShowCasePerPalletColumn is false)
            {
                tableRow.DeleteCell(xrTableCellCasePerPalletTitle);
            }

            if (HideNumberOfPallets || FormBuilderFields.ShowNumOfPalletsColumn is false)
            {
                tableRow.DeleteCell(xrTableCellNumberOfPalletsTitle);
            }

            if (HideItemName || (!FormBuilderFields.ShowItemColumn && !FormBuilderFields.ShowSkuColumn))
            {
                tableRow.DeleteCell(xrTableCellItemNameTitle);
            }

            if (FormBuilderFields.ShowManufacturePartNumberColumn is false)
            {
                tableRow.DeleteCell(xrTableCellManufacturePartnumberTitle);
            }

            if (FormBuilderFields.ShowCategoryColumn is false)
            {
                tableRow.DeleteCell(xrTableCellCategoryTitle);
            }

            if (FormBuilderFields.ShowDescriptionColumn is false)
            {
                tableRow.DeleteCell(xrTableCellDescriptionTitle);
            }

            if (!ShowItemAmountOnWebAndPdf || FormBuilderFields.ShowPriceColumn is false)
            {
                tableRow.DeleteCell(xrTableCellPriceTitle);
            }

            if (HideDiscount || FormBuilderFields.ShowDiscountColumn is false)
            {
                tableRow.DeleteCell(xrTableCellDiscountTitle);
            }

            if (!ShowItemAmountOnWebAndPdf || FormBuilderFields.ShowAmountColumn is false)
            {
                tableRow.DeleteCell(xrTableCellAmountTitle);
            }

            if (HideBox || FormBuilderFields.ShowBoxesColumn is false)
            {
                tableRow.DeleteCell(xrTableCellBoxesTitle);
            }

            if (HidePallet || FormBuilderFields.ShowPalletsColumn is false)
            {
                tableRow.DeleteCell(xrTableCellPalletsTitle);
            }

            if (!ShowItemImage || FormBuilderFields.ShowImageColumn is false)
            {
                tableRow.DeleteCell(xrTableCellImageTitle);
            }

            if (FormBuilderFields.ShowQtyColumn is false)
            {
                tableRow.DeleteCell(xrTableCellQtyTitleAfter);
                tableRow.DeleteCell(xrTableCellQtyTitleBefore);
            }

            if (string.IsNullOrEmpty(FirstCustomColumnTitle))
            {
                tableRow.DeleteCell(xrTableCellFirstCustomColumnTitle);
            }

            if (string.IsNullOrEmpty(SecondCustomColumnTitle))
            {
                tableRow.DeleteCell(xrTableCellSecondCustomColumnTitle);
            }

            // This uses the same Before/After choice as the main table, so the kept title position
            // matches the kept value cells.
            if (ShowQtyColumnAfterItemName)
            {
                tableRow.DeleteCell(xrTableCellQtyTitleAfter);
                tableRow.DeleteCell(xrTableCellUomTitleAfter);
            }
            else
            {
                tableRow.DeleteCell(xrTableCellQtyTitleBefore);
                tableRow.DeleteCell(xrTableCellUomTitleBefore);
            }

            if (HideOrderedQty || FormBuilderFields.ShowOrderedColumn is false)
            {
                tableRow.DeleteCell(xrTableCellOrderedQtyTitle);
            }
            
            if (HideShippedQty || FormBuilderFields.ShowShippedColumn is false)
            {
                tableRow.DeleteCell(xrTableCellShippedQtyTitle);
            }
        }

        xrHeaderTable.EndInit();

        pbItemImage.BeforePrint -= pbItemImage_BeforePrint;
        pbItemImage.BeforePrint += pbItemImage_BeforePrint;
        
        // Runs last, after both tables have their final set of cells.
        this.SetHebrew();
    }

    /// <summary>
    /// Appends one header cell per CustomColumnsTitles entry the first time this row prints with an
    /// item row current. The flag then blocks any further append.
    /// </summary>
    private void trTitles_BeforePrint(object? sender, CancelEventArgs e)
    {
        var detailRow = GetCurrentRow() as InvoiceDataSourceItemRow;

        if (sender is not XRTableRow trTitles || detailRow == null || CustomTitleColumnsAdded)
            return;
        
        foreach (var titleObject in CustomColumnsTitles)
        {
            var xrTableCell = ReportTableCellHelper.CreateHeaderTableCell(titleObject.Name);
            // This width of 70 matches the width passed to CreateValuesTableCells, so the custom
            // titles sit over their values.
            xrTableCell.Width = 70;
            trTitles.Cells.Add(xrTableCell);
        }

        var count = trTitles.Cells.Count;
        // In the standard layout, the first title cell gets only a right border and the last cell
        // gets none. The custom layout keeps its designed borders.
        if (count > 0 && !_isCustomReport)
        {
            var firstCell = trTitles.Cells[0];
            var lastCell = trTitles.Cells[count - 1];
            firstCell.Borders = BorderSide.Right;
            lastCell.Borders = BorderSide.None;
        }

        // The flag is set before AdjustSize, so the append is never repeated even if resizing is
        // done again on later rows.
        CustomTitleColumnsAdded = true;
        ((XRTable)trTitles.Parent).AdjustSize();
    }
    
    /// <summary>
    /// Adds the value cells for the custom columns once, and only when custom titles exist. With no
    /// titles, nothing is created and the flag stays false.
    /// </summary>
    private void xrMainTable_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (sender is not XRTable xrTableCustomColumn)
            return;

        if (CustomColumnsAdded || CustomColumnsTitles.Count == 0)
            return;

        // The table's own return value decides whether the work counts as done. If it returns
        // false, the next BeforePrint tries again.
        CustomColumnsAdded = xrTableCustomColumn.CreateValuesTableCells(CustomColumnsTitles.Count, 70);
        xrTableCustomColumn.AdjustSize();
    }

    /// <summary>
    /// The header row shows only for rows flagged IsHeader. trValues shows only for the other rows,
    /// so each data row renders exactly one of the two.
    /// </summary>
    private void trHeader_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not InvoiceDataSourceItemRow currentRow || sender is not XRTableRow trHeader)
            return;

        var count = trHeader.Cells.Count;
        if (count > 0 && !_isCustomReport)
        {
            var firstCell = trHeader.Cells[0];
            var lastCell = trHeader.Cells[count - 1];
            // The borders are ORed in, so the designed borders stay and the left and right edges
            // are added. Repeated prints do not change the result.
            firstCell.Borders |= BorderSide.Left;
            lastCell.Borders |= BorderSide.Right;
        }

        trHeader.Visible = currentRow.IsHeader;
    }
    
    /// <summary>
    /// Writes the custom values into the last cells of the row, in order. With 10 cells and 3
    /// values, the values go to cells 7, 8 and 9.
    /// </summary>
    private void trValues_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not InvoiceDataSourceItemRow currentRow || sender is not XRTableRow trValues)
            return;

        var count = trValues.Cells.Count;
        var customCount = currentRow.CustomColumnValues.Count;

        foreach (var customValue in currentRow.CustomColumnValues)
        {
            // The index is count - customCount, and customCount drops by one on each pass, which
            // steps left to right through the trailing cells.
            trValues.Cells[count - customCount].Text = customValue;
            customCount--;
        }

        trValues.Visible = !currentRow.IsHeader;
    }
    
    /// <summary>
    /// Outer borders are added here as for the header row, but in both layouts, because this method
    /// does not check _isCustomReport.
    /// </summary>
    private void trSubTotal_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not InvoiceDataSourceItemRow currentRow || sender is not XRTableRow trSubTotal)
            return;

        var count = trSubTotal.Cells.Count;

        if (count > 0)
        {
            var firstCell = trSubTotal.Cells[0];
            var lastCell = trSubTotal.Cells[count - 1];
            firstCell.Borders |= BorderSide.Left;
            lastCell.Borders |= BorderSide.Right;
        }
        
        // Subtotal shows when the row has one and either description or amount is visible. For
        // example, with HasSubtotal true, description off and amount on, it shows; with both off,
        // it does not.
        var showAmount = ShowItemAmountOnWebAndPdf && FormBuilderFields.ShowAmountColumn;
        var showDescription = FormBuilderFields.ShowDescriptionColumn || showAmount;
        trSubTotal.Visible = currentRow.HasSubtotal && showDescription;
    }

    /// <summary>
    /// Pins the row-number cell to a width of 34 whenever this handler runs.
    /// </summary>
    private void xrTableCellNumber_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (sender is not XRTableCell xrTableCellNumber)
            return;

        xrTableCellNumber.Width = 34;
    }

    /// <summary>
    /// Pins the image cell to a width of 54 whenever this handler runs.
    /// </summary>
    private void xrTableCellImage_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (sender is not XRTableCell xrTableCellImage)
            return;

        xrTableCellImage.Width = 54;
    }

    /// <summary>
    /// Shows the image only for a non-header row that has a stream, and only when both image
    /// switches are on. Otherwise the picture box collapses to 10 high and its previous image is
    /// cleared.
    /// </summary>
    private void pbItemImage_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not InvoiceDataSourceItemRow currentRow)
            return;
        
        if (currentRow.ImageStream != null && !currentRow.IsHeader && ShowItemImage && FormBuilderFields.ShowImageColumn)
        {
            pbItemImage.Height = 53;
            pbItemImage.Visible = true;
            // Rewinds the stream before decoding, so an earlier read of the same stream does not
            // leave the position at its end.
            currentRow.ImageStream.Seek(0, System.IO.SeekOrigin.Begin);
            
            var image = ReportImageHelper.FromStreamSafe(currentRow.ImageStream);
            // A null result from FromStreamSafe leaves the box visible but with no image.
            pbItemImage.ImageSource = image != null ? new ImageSource(image) : null;
        }
        else
        {
            pbItemImage.Visible = false;
            pbItemImage.Height = 10;
            pbItemImage.ImageSource = null;
        }
    }

    /// <summary>
    /// Stretches the rich text to its cell's width and indents group children. PaddingInfo takes
    /// left, right, top and bottom, so a child gets a left inset of 10 instead of 4.
    /// </summary>
    private void rtItemName_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not InvoiceDataSourceItemRow currentRow)
            return;

        if (sender is not XRRichText richTextItemName)
            return;

        var parentCell = richTextItemName.Parent as XRTableCell;
        // The control is assumed to sit inside a table cell. Any other parent ends in a
        // NullReferenceException here.
        richTextItemName.Width = parentCell!.Width;

        if (currentRow.IsGroupChild)
        {
            richTextItemName.Padding = new PaddingInfo(10, 4, 8, 4);
        }
        else
        {
            richTextItemName.Padding = new PaddingInfo(4, 4, 8, 4);
        }
    }

    /// <summary>
    /// The barcode fills its cell's width, takes a height of 30 when ShowBarcode is set, and is
    /// hidden with a height of 0 otherwise.
    /// </summary>
    private void bcItemBarcode_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not InvoiceDataSourceItemRow currentRow)
            return;

        if (sender is not XRBarCode bcItemBarcode)
            return;

        var parentCell = bcItemBarcode.Parent as XRTableCell;
        bcItemBarcode.Width = parentCell!.Width;

        if (currentRow.ShowBarcode is false)
        {
            bcItemBarcode.Visible = false;
            bcItemBarcode.Height = 0;
        }
        else
        {
            bcItemBarcode.Visible = true;
            bcItemBarcode.Height = 30;
        }

        // The barcode sits 12 below the cell top when there is no description and 24 below when a
        // description is present.
        bcItemBarcode.Location = string.IsNullOrEmpty(currentRow.ItemDescription) ? new System.Drawing.Point(2, 12) : new System.Drawing.Point(2, 24);
        bcItemBarcode.Text = currentRow.Barcode;
    }

    /// <summary>
    /// The description box shows when either the item description or the order note has text, and
    /// hides only when both are null or empty.
    /// </summary>
    private void rtDescription_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not InvoiceDataSourceItemRow currentRow)
            return;

        var richTextDescription = sender as XRRichText;

        var parentCell = richTextDescription!.Parent as XRTableCell;

        richTextDescription.Width = parentCell!.Width;
        richTextDescription.Visible = !string.IsNullOrEmpty(currentRow.ItemDescription) || !string.IsNullOrEmpty(currentRow.OrderNote);
    }

    /// <summary>
    /// The current row counts as the first row when it equals what GetPreviousRow returns. That row
    /// gets less top padding than later header rows.
    /// </summary>
    private void rtHeaderName_BeforePrint(object? sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not InvoiceDataSourceItemRow currentRow || sender is not XRRichText richTextHeaderName)
            return;

        var isFitstRow = currentRow == GetPreviousRow();
        
        if (!_isCustomReport)
        {
            // Standard layout: the top padding is 10 for the first row and 30 for the others, with
            // left 5, right 4 and bottom 8.
            richTextHeaderName.Padding = isFitstRow
                ? new PaddingInfo(5, 4, 10, 8)
                : new PaddingInfo(5, 4, 30, 8);
        }
        else
        {
            // Custom layout: a tighter inset, with top and bottom of 2 and 0 on the first row and
            // 6 and 2 on later rows, and left and right of 8.
            richTextHeaderName.Padding = isFitstRow
                ? new PaddingInfo(8, 8, 2, 0)
                : new PaddingInfo(8, 8, 6, 2);
        }
    }
}
