/*
 * Lays out the line-item table of a sale order report, built on DevExpress XtraReports.
 * InitializeComponent loads every band, table, row and cell from a layout resource. OnBeforePrint
 * then binds currency-formatted expressions and deletes the cells of switched-off columns from the
 * value table and the title table. It also sets the title texts. The remaining BeforePrint-style
 * handlers read the current SaleOrderDataSourceItemRow to pick which row shows, fill trailing
 * custom-column cells, adjust borders, paddings and widths, and load item images. They share
 * _isCustomReport, which OnBeforePrint sets, and two public flags that stop the custom columns
 * from being appended more than once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Helpers;
using OMS.Models.Shared.Base;

namespace OMS.Reports.SaleOrder;

public class SaleOrderItemsSubReport : XtraReport
{
    /// <summary>
    /// Set on every OnBeforePrint from Bookmark. When true, the fixed-width handlers keep the
    /// designed widths and several border tweaks are skipped; OnBeforePrint also shrinks the header
    /// and value rows.
    /// </summary>
    private bool _isCustomReport;

    #region Controls

    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private DetailBand Detail;
    private GroupHeaderBand GroupHeader1;
    private XRTable xrMainTable;
    private XRTableRow trHeader;
    private XRTableRow trValues;
    private XRTableRow trAnswers;
    private XRTableRow trSubTotal;
    private XRTableCell tcHeaderNumber;
    private XRTableCell tcHeaderImage;
    private XRTableCell tcHeaderName;
    private XRRichText rtHeaderDescription;
    private XRTableCell xrTableCellNumber;
    private XRTableCell xrTableCellImage;
    private XRTableCell xrTableCellItemName;
    private XRTableCell xrTableCellManufacturePartNumber;
    private XRTableCell xrTableCellQtyBefore;
    private XRTableCell xrTableCellUomBefore;
    private XRTableCell xrTableCellDescription;
    private XRTableCell xrTableCellBrand;
    private XRTableCell xrTableCellQtyAfter;
    private XRTableCell xrTableCellUomAfter;
    private XRTableCell xrTableCellFirstCustomColumn;
    private XRTableCell xrTableCellSecondCustomColumn;
    private XRTableCell xrTableCellQtyPerPiece;
    private XRTableCell xrTableCellQtyPerCase;
    private XRTableCell xrTableCellNumberOfCartons;
    private XRTableCell xrTableCellCost;
    private XRTableCell xrTableCellRatePerPiece;
    private XRTableCell xrTableCellRate;
    private XRTableCell xrTableCellDiscount;
    private XRTableCell xrTableCellAmount;
    private XRTableCell xrTableCellInvoicedQty;
    private XRTableCell xrTableCellShippedQty;
    private XRTableCell xrTableCellStatus;
    private XRTableCell xrTableCellLotNumber;
    private XRPictureBox pbItemImage;
    private XRRichText rtItemName;
    private XRRichText rtDescription;
    private XRRichText rtStatus;
    private XRTableCell tcAnswersNumber;
    private XRTableCell tcAnswersImage;
    private XRTableCell tcAnswers;
    private XRRichText rtAnswers;
    private XRTableCell tcSubTotalNumber;
    private XRTableCell tcSubTotalImage;
    private XRTableCell tcSubTotalItemName;
    private XRTableCell tcSubTotalManufacturePartNumber;
    private XRTableCell tcSubTotalQtyBefore;
    private XRTableCell tcSubTotalUomBefore;
    private XRTableCell tcSubTotalDescription;
    private XRTableCell tcSubTotalBrand;
    private XRTableCell tcSubTotalQtyAfter;
    private XRTableCell tcSubTotalUomAfter;
    private XRTableCell tcSubTotalFirstCustomColumn;
    private XRTableCell tcSubTotalSecondCustomColumn;
    private XRTableCell tcSubTotalQtyPerPiece;
    private XRTableCell tcSubTotalQtyPerCase;
    private XRTableCell tcSubTotalNumberOfCartons;
    private XRTableCell tcSubTotalCost;
    private XRTableCell tcSubTotalRatePerPiece;
    private XRTableCell tcSubTotalRate;
    private XRTableCell tcSubTotalDiscount;
    private XRTableCell tcSubTotalAmount;
    private XRTableCell tcSubTotalInvoicedQty;
    private XRTableCell tcSubTotalShippedQty;
    private XRTableCell tcSubTotalStatus;
    private XRTableCell tcSubTotalLotNumber;
    private XRTable xrHeaderTable;
    private XRTableRow trTitles;
    private XRTableCell xrTableCellNumberTitle;
    private XRTableCell xrTableCellImageTitle;
    private XRTableCell xrTableCellItemNameTitle;
    private XRTableCell xrTableCellManufacturePartNumberTitle;
    private XRTableCell xrTableCellQtyTitleBefore;
    private XRTableCell xrTableCellUomTitleBefore;
    private XRTableCell xrTableCellDescriptionTitle;
    private XRTableCell xrTableCellBrandTitle;
    private XRTableCell xrTableCellQtyTitleAfter;
    private XRTableCell xrTableCellUomTitleAfter;
    private XRTableCell xrTableCellFirstCustomColumnTitle;
    private XRTableCell xrTableCellSecondCustomColumnTitle;
    private XRTableCell xrTableCellQtyPerPieceTitle;
    private XRTableCell xrTableCellQtyPerCaseTitle;
    private XRTableCell xrTableCellNumberOfCartonsTitle;
    private XRTableCell xrTableCellCostTitle;
    private XRTableCell xrTableCellRatePerPieceTitle;
    private XRTableCell xrTableCellRateTitle;
    private XRTableCell xrTableCellDiscountTitle;
    private XRTableCell xrTableCellAmountTitle;
    private XRTableCell xrTableCellInvoicedQtyTitle;
    private XRTableCell xrTableCellShippedQtyTitle;
    private XRTableCell xrTableCellStatusTitle;
    private XRTableCell xrTableCellLotNumberTitle;

    #endregion

    /// <summary>
    /// Loads the controls only; the public properties, above all FormBuilderFields, must be
    /// assigned afterwards and before the report prints.
    /// </summary>
    public SaleOrderItemsSubReport()
    {
        InitializeComponent();
    }

    #region Propertis

    /// <summary>
    /// Each Hide flag removes its column when true, even if FormBuilderFields would show it. The
    /// positive flags ShowItemImage, UseCases and ManagePiecePerUnitOnSaleOrder keep their columns
    /// only when the matching FormBuilderFields switch is also true.
    /// </summary>
    public bool HideItemName { get; set; }
    public bool HideUom { get; set; }
    public bool HideInvoicedQty { get; set; }
    public bool HideShippedQty { get; set; }
    public bool HideDiscount { get; set; }
    public bool ShowItemImage { get; set; }
    public bool UseCases { get; set; }
    public bool ManagePiecePerUnitOnSaleOrder { get; set; }
    /// <summary>
    /// Chooses which of the two quantity/UOM cell pairs survives: true keeps the ...Before cells
    /// and deletes the ...After ones, false does the reverse, so at most one pair is ever printed.
    /// </summary>
    public bool ShowQtyColumnAfterItemName { get; set; }

    /// <summary>
    /// Read without a null check throughout OnBeforePrint, so it must be set before printing; it
    /// supplies the column switches, the header texts and the rate-per-piece format choice.
    /// </summary>
    public OMS.Reports.DataSources.SaleOrderReport.SaleOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }

    /// <summary>
    /// A null or empty title removes the matching custom column from the value rows and the title
    /// row; otherwise the text becomes that column's header.
    /// </summary>
    public string FirstCustomColumnTitle { get; set; }
    public string SecondCustomColumnTitle { get; set; }

    /// <summary>
    /// Each entry adds one 65-wide title cell in trTitles_BeforePrint, and its Count sets how many
    /// value cells xrMainTable_BeforePrint appends. Both handlers read it without a null check.
    /// </summary>
    public List<NameDto> CustomColumnsTitles { get; set; }

    /// <summary>
    /// Once true, these stop the title and value handlers from appending custom cells again on
    /// later calls; being public, a caller can also preset or reset them.
    /// </summary>
    public bool CustomTitleColumnsAdded { get; set; }
    public bool CustomColumnsAdded { get; set; }

    /// <summary>
    /// The answers row is shown only when this is true and the current row reports customer
    /// answers.
    /// </summary>
    public bool IsProposal { get; set; }

    private string _currencySymbol;

    /// <summary>
    /// Falls back to "$" whenever the stored symbol is null, empty or whitespace; for example,
    /// setting " " still reads back as "$".
    /// </summary>
    public string CurrencySymbol
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(_currencySymbol))
            {
                return _currencySymbol;
            }

            return "$";
        }

        set => _currencySymbol = value;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Runs once per print before any rows. It reads the custom-report marker, builds the money
    /// formats into expression bindings, removes switched-off columns from both tables and sets the
    /// header titles. It then attaches the image handler.
    /// </summary>
    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        // The comparison ignores case, so any casing of that bookmark text switches on the compact
        // custom layout.
        _isCustomReport = Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);

        if (_isCustomReport)
        {
            // Compact heights for the custom layout; the standard layout keeps the designed row
            // heights.
            trHeader.Height = 10;
            trValues.Height = 38;
        }

        // Both format strings come from the helper for the current symbol and are embedded inside
        // single quotes in the expressions below.
        var rateFormat = RoundHelper.CreateRateWithCurrencySymbolStringFormat(CurrencySymbol);
        var totalFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(CurrencySymbol);
        // With ShowTwoDecimalsForRatePerPiece the rate per piece uses the total format instead of
        // the rate format. Either way it prints blank on header rows or when the value is null.
        if (FormBuilderFields.ShowTwoDecimalsForRatePerPiece)
        {
            xrTableCellRatePerPiece.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text",
                    $"Iif(IsNull([ItemRatePerPiece]) || [IsHeader], '', FormatString('{totalFormat}', [ItemRatePerPiece]))")
            });
        }
        else
        {
            xrTableCellRatePerPiece.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([ItemRatePerPiece]) || [IsHeader], '', FormatString('{rateFormat}', [ItemRatePerPiece]))")
            });
        }

        // Rate, cost and amount use the total format and print an empty string when their field is
        // null.
        xrTableCellRate.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text",
                $"Iif(IsNull([ItemRate]), '', FormatString('{totalFormat}', [ItemRate]))")
        });

        xrTableCellCost.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text",
                $"Iif(IsNull([ItemCost]), '', FormatString('{totalFormat}', [ItemCost]))")
        });
        
        xrTableCellAmount.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text",
                $"Iif(IsNull([Amount]), '', FormatString('{totalFormat}', [Amount]))")
        });
        
        // The discount uses a fixed two-decimal percent (12.5 prints "12.50%") and stays blank
        // when the row's HideDiscountPercent is true.
        xrTableCellDiscount.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text",
                "Iif(IsNull([DiscountRate]) || [HideDiscountPercent] ,'', FormatString('{0:0.00}%', [DiscountRate]))")
        });

        // The subtotal row's amount uses the same total format, blank when SubtotalAmount is null.
        tcSubTotalAmount.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text",
                $"Iif(IsNull([SubtotalAmount]), '', FormatString('{totalFormat}', [SubtotalAmount]))")
        });
        
        // Structural changes are bracketed by BeginInit/EndInit. Each condition passes the cells
        // of every row for that column to each row in turn, so a column disappears from the
        // header, value, answers and subtotal rows together.
        xrMainTable.BeginInit();

        foreach (var item in xrMainTable.Rows)
        {
            if (item is not XRTableRow row) continue;

            // Only the line number and image columns have cells in the header and answers rows;
            // the other columns touch just the value and subtotal rows.
            if (!FormBuilderFields.ShowLineNumberColumn)
            {
                row.DeleteCell(tcHeaderNumber);
                row.DeleteCell(xrTableCellNumber);
                row.DeleteCell(tcAnswersNumber);
                row.DeleteCell(tcSubTotalNumber);
            }
            
            // && binds tighter than ||. With HideItemName false, ShowItemColumn false and
            // ShowSkuColumn true the column stays, and the title falls back to SkuName.
            if (HideItemName || !FormBuilderFields.ShowItemColumn && !FormBuilderFields.ShowSkuColumn)
            {
                row.DeleteCell(xrTableCellItemName);
                row.DeleteCell(tcSubTotalItemName);
            }
            
            if (!FormBuilderFields.ShowManufacturePartNumberColumn)
            {
                row.DeleteCell(xrTableCellManufacturePartNumber);
                row.DeleteCell(tcSubTotalManufacturePartNumber);
            }
            
            if (!FormBuilderFields.ShowDescriptionColumn)
            {
                row.DeleteCell(xrTableCellDescription);
                row.DeleteCell(tcSubTotalDescription);
            }
            
            if (!FormBuilderFields.ShowBrandColumn)
            {
                row.DeleteCell(xrTableCellBrand);
                row.DeleteCell(tcSubTotalBrand);
            }
            
            // Turning quantity off removes both placement pairs; UOM is governed separately.
            if (!FormBuilderFields.ShowQtyColumn)
            {
                row.DeleteCell(xrTableCellQtyBefore);
                row.DeleteCell(xrTableCellQtyAfter);
                row.DeleteCell(tcSubTotalQtyBefore);
                row.DeleteCell(tcSubTotalQtyAfter);
            }
            
            // The custom columns depend on their title strings, not on FormBuilderFields.
            if (string.IsNullOrEmpty(FirstCustomColumnTitle))
            {
                row.DeleteCell(xrTableCellFirstCustomColumn);
                row.DeleteCell(tcSubTotalFirstCustomColumn);
            }

            if (string.IsNullOrEmpty(SecondCustomColumnTitle))
            {
                row.DeleteCell(xrTableCellSecondCustomColumn);
                row.DeleteCell(tcSubTotalSecondCustomColumn);
            }
            
            // UOM is removed in both positions when either HideUom is set or the form switch is
            // off.
            if (HideUom || !FormBuilderFields.ShowUomColumn)
            {
                row.DeleteCell(xrTableCellUomBefore);
                row.DeleteCell(tcSubTotalUomBefore);
                row.DeleteCell(xrTableCellUomAfter);
                row.DeleteCell(tcSubTotalUomAfter);
            }
            
            if (!FormBuilderFields.ShowCostColumn)
            {
                row.DeleteCell(xrTableCellCost);
                row.DeleteCell(tcSubTotalCost);
            }

            if (!FormBuilderFields.ShowRateColumn)
            {
                row.DeleteCell(xrTableCellRate);
                row.DeleteCell(tcSubTotalRate);
            }
            
            if (HideInvoicedQty || !FormBuilderFields.ShowInvoicedColumn)
            {
                row.DeleteCell(xrTableCellInvoicedQty);
                row.DeleteCell(tcSubTotalInvoicedQty);
            }
            
            if (HideShippedQty || !FormBuilderFields.ShowShippedColumn)
            {
                row.DeleteCell(xrTableCellShippedQty);
                row.DeleteCell(tcSubTotalShippedQty);
            }
            
            if (!FormBuilderFields.ShowStatusColumn)
            {
                row.DeleteCell(xrTableCellStatus);
                row.DeleteCell(tcSubTotalStatus);
            }
            
            if (!FormBuilderFields.ShowLotNumberColumn)
            {
                row.DeleteCell(xrTableCellLotNumber);
                row.DeleteCell(tcSubTotalLotNumber);
            }

            if (!FormBuilderFields.ShowAmountColumn)
            {
                row.DeleteCell(xrTableCellAmount);
                row.DeleteCell(tcSubTotalAmount);
            }

            if (HideDiscount || !FormBuilderFields.ShowDiscountColumn)
            {
                row.DeleteCell(xrTableCellDiscount);
                row.DeleteCell(tcSubTotalDiscount);
            }
            
            // The image column needs both the report flag and the form switch; otherwise its cells
            // go from all four rows.
            if (!ShowItemImage || !FormBuilderFields.ShowImageColumn)
            {
                row.DeleteCell(tcHeaderImage);
                row.DeleteCell(xrTableCellImage);
                row.DeleteCell(tcAnswersImage);
                row.DeleteCell(tcSubTotalImage);
            }
            
            // The case columns print only when cases are in use and their own switches are on.
            if (!UseCases || !FormBuilderFields.ShowQtyPerCaseColumn)
            {
                row.DeleteCell(xrTableCellQtyPerCase);
                row.DeleteCell(tcSubTotalQtyPerCase);
            }
            
            if (!UseCases || !FormBuilderFields.ShowNumOfCasesColumn)
            {
                row.DeleteCell(xrTableCellNumberOfCartons);
                row.DeleteCell(tcSubTotalNumberOfCartons);
            }

            // The piece columns print only when pieces are managed on the order and their own
            // switches are on.
            if (!ManagePiecePerUnitOnSaleOrder || !FormBuilderFields.ShowPiecesQtyColumn)
            {
                row.DeleteCell(xrTableCellQtyPerPiece);
                row.DeleteCell(tcSubTotalQtyPerPiece);
            }

            if (!ManagePiecePerUnitOnSaleOrder || !FormBuilderFields.ShowRatePerPieceColumn)
            {
                row.DeleteCell(xrTableCellRatePerPiece);
                row.DeleteCell(tcSubTotalRatePerPiece);
            }

            // Runs regardless of the switches above, so after this at most one quantity/UOM pair
            // is left.
            if (ShowQtyColumnAfterItemName)
            {
                row.DeleteCell(xrTableCellQtyAfter);
                row.DeleteCell(tcSubTotalQtyAfter);
                row.DeleteCell(xrTableCellUomAfter);
                row.DeleteCell(tcSubTotalUomAfter);
            }
            else
            {
                row.DeleteCell(xrTableCellQtyBefore);
                row.DeleteCell(tcSubTotalQtyBefore);
                row.DeleteCell(xrTableCellUomBefore);
                row.DeleteCell(tcSubTotalUomBefore);

            }
        }

        // The title table follows: the texts are assigned first, then its cells are deleted by the
        // same rules as the value table.
        xrMainTable.EndInit();

        xrHeaderTable.BeginInit();

        // Titles are set for every column, including ones deleted just after.
        xrTableCellNumberTitle.Text = FormBuilderFields.LineNumberName;
        xrTableCellImageTitle.Text = FormBuilderFields.ImageName;
        // Uses the item title when the item column is on, otherwise the SKU title.
        xrTableCellItemNameTitle.Text =
            FormBuilderFields.ShowItemColumn ? FormBuilderFields.ItemName : FormBuilderFields.SkuName;
        xrTableCellManufacturePartNumberTitle.Text = FormBuilderFields.ManufacturePartNumberName;
        xrTableCellDescriptionTitle.Text = FormBuilderFields.DescriptionName;
        xrTableCellBrandTitle.Text = FormBuilderFields.BrandName;
        xrTableCellQtyTitleBefore.Text = FormBuilderFields.QtyName;
        xrTableCellQtyTitleAfter.Text = FormBuilderFields.QtyName;
        xrTableCellFirstCustomColumnTitle.Text = FirstCustomColumnTitle;
        xrTableCellSecondCustomColumnTitle.Text = SecondCustomColumnTitle;
        xrTableCellQtyPerPieceTitle.Text = FormBuilderFields.PiecesQtyName;
        xrTableCellQtyPerCaseTitle.Text = FormBuilderFields.QtyPerCaseName;
        xrTableCellNumberOfCartonsTitle.Text = FormBuilderFields.NumOfCasesName;
        xrTableCellUomTitleBefore.Text = FormBuilderFields.UomName;
        xrTableCellUomTitleAfter.Text = FormBuilderFields.UomName;
        xrTableCellCostTitle.Text = FormBuilderFields.CostName;
        xrTableCellRatePerPieceTitle.Text = FormBuilderFields.RatePerPieceName;
        xrTableCellRateTitle.Text = FormBuilderFields.RateName;
        xrTableCellAmountTitle.Text = FormBuilderFields.AmountName;
        xrTableCellInvoicedQtyTitle.Text = FormBuilderFields.InvoicedName;
        xrTableCellShippedQtyTitle.Text = FormBuilderFields.ShippedName;
        xrTableCellStatusTitle.Text = FormBuilderFields.StatusName;
        xrTableCellLotNumberTitle.Text = FormBuilderFields.LotNumberName;
        xrTableCellDiscountTitle.Text = FormBuilderFields.DiscountName;

        // These conditions mirror the value-table loop one for one; when a column rule changes,
        // both loops must change together or titles will sit over the wrong values.
        foreach (var item in xrHeaderTable.Rows)
        {
            if (item is not XRTableRow row) continue;

            if (!FormBuilderFields.ShowLineNumberColumn)
            {
                row.DeleteCell(xrTableCellNumberTitle);
            }
            
            if (HideItemName || !FormBuilderFields.ShowItemColumn && !FormBuilderFields.ShowSkuColumn)
            {
                row.DeleteCell(xrTableCellItemNameTitle);
            }
            
            if (!FormBuilderFields.ShowDescriptionColumn)
            {
                row.DeleteCell(xrTableCellDescriptionTitle);
            }
            
            if (!FormBuilderFields.ShowBrandColumn)
            {
                row.DeleteCell(xrTableCellBrandTitle);
            }
            
            if (!FormBuilderFields.ShowManufacturePartNumberColumn)
            {
                row.DeleteCell(xrTableCellManufacturePartNumberTitle);
            }
            
            if (!FormBuilderFields.ShowQtyColumn)
            {
                row.DeleteCell(xrTableCellQtyTitleBefore);
                row.DeleteCell(xrTableCellQtyTitleAfter);
            }
            
            if (string.IsNullOrEmpty(FirstCustomColumnTitle))
            {
                row.DeleteCell(xrTableCellFirstCustomColumnTitle);
            }
            
            if (string.IsNullOrEmpty(SecondCustomColumnTitle))
            {
                row.DeleteCell(xrTableCellSecondCustomColumnTitle);
            }
            
            if (HideUom || !FormBuilderFields.ShowUomColumn)
            {
                row.DeleteCell(xrTableCellUomTitleBefore);
                row.DeleteCell(xrTableCellUomTitleAfter);
            }

            if (!FormBuilderFields.ShowCostColumn)
            {
                row.DeleteCell(xrTableCellCostTitle);
            }

            if (!FormBuilderFields.ShowRateColumn)
            {
                row.DeleteCell(xrTableCellRateTitle);
            }
            
            if (HideInvoicedQty || !FormBuilderFields.ShowInvoicedColumn)
            {
                row.DeleteCell(xrTableCellInvoicedQtyTitle);
            }
            
            if (HideShippedQty || !FormBuilderFields.ShowShippedColumn)
            {
                row.DeleteCell(xrTableCellShippedQtyTitle);
            }
            
            if (!FormBuilderFields.ShowStatusColumn)
            {
                row.DeleteCell(xrTableCellStatusTitle);
            }
            
            if (!FormBuilderFields.ShowLotNumberColumn)
            {
                row.DeleteCell(xrTableCellLotNumberTitle);
            }
            
            if (!FormBuilderFields.ShowAmountColumn)
            {
                row.DeleteCell(xrTableCellAmountTitle);
            }
            
            if (HideDiscount || !FormBuilderFields.ShowDiscountColumn)
            {
                row.DeleteCell(xrTableCellDiscountTitle);
            }

            if (!ShowItemImage || !FormBuilderFields.ShowImageColumn)
            {
                row.DeleteCell(xrTableCellImageTitle);
            }
            
            if (!UseCases || !FormBuilderFields.ShowQtyPerCaseColumn)
            {
                row.DeleteCell(xrTableCellQtyPerCaseTitle);
            }
            
            if (!UseCases || !FormBuilderFields.ShowNumOfCasesColumn)
            {
                row.DeleteCell(xrTableCellNumberOfCartonsTitle);
            }

            if (!ManagePiecePerUnitOnSaleOrder || !FormBuilderFields.ShowPiecesQtyColumn)
            {
                row.DeleteCell(xrTableCellQtyPerPieceTitle);
            }

            if (!ManagePiecePerUnitOnSaleOrder || !FormBuilderFields.ShowRatePerPieceColumn)
            {
                row.DeleteCell(xrTableCellRatePerPieceTitle);
            }

            // Same placement choice as the value table, keeping the title pair over the surviving
            // value pair.
            if (ShowQtyColumnAfterItemName)
            {
                row.DeleteCell(xrTableCellQtyTitleAfter);
                row.DeleteCell(xrTableCellUomTitleAfter);
            }
            else
            {
                row.DeleteCell(xrTableCellQtyTitleBefore);
                row.DeleteCell(xrTableCellUomTitleBefore);
            }
        }

        xrHeaderTable.EndInit();

        // Detaching before attaching leaves exactly one subscription even when OnBeforePrint runs
        // more than once.
        pbItemImage.BeforePrint -= pbItemImage_BeforePrint;
        pbItemImage.BeforePrint += pbItemImage_BeforePrint;

        /* Hebrew Changes Starts */
        this.SetHebrew();
        /* Hebrew Changes Ends */
    }

    /// <summary>
    /// Exits unless the current row is a sale order item row and the sender is a table row. It
    /// appends one 65-wide header cell per custom title, then sets the outer borders unless the
    /// custom layout is on, and marks the titles as added.
    /// </summary>
    private void trTitles_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow row
            || sender is not XRTableRow tableRow
            || CustomTitleColumnsAdded)
        {
            return;
        }

        foreach (var column in CustomColumnsTitles)
        {
            var cell = ReportTableCellHelper.CreateHeaderTableCell(column.Name);
            cell.Width = 65;
            tableRow.Cells.Add(cell);
        }

        // The count includes the cells just appended, so the last cell is the last custom title
        // whenever any exist.
        var columnsCount = tableRow.Cells.Count;

        if (columnsCount > 0 && !_isCustomReport)
        {
            var firstTableCell = tableRow.Cells[0];
            var lastTableCell = tableRow.Cells[columnsCount - 1];
            // The first cell gets only a right border and the last none, replacing their designed
            // borders.
            firstTableCell.Borders = BorderSide.Right;
            lastTableCell.Borders = BorderSide.None;
        }

        CustomTitleColumnsAdded = true;
    }

    /// <summary>
    /// Appends value cells through the helper, one per custom title, 65 wide. The flag takes the
    /// helper's return value, so a false result lets a later call try again. An empty title list
    /// adds nothing.
    /// </summary>
    private void xrMainTable_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is not XRTable table || CustomColumnsAdded || CustomColumnsTitles.Count == 0)
        {
            return;
        }

        CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(table, CustomColumnsTitles.Count, 65, 1);
    }

    /// <summary>
    /// Shows this row only for header rows. Its borders are OR-ed in, so the first and last cells
    /// keep their designed sides and gain left and right edges, except in the custom layout.
    /// </summary>
    private void trHeader_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow row
            || sender is not XRTableRow tableRow)
        {
            return;
        }

        var columnsCount = tableRow.Cells.Count;

        if (columnsCount > 0 && !_isCustomReport)
        {
            var firstTableCell = tableRow.Cells[0];
            var lastTableCell = tableRow.Cells[columnsCount - 1];
            firstTableCell.Borders |= BorderSide.Left;
            lastTableCell.Borders |= BorderSide.Right;
        }

        tableRow.Visible = row.IsHeader;
    }

    /// <summary>
    /// Writes the row's custom values into the trailing cells in order. With 10 cells and 2 values,
    /// the first value goes to index 8 (10-2) and the second to index 9. The values must not
    /// outnumber the cells. The row is hidden for header rows.
    /// </summary>
    private void trValues_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow row
            || sender is not XRTableRow tableRow)
        {
            return;
        }

        var columnsCount = tableRow.Cells.Count;

        var customColumnsCount = row.CustomColumnValues.Count;

        foreach (var customValue in row.CustomColumnValues)
        {
            var customCell = tableRow.Cells[columnsCount - customColumnsCount];
            customCell.Text = customValue;
            customColumnsCount--;
        }

        tableRow.Visible = !row.IsHeader;
    }

    /// <summary>
    /// Adds outer left/right borders in every layout, unlike the header row, and shows the row only
    /// for proposals whose item has customer answers.
    /// </summary>
    private void trAnswers_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow row
            || sender is not XRTableRow tableRow)
        {
            return;
        }

        var columnsCount = tableRow.Cells.Count;
        if (columnsCount > 0)
        {
            var firstTableCell = tableRow.Cells[0];
            var lastTableCell = tableRow.Cells[columnsCount - 1];
            firstTableCell.Borders |= BorderSide.Left;
            lastTableCell.Borders |= BorderSide.Right;
        }

        tableRow.Visible = IsProposal && row.HasCustomerAnswers;
    }

    /// <summary>
    /// Adds the same outer borders and shows the subtotal row only when the current item has a
    /// subtotal.
    /// </summary>
    private void trSubTotal_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow row
            || sender is not XRTableRow tableRow)
        {
            return;
        }

        var columnsCount = tableRow.Cells.Count;
        if (columnsCount > 0)
        {
            var firstTableCell = tableRow.Cells[0];
            var lastTableCell = tableRow.Cells[columnsCount - 1];
            firstTableCell.Borders |= BorderSide.Left;
            lastTableCell.Borders |= BorderSide.Right;
        }

        tableRow.Visible = row.HasSubtotal;
    }

    /// <summary>
    /// Treats a row as the first one when GetCurrentRow and GetPreviousRow return the same object,
    /// giving it a smaller top padding. PaddingInfo takes left, right, top, bottom, so the standard
    /// layout uses top 10 for the first row and 30 otherwise.
    /// </summary>
    private void rtHeaderName_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow row
            || sender is not XRRichText text)
        {
            return;
        }

        var isFirstRow = row == GetPreviousRow();

        if (_isCustomReport)
        {
            text.Padding = isFirstRow
                ? new PaddingInfo(8, 8, 2, 0)
                : new PaddingInfo(8, 8, 6, 2);
        }
        else
        {
            text.Padding = isFirstRow
                   ? new PaddingInfo(5, 4, 10, 8)
                   : new PaddingInfo(5, 4, 30, 8);
        }
    }

    /// <summary>
    /// The fixed-width handlers below each act only on table cells, and only outside the custom
    /// layout: image 54, item 100, number 34, quantity 58 and UOM 35.
    /// </summary>
    private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is XRTableCell cell)
        {
            if (_isCustomReport)
            {
                return;
            }

            cell.Width = 54;
        }
    }

    private void xrTableCellItem_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is XRTableCell cell)
        {
            if (_isCustomReport)
            {
                return;
            }

            cell.Width = 100;
        }
    }

    private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is XRTableCell cell)
        {
            if (_isCustomReport)
            {
                return;
            }

            cell.Width = 34;
        }
    }

    private void xrTableCellQty_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is XRTableCell cell)
        {
            if (_isCustomReport)
            {
                return;
            }

            cell.Width = 58;
        }
    }

    private void xrTableCellUom_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is XRTableCell cell)
        {
            if (_isCustomReport)
            {
                return;
            }

            cell.Width = 35;
        }
    }

    /// <summary>
    /// Shows the picture at height 53 only for non-header rows with an image stream when images are
    /// enabled. Otherwise it shrinks the box to 10 and clears the image.
    /// </summary>
    private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow row)
        {
            return;
        }


        if (row.ImageStream != null
            && !row.IsHeader
            && ShowItemImage)
        {
            pbItemImage.Height = 53;
            pbItemImage.Visible = true;
            
            // Rewinds first so a stream already read, for example by an earlier pass, is decoded
            // from its start.
            row.ImageStream.Seek(0, System.IO.SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(row.ImageStream);
            // When the helper returns null, the box stays visible at full height but shows no
            // image.
            pbItemImage.ImageSource = image is not null
                ? new ImageSource(image)
                : null;
            
            return;
        }

        pbItemImage.Height = 10;
        pbItemImage.ImageSource = null;
    }

    /// <summary>
    /// Matches the rich text width to its parent cell, indents group children to 10 instead of 4 on
    /// the left, and hides the text on header rows.
    /// </summary>
    private void rtItemName_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow row)
        {
            return;
        }

        if (sender is not XRRichText text)
        {
            return;
        }

        var tableCell = text.Parent as XRTableCell;
        text.Width = tableCell.Width;

        text.Padding = row.IsGroupChild
            ? new PaddingInfo(10, 2, 7, 4)
            : new PaddingInfo(4, 2, 7, 4);

        text.Visible = !row.IsHeader;
    }

    /// <summary>
    /// Matches the parent cell width and hides the text only when both the item description and the
    /// order note are null or empty.
    /// </summary>
    private void rtDescription_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow row)
        {
            return;
        }

        var text = sender as XRRichText;
        var tableCell = text.Parent as XRTableCell;
        text.Width = tableCell.Width;
        text.Visible = !(string.IsNullOrEmpty(row.ItemDescription)
                        && string.IsNullOrEmpty(row.OrderNote));
    }

    /// <summary>
    /// Only matches the rich text width to its parent cell for item rows.
    /// </summary>
    private void rtStatus_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not SaleOrderDataSourceItemRow)
        {
            return;
        }

        if (sender is not XRRichText text)
        {
            return;
        }

        var tableCell = text.Parent as XRTableCell;
        text.Width = tableCell.Width;
    }

    /// <summary>
    /// Widens the amount cell to at least 85 unless it is the last cell in its row or the custom
    /// layout is on; for example, 70 becomes 85.
    /// </summary>
    private void xrTableCellAmount_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is not XRTableCell cell) return;
        if (cell.WidthF < 85 && cell.NextCell != null && !_isCustomReport)
        {
            cell.WidthF = 85;
        }
    }

    #endregion

    /// <summary>
    /// Binds each field to the control of the same name in the embedded layout resource, so the
    /// names here must match that layout exactly.
    /// </summary>
    private void InitializeComponent()
    {
        var initializer = new ReportInitializer(this, "OMS.Reports.SaleOrder.SaleOrderItemsSubReport.vsrepx");

        TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
        BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
        Detail = initializer.GetControl<DetailBand>("Detail");
        GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
        xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
        trHeader = initializer.GetControl<XRTableRow>("trHeader");
        trValues = initializer.GetControl<XRTableRow>("trValues");
        trAnswers = initializer.GetControl<XRTableRow>("trAnswers");
        trSubTotal = initializer.GetControl<XRTableRow>("trSubTotal");
        tcHeaderNumber = initializer.GetControl<XRTableCell>("tcHeaderNumber");
        tcHeaderImage = initializer.GetControl<XRTableCell>("tcHeaderImage");
        tcHeaderName = initializer.GetControl<XRTableCell>("tcHeaderName");
        rtHeaderDescription = initializer.GetControl<XRRichText>("rtHeaderDescription");
        xrTableCellNumber = initializer.GetControl<XRTableCell>("xrTableCellNumber");
        xrTableCellImage = initializer.GetControl<XRTableCell>("xrTableCellImage");
        xrTableCellItemName = initializer.GetControl<XRTableCell>("xrTableCellItemName");
        xrTableCellManufacturePartNumber = initializer.GetControl<XRTableCell>("xrTableCellManufacturePartNumber");
        xrTableCellQtyBefore = initializer.GetControl<XRTableCell>("xrTableCellQtyBefore");
        xrTableCellUomBefore = initializer.GetControl<XRTableCell>("xrTableCellUomBefore");
        xrTableCellDescription = initializer.GetControl<XRTableCell>("xrTableCellDescription");
        xrTableCellBrand = initializer.GetControl<XRTableCell>("xrTableCellBrand");
        xrTableCellQtyAfter = initializer.GetControl<XRTableCell>("xrTableCellQtyAfter");
        xrTableCellUomAfter = initializer.GetControl<XRTableCell>("xrTableCellUomAfter");
        xrTableCellFirstCustomColumn = initializer.GetControl<XRTableCell>("xrTableCellFirstCustomColumn");
        xrTableCellSecondCustomColumn = initializer.GetControl<XRTableCell>("xrTableCellSecondCustomColumn");
        xrTableCellQtyPerPiece = initializer.GetControl<XRTableCell>("xrTableCellQtyPerPiece");
        xrTableCellQtyPerCase = initializer.GetControl<XRTableCell>("xrTableCellQtyPerCase");
        xrTableCellNumberOfCartons = initializer.GetControl<XRTableCell>("xrTableCellNumberOfCartons");
        xrTableCellCost = initializer.GetControl<XRTableCell>("xrTableCellCost");
        xrTableCellRatePerPiece = initializer.GetControl<XRTableCell>("xrTableCellRatePerPiece");
        xrTableCellRate = initializer.GetControl<XRTableCell>("xrTableCellRate");
        xrTableCellDiscount = initializer.GetControl<XRTableCell>("xrTableCellDiscount");
        xrTableCellAmount = initializer.GetControl<XRTableCell>("xrTableCellAmount");
        xrTableCellInvoicedQty = initializer.GetControl<XRTableCell>("xrTableCellInvoicedQty");
        xrTableCellShippedQty = initializer.GetControl<XRTableCell>("xrTableCellShippedQty");
        xrTableCellStatus = initializer.GetControl<XRTableCell>("xrTableCellStatus");
        xrTableCellLotNumber = initializer.GetControl<XRTableCell>("xrTableCellLotNumber");
        pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
        rtItemName = initializer.GetControl<XRRichText>("rtItemName");
        rtDescription = initializer.GetControl<XRRichText>("rtDescription");
        rtStatus = initializer.GetControl<XRRichText>("rtStatus");
        tcAnswersNumber = initializer.GetControl<XRTableCell>("tcAnswersNumber");
        tcAnswersImage = initializer.GetControl<XRTableCell>("tcAnswersImage");
        tcAnswers = initializer.GetControl<XRTableCell>("tcAnswers");
        rtAnswers = initializer.GetControl<XRRichText>("rtAnswers");
        tcSubTotalNumber = initializer.GetControl<XRTableCell>("tcSubTotalNumber");
        tcSubTotalImage = initializer.GetControl<XRTableCell>("tcSubTotalImage");
        tcSubTotalItemName = initializer.GetControl<XRTableCell>("tcSubTotalItemName");
        tcSubTotalManufacturePartNumber = initializer.GetControl<XRTableCell>("tcSubTotalManufacturePartNumber");
        tcSubTotalQtyBefore = initializer.GetControl<XRTableCell>("tcSubTotalQtyBefore");
        tcSubTotalUomBefore = initializer.GetControl<XRTableCell>("tcSubTotalUomBefore");
        tcSubTotalDescription = initializer.GetControl<XRTableCell>("tcSubTotalDescription");
        tcSubTotalBrand = initializer.GetControl<XRTableCell>("tcSubTotalBrand");
        tcSubTotalQtyAfter = initializer.GetControl<XRTableCell>("tcSubTotalQtyAfter");
        tcSubTotalUomAfter = initializer.GetControl<XRTableCell>("tcSubTotalUomAfter");
        tcSubTotalFirstCustomColumn = initializer.GetControl<XRTableCell>("tcSubTotalFirstCustomColumn");
        tcSubTotalSecondCustomColumn = initializer.GetControl<XRTableCell>("tcSubTotalSecondCustomColumn");
        tcSubTotalQtyPerPiece = initializer.GetControl<XRTableCell>("tcSubTotalQtyPerPiece");
        tcSubTotalQtyPerCase = initializer.GetControl<XRTableCell>("tcSubTotalQtyPerCase");
        tcSubTotalNumberOfCartons = initializer.GetControl<XRTableCell>("tcSubTotalNumberOfCartons");
        tcSubTotalCost = initializer.GetControl<XRTableCell>("tcSubTotalCost");
        tcSubTotalRatePerPiece = initializer.GetControl<XRTableCell>("tcSubTotalRatePerPiece");
        tcSubTotalRate = initializer.GetControl<XRTableCell>("tcSubTotalRate");
        tcSubTotalDiscount = initializer.GetControl<XRTableCell>("tcSubTotalDiscount");
        tcSubTotalAmount = initializer.GetControl<XRTableCell>("tcSubTotalAmount");
        tcSubTotalInvoicedQty = initializer.GetControl<XRTableCell>("tcSubTotalInvoicedQty");
        tcSubTotalShippedQty = initializer.GetControl<XRTableCell>("tcSubTotalShippedQty");
        tcSubTotalStatus = initializer.GetControl<XRTableCell>("tcSubTotalStatus");
        tcSubTotalLotNumber = initializer.GetControl<XRTableCell>("tcSubTotalLotNumber");
        xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
        trTitles = initializer.GetControl<XRTableRow>("trTitles");
        xrTableCellNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberTitle");
        xrTableCellImageTitle = initializer.GetControl<XRTableCell>("xrTableCellImageTitle");
        xrTableCellItemNameTitle = initializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
        xrTableCellManufacturePartNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellManufacturePartNumberTitle");
        xrTableCellQtyTitleBefore = initializer.GetControl<XRTableCell>("xrTableCellQtyTitleBefore");
        xrTableCellUomTitleBefore = initializer.GetControl<XRTableCell>("xrTableCellUomTitleBefore");
        xrTableCellDescriptionTitle = initializer.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
        xrTableCellBrandTitle = initializer.GetControl<XRTableCell>("xrTableCellBrandTitle");
        xrTableCellQtyTitleAfter = initializer.GetControl<XRTableCell>("xrTableCellQtyTitleAfter");
        xrTableCellUomTitleAfter = initializer.GetControl<XRTableCell>("xrTableCellUomTitleAfter");
        xrTableCellFirstCustomColumnTitle = initializer.GetControl<XRTableCell>("xrTableCellFirstCustomColumnTitle");
        xrTableCellSecondCustomColumnTitle = initializer.GetControl<XRTableCell>("xrTableCellSecondCustomColumnTitle");
        xrTableCellQtyPerPieceTitle = initializer.GetControl<XRTableCell>("xrTableCellQtyPerPieceTitle");
        xrTableCellQtyPerCaseTitle = initializer.GetControl<XRTableCell>("xrTableCellQtyPerCaseTitle");
        xrTableCellNumberOfCartonsTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberOfCartonsTitle");
        xrTableCellCostTitle = initializer.GetControl<XRTableCell>("xrTableCellCostTitle");
        xrTableCellRatePerPieceTitle = initializer.GetControl<XRTableCell>("xrTableCellRatePerPieceTitle");
        xrTableCellRateTitle = initializer.GetControl<XRTableCell>("xrTableCellRateTitle");
        xrTableCellDiscountTitle = initializer.GetControl<XRTableCell>("xrTableCellDiscountTitle");
        xrTableCellAmountTitle = initializer.GetControl<XRTableCell>("xrTableCellAmountTitle");
        xrTableCellInvoicedQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellInvoicedQtyTitle");
        xrTableCellShippedQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellShippedQtyTitle");
        xrTableCellStatusTitle = initializer.GetControl<XRTableCell>("xrTableCellStatusTitle");
        xrTableCellLotNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellLotNumberTitle");
    }
}
