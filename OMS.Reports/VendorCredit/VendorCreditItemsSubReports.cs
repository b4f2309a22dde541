/*
 * Prints the item lines of a vendor credit as a DevExpress sub-report. Before printing,
 * OnBeforePrint binds currency-formatted Cost and Amount text, removes cells from the main and
 * header tables according to the Hide/Show flags and FormBuilderFields, sets the case and pallet
 * titles, and attaches width and image handlers. While printing, per-row handlers read the current
 * VendorCreditDataSourceItemRow to switch between header and value rows, set padding and fonts,
 * fill custom column values and size rows for images. Custom columns are added only once, guarded
 * by CustomTitleColumnsAdded and CustomColumnsAdded.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.VendorCredit;
using OMS.Shared.Common.Helpers;

#endregion

namespace OMS.Reports.VendorCredit;

public partial class VendorCreditItemsSubReports : XtraReport
{
    #region Props

    public bool HideItemName { get; set; }

    public bool HideUom { get; set; }
    public bool HideLocation { get; set; }
    public bool HideCost { get; set; }
    public bool HideAmount { get; set; }
    public bool HideCustomer { get; set; }
    public bool ShowItemImage { get; set; }
    public bool NotTrackableInventoryOrder { get; set; }

    private string _currencySymbol;

    public string CurrencySymbol
    {
        // An empty or whitespace-only symbol falls back to "$".
        get => string.IsNullOrWhiteSpace(_currencySymbol) ? "$" : _currencySymbol;
        set => _currencySymbol = value;
    }

    /// <summary>
    /// Each entry adds a 65-wide title cell and a value cell. The list must be non-null by the time
    /// the title and main table handlers run, because both read it.
    /// </summary>
    public List<NameDto> CustomColumnsTitles { get; set; }

    /// <summary>
    /// When set to true before printing, trTitles_BeforePrint adds no custom title cells.
    /// </summary>
    public bool CustomTitleColumnsAdded { get; set; }
    /// <summary>
    /// Set from the helper's result, so a false return lets the next main table print try again.
    /// </summary>
    public bool CustomColumnsAdded { get; set; }

    public ItemPackagingFormBuilderDataSourceRow FormBuilderFields { get; set; }


    public bool UseCases { get; set; }

    #endregion


    #region .ctor

    public VendorCreditItemsSubReports()
    {
        InitializeComponent();
    }

    #endregion


    #region Events

    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        // The format is built once per print and embedded in both expressions below. Rows that are
        // headers, or whose value is null, print an empty string.
        var format = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(CurrencySymbol);

        //format decimal values with rounded methods
        xrTableCellCost.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Cost]) || [IsHeader], '', FormatString('{format}', [Cost]))")
        });

        xrTableCellAmount.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Amount]) || [IsHeader], '', FormatString('{format}', [Amount]))")
        });

        // BeginInit and EndInit bracket the cell deletions, so the table applies its layout after
        // all of them rather than after each one.
        xrMainTable.BeginInit();
        foreach (var tRow in xrMainTable.Rows)
        {
            if (tRow is not XRTableRow row)
                continue;

            if (HideItemName == true)
                row.DeleteCell(xrTableCellItemNameTitle);

            if (HideItemName == true)
                row.DeleteCell(xrTableCellItemName);

            if (HideUom == true)
                row.DeleteCell(xrTableCellUom);

            if (HideLocation == true)
                row.DeleteCell(xrTableCellLocation);

            if (HideCost == true)
                row.DeleteCell(xrTableCellCost);

            if (HideAmount == true)
                row.DeleteCell(xrTableCellAmount);

            if (HideCustomer == true)
                row.DeleteCell(xrTableCellCustomer);

            // Removes the same location cell as HideLocation, so either flag alone drops the
            // column.
            if (NotTrackableInventoryOrder == true)
                row.DeleteCell(xrTableCellLocation);

            if (ShowItemImage == false)
            {
                row.DeleteCell(xrTableCellImage);
                row.DeleteCell(tcHeaderImage);
            }

            // A case or pallet column stays only when UseCases is true and its form-builder flag
            // is true. For example, UseCases true with ShowQtyPerCaseColumn false removes the
            // qty-per-carton cell. When UseCases is false, the || short-circuits and
            // FormBuilderFields is not read.
            if (UseCases == false || FormBuilderFields.ShowQtyPerCaseColumn == false)
                row.DeleteCell(xrTableCellQtyPerCarton);

            if (UseCases == false || FormBuilderFields.ShowNumOfCasesColumn == false)
                row.DeleteCell(xrTableCellQtyOfCarton);

            if (UseCases == false || FormBuilderFields.ShowCasePerPalletColumn == false)
                row.DeleteCell(xrTableCasePerPalet);

            if (UseCases == false || FormBuilderFields.ShowNumOfPalletsColumn == false)
                row.DeleteCell(xrTableNumOfPallets);
        }

        xrMainTable.EndInit();

        xrHeaderTable.BeginInit();

        // Runs regardless of UseCases, so FormBuilderFields must be set before the report prints.
        xrTableCellQtyPerCartonTitle.Text = FormBuilderFields.QtyPerCaseName;
        xrTableCellQtyOfCartonTitle.Text = FormBuilderFields.NumOfCasesName;
        xrTableCasePerPaletTitle.Text = FormBuilderFields.CasePerPalletName;
        xrTableNumOfPalletsTitle.Text = FormBuilderFields.NumOfPalletsName;

        foreach (var tRow in xrHeaderTable.Rows)
        {
            if (tRow is not XRTableRow row)
                continue;

            if (HideItemName == true)
            {
                row.DeleteCell(xrTableCellItemNameTitle);
            }

            if (NotTrackableInventoryOrder == true)
            {
                row.DeleteCell(xrTableCellLocationTitle);
            }

            if (HideUom == true)
            {
                row.DeleteCell(xrTableCellUomTitle);
            }

            if (HideLocation == true)
            {
                row.DeleteCell(xrTableCellLocationTitle);
            }

            if (HideCost == true)
            {
                row.DeleteCell(xrTableCellCostTitle);
            }

            if (HideAmount == true)
            {
                row.DeleteCell(xrTableCellAmountTitle);
            }

            if (HideCustomer == true)
            {
                row.DeleteCell(xrTableCellCustomerTitle);
            }

            if (ShowItemImage == false)
            {
                row.DeleteCell(xrTableCellImageTitle);
            }

            if (UseCases == false || FormBuilderFields.ShowQtyPerCaseColumn == false)
                row.DeleteCell(xrTableCellQtyPerCartonTitle);

            if (UseCases == false || FormBuilderFields.ShowNumOfCasesColumn == false)
                row.DeleteCell(xrTableCellQtyOfCartonTitle);

            if (UseCases == false || FormBuilderFields.ShowCasePerPalletColumn == false)
                row.DeleteCell(xrTableCasePerPaletTitle);

            if (UseCases == false || FormBuilderFields.ShowNumOfPalletsColumn == false)
                row.DeleteCell(xrTableNumOfPalletsTitle);
        }

        xrHeaderTable.EndInit();

        // Unsubscribing before subscribing leaves exactly one handler on each cell, even if
        // OnBeforePrint runs more than once.
        xrTableCellRowNumber.BeforePrint -= xrTableCellNumber_BeforePrint;
        xrTableCellRowNumber.BeforePrint += xrTableCellNumber_BeforePrint;
        xrTableCellRowNumberTitle.BeforePrint -= xrTableCellNumber_BeforePrint;
        xrTableCellRowNumberTitle.BeforePrint += xrTableCellNumber_BeforePrint;
        tcHeaderNumber.BeforePrint -= xrTableCellNumber_BeforePrint;
        tcHeaderNumber.BeforePrint += xrTableCellNumber_BeforePrint;
        xrTableCellImage.BeforePrint -= xrTableCellImage_BeforePrint;
        xrTableCellImage.BeforePrint += xrTableCellImage_BeforePrint;
        xrTableCellImageTitle.BeforePrint -= xrTableCellImage_BeforePrint;
        xrTableCellImageTitle.BeforePrint += xrTableCellImage_BeforePrint;
        tcHeaderImage.BeforePrint -= xrTableCellImage_BeforePrint;
        tcHeaderImage.BeforePrint += xrTableCellImage_BeforePrint;

        pbItemImage.BeforePrint -= pbItemImage_BeforePrint;
        pbItemImage.BeforePrint += pbItemImage_BeforePrint;
        this.SetHebrew();
    }

    /// <summary>
    /// Gives every number cell, both body and titles, the same fixed width of 34 so the column
    /// lines up across the tables.
    /// </summary>
    private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is not XRTableCell cell)
            return;

        cell.Width = 34;
    }

    /// <summary>
    /// Image cells get a width of 54, matching the 54 row height that trValues_BeforePrint uses for
    /// rows showing an image.
    /// </summary>
    private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is not XRTableCell cell)
            return;

        cell.Width = 54;
    }

    /// <summary>
    /// Shows a picture only for non-header rows with a non-empty stream while ShowItemImage is on.
    /// Otherwise it shrinks the box to 10 and clears the image.
    /// </summary>
    private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not VendorCreditDataSourceItemRow row)
            return;

        var pictureBox = sender as XRPictureBox;

        if (row.ImageStream is { Length: > 0 } && !row.IsHeader && ShowItemImage)
        {
            pictureBox.Height = 49;
            // Rewinds the stream so decoding starts at the first byte, even if the position was
            // moved by an earlier read.
            row.ImageStream.Seek(0, SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(row.ImageStream);
            pbItemImage.ImageSource = image != null ? new ImageSource(image) : null;
        }
        else
        {
            pbItemImage.Height = 10;
            pbItemImage.ImageSource = null;
        }
    }

    /// <summary>
    /// Styles description cells: header rows get bold text, all other rows regular text.
    /// </summary>
    private void xrTableCellDescription_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not VendorCreditDataSourceItemRow row)
            return;

        // True when the previous row is the very same object as the current one.
        var nextRow = GetPreviousRow() == row;

        var cell = sender as XRTableCell;

        if (row.IsHeader)
        {
            // Header rows get a top padding of 10 when the previous row is the same row, otherwise
            // 30, which adds space above a header.
            cell.Padding = nextRow ? new PaddingInfo(8, 8, 10, 8) : new PaddingInfo(8, 8, 30, 8);
            cell.Font = new DXFont("Segoe UI", 9f, DXFontStyle.Bold, DXGraphicsUnit.Point);
        }
        else
        {
            cell.Padding = new PaddingInfo(8, 8, 10, 8);
            cell.Font = new DXFont("Segoe UI", 9f, DXFontStyle.Regular, DXGraphicsUnit.Point);
        }
    }

    /// <summary>
    /// Matches the rich text width to its parent cell, whose width depends on which columns were
    /// removed.
    /// </summary>
    private void rtItemName_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not VendorCreditDataSourceItemRow row)
            return;

        if (sender is not XRRichText rich)
            return;

        var cell = rich.Parent as XRTableCell;

        rich.Width = cell.Width;

        // Group children are indented with a left padding of 14 instead of 8.
        if (row.IsGroupChild)
            rich.Padding = new PaddingInfo(14, 8, 10, 8);
        else
            rich.Padding = new PaddingInfo(8, 8, 10, 8);

        // Item names are hidden on header rows.
        rich.Visible = !row.IsHeader;
    }

    /// <summary>
    /// Appends one header cell per custom column title the first time the title row prints.
    /// </summary>
    private void trTitles_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not VendorCreditDataSourceItemRow row)
            return;

        if (sender is not XRTableRow tableRow)
            return;

        if (CustomTitleColumnsAdded == true)
            return;

        foreach (var column in CustomColumnsTitles)
        {
            var cell = ReportTableCellHelper.CreateHeaderTableCell(column.Name);
            cell.Width = 65;

            tableRow.Cells.Add(cell);
        }

        // Even with no custom titles, the last existing cell loses its borders.
        var countCells = tableRow.Cells.Count;
        tableRow.Cells[countCells - 1].Borders = BorderSide.None;

        CustomTitleColumnsAdded = true;
    }

    /// <summary>
    /// Adds one 65-wide value cell per custom title through the helper, only once.
    /// </summary>
    private void xrMainTable_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is not XRTable table)
            return;

        // An empty title list skips the helper, so CustomColumnsAdded stays false.
        if (CustomColumnsAdded == true || CustomColumnsTitles.Count == 0)
            return;

        CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(table, CustomColumnsTitles.Count, 65, 1);
    }

    /// <summary>
    /// The header row is visible only for header items, and its last cell always gets a right
    /// border.
    /// </summary>
    private void trHeader_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not VendorCreditDataSourceItemRow row)
            return;

        if (sender is not XRTableRow tableRow)
            return;

        var countCells = tableRow.Cells.Count;
        var t = tableRow.Cells[countCells - 1];
        t.Borders |= BorderSide.Right;

        tableRow.Visible = row.IsHeader;
    }

    /// <summary>
    /// Fills the trailing cells with the row's custom values and shows the row only for non-header
    /// items.
    /// </summary>
    private void trValues_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not VendorCreditDataSourceItemRow row)
            return;

        if (sender is not XRTableRow tableRow)
            return;

        var countCells = tableRow.Cells.Count;

        // Values go into the last cells in order. With 5 cells and 2 values, the first goes to
        // index 5−2=3, then the count drops to 1 and the second goes to index 4. This relies on
        // the value cells being appended at the end of the row.
        var customValuesCount = row.CustomColumnValues.Count;
        foreach (var val in row.CustomColumnValues)
        {

            tableRow.Cells[countCells - customValuesCount].Text = val;

            customValuesCount--;
        }

        // Rows with an image are 54 high. Otherwise the row and the two containers above it are
        // all set to 28, so a row without an image doesn't keep extra height.
        if (row.ImageStream is { Length: > 0 } && !row.IsHeader && ShowItemImage)
        {
            tableRow.Height = 54;
        }
        else
        {
            tableRow.Height = 28;
            tableRow.Parent.Height = 28;
            tableRow.Parent.Parent.Height = 28;
        }

        tableRow.Visible = !row.IsHeader;
    }

    /// <summary>
    /// Uses the same padding rule as the description cell: a top padding of 10 when the previous
    /// row is this same row, otherwise 30.
    /// </summary>
    private void rtHeaderName_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not VendorCreditDataSourceItemRow row)
            return;

        if (sender is not XRRichText rightText)
            return;

        if (GetPreviousRow() == row)
        {
            rightText.Padding = new PaddingInfo(9, 8, 10, 8);
        }
        else
        {
            rightText.Padding = new PaddingInfo(9, 8, 30, 8);
        }
    }

    /// <summary>
    /// Matches the width to the parent cell and hides the text when both the item description and
    /// the order note are null or empty.
    /// </summary>
    private void rtDescription_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not VendorCreditDataSourceItemRow row)
            return;

        var cell = sender as XRRichText;

        var parent = cell.Parent as XRTableCell;

        cell.Width = parent.Width;

        cell.Visible = !string.IsNullOrEmpty(row.ItemDescription) || !string.IsNullOrEmpty(row.OrderNote);
    }

    #endregion
}
