/*
 * Builds the line-item table of a customer credit report in DevExpress XtraReports, with columns
 * and header titles controlled by the caller's flags and a form-builder settings row. The caller
 * sets the properties after construction. OnBeforePrint then reads them to attach
 * currency-formatted bindings, delete unwanted cells from the value table and the title table
 * under matching conditions, copy titles onto the title cells and subscribe width handlers. The
 * other BeforePrint handlers run per record. They compare the current and previous data rows to
 * add custom-column cells, switch between header and item rows, size rich text and load item
 * images.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CustomerCreditReport;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.CustomerCredit
{
    /// <summary>
    /// Sub-report for credit line items. Its controls come from a layout file, and OnBeforePrint
    /// reshapes them from the public properties below, so those properties must be set before
    /// printing.
    /// </summary>
    public class CustomerCreditItemsSubReport : XtraReport
    {
		/// <summary>
		/// Backing value for CurrencySymbol. It may stay null or blank, because the getter supplies
		/// a fallback.
		/// </summary>
		private string _currencySymbol;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow trHeader;
        private XRTableRow xrTableRowValue;
        private XRTableCell tcHeaderNumber;
        private XRTableCell tcHeaderImage;
        private XRTableCell tcHeaderName;
        private XRRichText richText1;
        private XRTableCell xrTableCellRowNumber;
        private XRTableCell xrTableCellImage;
        private XRTableCell xrTableCellItemName;
        private XRTableCell xrTableCellDescription;
        private XRTableCell xrTableCellQty;
        private XRTableCell xrTableCellUom;
        private XRTableCell xrTableCellFirstCustomColumn;
        private XRTableCell xrTableCellSecondCustomColumn;
        private XRTableCell xrTableCellUnitsPerCase;
        private XRTableCell xrTableCellCases;
        private XRTableCell xrTableCellRate;
        private XRTableCell xrTableCellDiscount;
        private XRTableCell xrTableCellRestokingFee;
        private XRTableCell xrTableCellAmount;
        private XRPictureBox pbItemImage;
        private XRRichText rtItemName;
        private XRRichText rtDescription;
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableCellRowNumberTitle;
        private XRTableCell xrTableCellImageTitle;
        private XRTableCell xrTableCellItemNameTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellQtyTitle;
        private XRTableCell xrTableCellUomTitle;
        private XRTableCell xrTableCellFirstCustomColumnTitle;
        private XRTableCell xrTableCellSecondCustomColumnTitle;
        private XRTableCell xrTableCellUnitsPerCaseTitle;
        private XRTableCell xrTableCellCasesTitle;
        private XRTableCell xrTableCellRateTitle;
        private XRTableCell xrTableCellDiscountTitle;
        private XRTableCell xrTableCellRestockingFeeTitle;
        private XRTableCell xrTableCellAmountTitle;
        private XRTableCell xrTableCellLotNumberTitle;
        private XRTableCell xrTableCellLotNumber;
        public CustomerCreditItemsSubReport()
        {
            InitializeComponent();
        }
        public bool HideUom { get; set; }
        public bool ShowUnitPerCase { get; set; }
        public bool ShowNumberOfCases { get; set; }
        public bool HideDiscount { get; set; }
        public bool ShowItemImage { get; set; }
        public bool HideRestockingFee { get; set; }
        public bool HideRate { get; set; }
        public bool HideAmount { get; set; }
        /// <summary>
        /// Form-builder settings that decide which columns show and what their titles say.
        /// OnBeforePrint also casts this to ItemPackagingFormBuilderDataSourceRow, so it must be
        /// convertible to that type.
        /// </summary>
        public CustomerCreditFormBuilderDataSourceRow FormBuilderFields { get; set; }
        /// <summary>
        /// A null or empty title removes the first custom column and its title cell. A
        /// whitespace-only title keeps the column.
        /// </summary>
        public string FirstCustomColumnTitle { get; set; }
        public string SecondCustomColumnTitle { get; set; }
        public List<NameDto> CustomColumnsTitles { get; set; }
        /// <summary>
        /// Set by trTitles_BeforePrint after it appends the custom title cells, so the cells are
        /// added only once per report instance.
        /// </summary>
        public bool CustomTitleColumnsAdded { get; set; }
        /// <summary>
        /// Returns the stored symbol unless it is null, empty or whitespace, in which case it
        /// returns "$".
        /// </summary>
        public string CurrencySymbol
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_currencySymbol))
                    return _currencySymbol;

                return "$";
            }
            set { _currencySymbol = value; }
        }
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Both format strings depend on CurrencySymbol, which is only known once the caller
            // has set it. That is why the bindings are attached here at print time.
            var totalWithCurrencySymbolStringFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(CurrencySymbol);
            var rateWithCurrencySymbolStringFormat = RoundHelper.CreateRateWithCurrencySymbolStringFormat(CurrencySymbol);

            // Each binding prints an empty string for header rows or null values. Otherwise it
            // formats the value with the rate or total pattern. Rate, discount and restocking fee
            // use the rate pattern, and amount uses the total pattern.
            xrTableCellRate.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Rate]) || [IsHeader], '', FormatString('{rateWithCurrencySymbolStringFormat}', [Rate]))") });
            xrTableCellDiscount.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountAmount])  || [IsHeader], '', FormatString('{rateWithCurrencySymbolStringFormat}', [DiscountAmount]))") });
            xrTableCellRestokingFee.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([RestockingFee])  || [IsHeader], '', FormatString('{rateWithCurrencySymbolStringFormat}', [RestockingFee]))") });
            xrTableCellAmount.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Amount]) || [IsHeader], '', FormatString('{totalWithCurrencySymbolStringFormat}', [Amount]))") });

            // Must run before the loops, because an explicit cast that fails here stops printing
            // before any column is removed.
            var packagingFields = (ItemPackagingFormBuilderDataSourceRow)FormBuilderFields;

            // BeginInit and EndInit bracket the cell deletions, so the table adjusts its layout
            // once after all of them.
            xrMainTable.BeginInit();
            // Every row of the main table gets the same deletions. Only the number and image
            // columns also name their header-row cells (tcHeaderNumber, tcHeaderImage); the other
            // columns name only their value cells.
            foreach (var row in xrMainTable.Rows)
            {
                var tableRow = row as XRTableRow;
                if (tableRow == null)
                    continue;

                #region delete unnecessary columns
                if (!FormBuilderFields.ShowLineNumberColumn)
                {
                    tableRow.DeleteCell(tcHeaderNumber);
                    tableRow.DeleteCell(xrTableCellRowNumber);
                }

                // Where both a report flag and a form-builder flag apply, the column survives only
                // when both allow it. For example, ShowItemImage = true with ShowImageColumn =
                // false still removes the image cells.
                if (!ShowItemImage || !FormBuilderFields.ShowImageColumn)
                {
                    tableRow.DeleteCell(xrTableCellImage);
                    tableRow.DeleteCell(tcHeaderImage);
                }

                if (!FormBuilderFields.ShowItemColumn)
                    tableRow.DeleteCell(xrTableCellItemName);

                if (!FormBuilderFields.ShowDescriptionColumn)
                    tableRow.DeleteCell(xrTableCellDescription);

                if (!FormBuilderFields.ShowQtyColumn)
                    tableRow.DeleteCell(xrTableCellQty);

                if (string.IsNullOrEmpty(FirstCustomColumnTitle))
                    tableRow.DeleteCell(xrTableCellFirstCustomColumn);

                if (string.IsNullOrEmpty(SecondCustomColumnTitle))
                    tableRow.DeleteCell(xrTableCellSecondCustomColumn);

                // The packaging flags come from the cast settings row, not from FormBuilderFields
                // directly.
                if (!ShowUnitPerCase || !packagingFields.ShowQtyPerCaseColumn)
                    tableRow.DeleteCell(xrTableCellUnitsPerCase);

                if (!ShowNumberOfCases || !packagingFields.ShowNumOfCasesColumn)
                    tableRow.DeleteCell(xrTableCellCases);

                if (HideUom || !FormBuilderFields.ShowUomColumn)
                    tableRow.DeleteCell(xrTableCellUom);

                if (!FormBuilderFields.ShowLotNumberColumn)
                    tableRow.DeleteCell(xrTableCellLotNumber);
                
                if (HideRate || !FormBuilderFields.ShowPriceColumn)
                    tableRow.DeleteCell(xrTableCellRate);

                if (HideDiscount || !FormBuilderFields.ShowDiscountColumn)
                    tableRow.DeleteCell(xrTableCellDiscount);

                if (HideRestockingFee || !FormBuilderFields.ShowRestockingFeeColumn)
                    tableRow.DeleteCell(xrTableCellRestokingFee);

                if (HideAmount || !FormBuilderFields.ShowAmountColumn)
                    tableRow.DeleteCell(xrTableCellAmount);
                #endregion
            }

            xrMainTable.EndInit();

            // Titles are assigned to every title cell, including cells the next loop may delete.
            // Only the surviving cells show their text.
            xrTableCellRowNumberTitle.Text = FormBuilderFields.LineNumberName;
            xrTableCellImageTitle.Text = FormBuilderFields.ImageName;
            xrTableCellItemNameTitle.Text = FormBuilderFields.ItemName;
            xrTableCellDescriptionTitle.Text = FormBuilderFields.DescriptionName;
            xrTableCellQtyTitle.Text = FormBuilderFields.QtyName;
            xrTableCellFirstCustomColumnTitle.Text = FirstCustomColumnTitle;
            xrTableCellSecondCustomColumnTitle.Text = SecondCustomColumnTitle;
            xrTableCellUomTitle.Text = FormBuilderFields.UomName;
            xrTableCellUnitsPerCaseTitle.Text = packagingFields.QtyPerCaseName;
            xrTableCellCasesTitle.Text = packagingFields.NumOfCasesName;
            xrTableCellLotNumberTitle.Text = FormBuilderFields.LotNumberName;
            xrTableCellRateTitle.Text = FormBuilderFields.PriceName;
            xrTableCellDiscountTitle.Text = FormBuilderFields.DiscountName;
            xrTableCellRestockingFeeTitle.Text = FormBuilderFields.RestockingFeeName;
            xrTableCellAmountTitle.Text = FormBuilderFields.AmountName;

            xrHeaderTable.BeginInit();
            // These conditions mirror the main-table loop one for one. If either loop changes
            // without the other, titles no longer line up with the value columns beneath them.
            foreach (var row in xrHeaderTable.Rows)
            {
                var tableRow = row as XRTableRow;
                if (tableRow == null)
                    continue;

                #region delete unnecessary columns
                if (!FormBuilderFields.ShowLineNumberColumn)
                {
                    tableRow.DeleteCell(xrTableCellRowNumberTitle);
                }

                if (!ShowItemImage || !FormBuilderFields.ShowImageColumn)
                {
                    tableRow.DeleteCell(xrTableCellImageTitle);
                }

                if (!FormBuilderFields.ShowItemColumn)
                    tableRow.DeleteCell(xrTableCellItemNameTitle);

                if (!FormBuilderFields.ShowDescriptionColumn)
                    tableRow.DeleteCell(xrTableCellDescriptionTitle);

                if (!FormBuilderFields.ShowQtyColumn)
                    tableRow.DeleteCell(xrTableCellQtyTitle);

                if (string.IsNullOrEmpty(FirstCustomColumnTitle))
                    tableRow.DeleteCell(xrTableCellFirstCustomColumnTitle);

                if (string.IsNullOrEmpty(SecondCustomColumnTitle))
                    tableRow.DeleteCell(xrTableCellSecondCustomColumnTitle);

                if (!ShowUnitPerCase || !packagingFields.ShowQtyPerCaseColumn)
                    tableRow.DeleteCell(xrTableCellUnitsPerCaseTitle);

                if (!ShowNumberOfCases || !packagingFields.ShowNumOfCasesColumn)
                    tableRow.DeleteCell(xrTableCellCasesTitle);

                if (HideUom || !FormBuilderFields.ShowUomColumn)
                    tableRow.DeleteCell(xrTableCellUomTitle);

                if (!FormBuilderFields.ShowLotNumberColumn)
                    tableRow.DeleteCell(xrTableCellLotNumberTitle);

                if (HideRate || !FormBuilderFields.ShowPriceColumn)
                    tableRow.DeleteCell(xrTableCellRateTitle);

                if (HideDiscount || !FormBuilderFields.ShowDiscountColumn)
                    tableRow.DeleteCell(xrTableCellDiscountTitle);

                if (HideRestockingFee || !FormBuilderFields.ShowRestockingFeeColumn)
                    tableRow.DeleteCell(xrTableCellRestockingFeeTitle);

                if (HideAmount || !FormBuilderFields.ShowAmountColumn)
                    tableRow.DeleteCell(xrTableCellAmountTitle);
                #endregion
            }

            xrHeaderTable.EndInit();

            // Removing each handler before adding it keeps exactly one subscription when
            // OnBeforePrint runs more than once on the same instance.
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

            // Called last, after the columns and titles are final.
            this.SetHebrew();
        }
        /// <summary>
        /// Appends one 75-wide title cell per CustomColumnsTitles entry, then fixes the borders.
        /// Example: a row with 3 cells and 2 titles ends with 5 cells. Cell 0 gets only a right
        /// border and cell 4 gets none. It does nothing when the current record is not a
        /// CustomerCreditDataSourceItemRow or the cells were already added.
        /// </summary>
        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as CustomerCreditDataSourceItemRow;
            if (!(sender is XRTableRow tcHeader) || row == null || CustomTitleColumnsAdded)
                return;

            foreach (var title in CustomColumnsTitles)
            {
                var column = ReportTableCellHelper.CreateHeaderTableCell(title.Name);
                column.Width = 75;
                tcHeader.Cells.Add(column);
            }

            var count = tcHeader.Cells.Count;
            if (count > 0)
            {
                var firstCell = tcHeader.Cells[0];
                var lastCell = tcHeader.Cells[count - 1];

                // Borders
                firstCell.Borders = BorderSide.Right;
                // Assignment replaces the border set rather than combining with it.
                lastCell.Borders = BorderSide.None;
            }
            CustomTitleColumnsAdded = true;
        }
        /// <summary>
        /// Adds or refills custom-column value cells for the current record and hides the row for
        /// header records. The first record is detected when the current and previous row objects
        /// are the same.
        /// </summary>
        private void trValues_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as CustomerCreditDataSourceItemRow;
            var prevRow = GetPreviousRow() as CustomerCreditDataSourceItemRow;
            var tcValue = sender as XRTableRow;
            if (row == null || tcValue == null)
                return;

            // On the first record new cells are appended. On later records the trailing cells
            // created then are overwritten, so each record must carry the same number of custom
            // values as the first.
            var isFirstRow = row == prevRow;
            var customColumnsCount = row.CustomColumnValues.Count;

            foreach (var value in row.CustomColumnValues)
            {
                var cellsCount = tcValue.Cells.Count;
                if (isFirstRow)
                {
                    var column = ReportTableCellHelper.CreateValueTableCell(value);
                    column.Borders = column.Borders | BorderSide.Right;
                    column.Width = 75;
                    tcValue.Cells.Add(column);
                }
                else
                {
                    // Counting down from the end walks the trailing cells in order. With 8 cells
                    // and 2 values, the first value goes to Cells[6], the count drops to 1, and
                    // the second goes to Cells[7].
                    tcValue.Cells[cellsCount - customColumnsCount].Text = value;
                    customColumnsCount--;
                }
            }

            // Header records are shown by trHeader instead, so this value row is hidden for them.
            tcValue.Visible = !row.IsHeader;
        }
        private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as CustomerCreditDataSourceItemRow;
            if (row == null)
                return;
            
            // An image is shown only when the record has a stream and both image flags allow it.
            // Otherwise the box shrinks to height 10 and is hidden, so the row takes little space.
            if (row.ImageStream != null && ShowItemImage && FormBuilderFields.ShowImageColumn)
            {
                pbItemImage.Height = 53;
                pbItemImage.Visible = true;
                
                // Rewinds the stream so reading starts at the beginning, whatever position earlier
                // reads left it at.
                row.ImageStream.Seek(0, System.IO.SeekOrigin.Begin);
                var dxImage = ReportImageHelper.FromStreamSafe(row.ImageStream);
                // A null result from the helper leaves the box with no image instead of failing.
                pbItemImage.ImageSource = dxImage != null ? new ImageSource(dxImage) : null;
            }
            else
            {
                pbItemImage.Height = 10;
                pbItemImage.Visible = false;
                pbItemImage.ImageSource = null;
            }
        }
        /// <summary>
        /// Subscribed in OnBeforePrint to the number cells in all three rows, giving them the same
        /// width of 34 so they stay aligned.
        /// </summary>
        private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell tableCell)
                tableCell.Width = 34;
        }
        /// <summary>
        /// Same alignment rule for the image cells, at width 54.
        /// </summary>
        private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell tableCell)
                tableCell.Width = 54;
        }
        /// <summary>
        /// Stretches the item-name rich text to its parent cell and indents group children. Their
        /// left padding is 14 instead of 8, a 6-unit indent. The text is hidden on header records.
        /// </summary>
        private void rtItemName_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as CustomerCreditDataSourceItemRow;
            if (row == null)
                return;
            
            if (!(sender is XRRichText richText))
                return;
                
            var cell = richText.Parent as XRTableCell;
            richText.Width = cell.Width;
            if (row.IsGroupChild)
            {
                richText.Padding = new PaddingInfo(14, 8, 10, 8);
            }
            else
            {
                richText.Padding = new PaddingInfo(8, 8, 10, 8);
            }
            richText.Visible = !row.IsHeader;
        }
        /// <summary>
        /// Widens the description rich text to its cell. The text is hidden only when both the item
        /// description and the order note are null or empty, so either one alone keeps it visible.
        /// </summary>
        private void rtDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as CustomerCreditDataSourceItemRow;
            var prevRow = GetPreviousRow() as CustomerCreditDataSourceItemRow;
            if (row == null)
                return;
            
            var richText = sender as XRRichText;
            var cell = richText.Parent as XRTableCell;
            richText.Width = cell.Width;
            richText.Visible = !(string.IsNullOrEmpty(row.ItemDescription) && string.IsNullOrEmpty(row.OrderNote));
        }
        /// <summary>
        /// Uses top padding 10 when the current row object equals the previous one, and 30
        /// otherwise. This adds extra space above a header description whenever the record changes.
        /// </summary>
        private void rtHeaderDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as CustomerCreditDataSourceItemRow;
            if (row == null || !(sender is XRRichText richText))
                return;

            if (row == GetPreviousRow())
            {
                richText.Padding = new PaddingInfo(5, 4, 10, 8);
            }
            else
            {
                richText.Padding = new PaddingInfo(5, 4, 30, 8);
            }
        }
        /// <summary>
        /// Completes the outer borders of the header row by adding a left border to its first cell
        /// and a right border to its last. It shows the row only for header records, the opposite
        /// of the value row's visibility in trValues_BeforePrint.
        /// </summary>
        private void trHeader_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as CustomerCreditDataSourceItemRow;
            if (row == null || !(sender is XRTableRow tcHeader))
                return;
            
            var count = tcHeader.Cells.Count;
            if (count > 0)
            {
                var firstCell = tcHeader.Cells[0];
                var lastCell = tcHeader.Cells[count - 1];

                // Borders
                firstCell.Borders |= BorderSide.Left;
                lastCell.Borders |= BorderSide.Right;

                // Visibility
                tcHeader.Visible = row.IsHeader;
            }

            tcHeader.Visible = row.IsHeader;
        }
        /// <summary>
        /// Loads the layout named by the resource string and looks up each control by name. Every
        /// name here must match a control in that layout.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.CustomerCredit.CustomerCreditItemsSubReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
            xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
            trHeader = initializer.GetControl<XRTableRow>("trHeader");
            xrTableRowValue = initializer.GetControl<XRTableRow>("xrTableRowValue");
            tcHeaderNumber = initializer.GetControl<XRTableCell>("tcHeaderNumber");
            tcHeaderImage = initializer.GetControl<XRTableCell>("tcHeaderImage");
            tcHeaderName = initializer.GetControl<XRTableCell>("tcHeaderName");
            richText1 = initializer.GetControl<XRRichText>("richText1");
            xrTableCellRowNumber = initializer.GetControl<XRTableCell>("xrTableCellRowNumber");
            xrTableCellImage = initializer.GetControl<XRTableCell>("xrTableCellImage");
            xrTableCellItemName = initializer.GetControl<XRTableCell>("xrTableCellItemName");
            xrTableCellDescription = initializer.GetControl<XRTableCell>("xrTableCellDescription");
            xrTableCellQty = initializer.GetControl<XRTableCell>("xrTableCellQty");
            xrTableCellUom = initializer.GetControl<XRTableCell>("xrTableCellUom");
            xrTableCellFirstCustomColumn = initializer.GetControl<XRTableCell>("xrTableCellFirstCustomColumn");
            xrTableCellSecondCustomColumn = initializer.GetControl<XRTableCell>("xrTableCellSecondCustomColumn");
            xrTableCellUnitsPerCase = initializer.GetControl<XRTableCell>("xrTableCellUnitsPerCase");
            xrTableCellCases = initializer.GetControl<XRTableCell>("xrTableCellCases");
            xrTableCellRate = initializer.GetControl<XRTableCell>("xrTableCellRate");
            xrTableCellDiscount = initializer.GetControl<XRTableCell>("xrTableCellDiscount");
            xrTableCellRestokingFee = initializer.GetControl<XRTableCell>("xrTableCellRestokingFee");
            xrTableCellAmount = initializer.GetControl<XRTableCell>("xrTableCellAmount");
            pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
            rtItemName = initializer.GetControl<XRRichText>("rtItemName");
            rtDescription = initializer.GetControl<XRRichText>("rtDescription");
            xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
            trTitles = initializer.GetControl<XRTableRow>("trTitles");
            xrTableCellRowNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellRowNumberTitle");
            xrTableCellImageTitle = initializer.GetControl<XRTableCell>("xrTableCellImageTitle");
            xrTableCellItemNameTitle = initializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
            xrTableCellDescriptionTitle = initializer.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
            xrTableCellQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellQtyTitle");
            xrTableCellUomTitle = initializer.GetControl<XRTableCell>("xrTableCellUomTitle");
            xrTableCellFirstCustomColumnTitle = initializer.GetControl<XRTableCell>("xrTableCellFirstCustomColumnTitle");
            xrTableCellSecondCustomColumnTitle = initializer.GetControl<XRTableCell>("xrTableCellSecondCustomColumnTitle");
            xrTableCellUnitsPerCaseTitle = initializer.GetControl<XRTableCell>("xrTableCellUnitsPerCaseTitle");
            xrTableCellCasesTitle = initializer.GetControl<XRTableCell>("xrTableCellCasesTitle");
            xrTableCellRateTitle = initializer.GetControl<XRTableCell>("xrTableCellRateTitle");
            xrTableCellDiscountTitle = initializer.GetControl<XRTableCell>("xrTableCellDiscountTitle");
            xrTableCellRestockingFeeTitle = initializer.GetControl<XRTableCell>("xrTableCellRestockingFeeTitle");
            xrTableCellAmountTitle = initializer.GetControl<XRTableCell>("xrTableCellAmountTitle");
            xrTableCellLotNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellLotNumberTitle");
            xrTableCellLotNumber = initializer.GetControl<XRTableCell>("xrTableCellLotNumber");
        }
    }
}
