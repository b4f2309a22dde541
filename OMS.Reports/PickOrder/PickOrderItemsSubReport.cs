/*
 * Prints a pick order's item lines as a DevExpress sub-report table whose layout comes from a
 * .vsrepx layout, fetched control by control in InitializeComponent. The caller sets the Show/Hide
 * flags, FormBuilderFields and CustomColumnsTitles before printing. OnBeforePrint then removes
 * unwanted cells from the main table and matching title cells from the header table, and copies
 * title texts from FormBuilderFields. During rendering, the per-control BeforePrint handlers read
 * each PickOrderDataSourceItemRow. They append custom columns once, fill their values, switch
 * between header and value rows, size rich text and barcodes to their parent cells, and load item
 * images. The handlers share _isCustomReport, which OnBeforePrint sets, and the two "Added" flags,
 * which stop custom cells from being appended twice.
 */
#nullable disable
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.PickOrder;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace OMS.Reports.PickOrder
{
    /// <summary>
    /// A report instance keeps its flags, including CustomTitleColumnsAdded and CustomColumnsAdded,
    /// between prints, so reusing an instance carries its custom-column state forward.
    /// </summary>
    public class PickOrderItemsSubReport : XtraReport
    {
        /// <summary>
        /// True when Bookmark equals "Do not Override", ignoring case. When true, the handlers skip
        /// custom columns in the title row and values, the border changes, the row-number width and
        /// the item image, and they use the tighter padding set.
        /// </summary>
        private bool _isCustomReport;

        private TopMarginBand topMarginBand1;
        private DetailBand detailBand1;
        private BottomMarginBand bottomMarginBand1;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow trHeader;
        private XRTableRow trValues;
        private XRTableCell tcHeaderNumber;
        private XRTableCell tcHeaderImage;
        private XRTableCell rtHeaderDescription;
        private XRRichText richText1;
        private XRTableCell xrTableCellRowNumber;
        private XRTableCell xrTableCellImage;
        private XRTableCell xrTableCellItemName;
        private XRTableCell xrTableCellBrand;
        private XRTableCell xrTableCellManufacturerPartNumber;
        private XRTableCell xrTableCellDescription;
        private XRTableCell xrTableCellLocation;
        private XRTableCell xrTableCellDefaultPickLocation;
        private XRTableCell xrTableCellLotNumber;
        private XRTableCell xrTableCellExpirationDate;
        private XRTableCell xrTableCellShoStatus;
        private XRTableCell xrTableCellPurchaseOrderNumber;
        private XRTableCell xrTableCellOrderQty;
        private XRTableCell xrTableCellPickOrderQty;
        private XRTableCell xrTableCellUom;
        private XRTableCell xrTableCellAvailQty;
        private XRTableCell xrTableCellRouteNumber;
        private XRTableCell xrTableCellUnitsPerCase;
        private XRTableCell xrTableCellCases;
        private XRTableCell xrTableCellCasePerPallet;
        private XRTableCell xrTableCellNumberOfPallets;
        private XRTableCell xrTableCellPickedQty;
        private XRTableCell xrTableCellBoxes;
        private XRTableCell xrTableCellPallet;
        private XRPictureBox pbItemImage;
        private XRBarCode bcItemBarcode;
        private XRRichText rtDescription;
        private XRRichText rtLots;
        private XRRichText rtPickOrderQty;
        private XRRichText rtRoutes;
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableCellRowNumberTitle;
        private XRTableCell xrTableCellImageTitle;
        private XRTableCell xrTableCellItemNameTitle;
        private XRTableCell xrTableCellBrandTitle;
        private XRTableCell xrTableCellManufacturerPartNumberTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellLocationTitle;
        private XRTableCell xrTableCellDefaultPickLocationTitle;
        private XRTableCell xrTableCellLotNumberTitle;
        private XRTableCell xrTableCellExpirationDateTitle;
        private XRTableCell xrTableCellShoStatusTitle;
        private XRTableCell xrTableCellPurchaseOrderNumberTitle;
        private XRTableCell xrTableCellOrderQtyTitle;
        private XRTableCell xrTableCellPickOrderQtyTitle;
        private XRTableCell xrTableCellUomTitle;
        private XRTableCell xrTableCellAvailQtyTitle;
        private XRTableCell xrTableCellRouteNumberTitle;
        private XRTableCell xrTableCellUnitsPerCaseTitle;
        private XRTableCell xrTableCellCasesTitle;
        private XRTableCell xrTableCellCasePerPalletTitle;
        private XRTableCell xrTableCellNumberOfPalletsTitle;
        private XRTableCell xrTableCellPickedQtyTitle;
        private XRTableCell xrTableCellBoxesTitle;
        private XRTableCell xrTableCellPalletTitle;
        /// <summary>
        /// Its DataSource is the PickOrderDataSourceItemRow type, which is why every handler casts
        /// GetCurrentRow() to that type and returns early when the cast yields null.
        /// </summary>
        private global::DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        /// <summary>
        /// All boolean options start false and the reference properties start null.
        /// FormBuilderFields and CustomColumnsTitles are read without null checks in OnBeforePrint
        /// and the table handlers, so they must be set before the report prints.
        /// </summary>
        public PickOrderItemsSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When false, the Boxes and Pallet cells and their titles are removed whatever HideBoxes
        /// and HidePallets say.
        /// </summary>
        public bool UseCases { get; set; }

        public bool UsePallets { get; set; }

        /// <summary>
        /// Gets and sets if the Order Qty should be displayed on the report.
        /// </summary>
        public bool ShowOrderQty { get; set; }

        /// <summary>
        /// Gets and sets if the Available Qty should be displayed on the report.
        /// </summary>
        public bool ShowAvailableQty { get; set; }

        /// <summary>
        /// Gets and sets if the Item Image should be displayed on the report.
        /// </summary>
        public bool ShowItemImage { get; set; }

        /// <summary>
        /// Gets and sets if the Item UOM should be displayed on the report.
        /// </summary>
        public bool ShowUom { get; set; }

        /// <summary>
        /// Gets and sets if the Pick Order Qty should be displayed on the report.
        /// </summary>
        public bool HidePickOrderQty { get; set; }

        /// <summary>
        /// Gets and sets if the Units Per Case should be displayed on the report.
        /// </summary>
        public bool HideUnitsPerCase { get; set; }

        /// <summary>
        /// Gets and sets if the Number Of Cases should be displayed on the report.
        /// </summary>
        public bool HideNumberOfCases { get; set; }

        /// <summary>
        /// Gets and sets if the Case Per Pallet should be displayed on the report.
        /// </summary>
        public bool HideCasePerPallet { get; set; }

        /// <summary>
        /// Gets and sets if the Number Of Pallets should be displayed on the report.
        /// </summary>
        public bool HideNumberOfPallets { get; set; }

        /// <summary>
        /// Gets and sets if the Boxes and Pallets should be displayed on the report.
        /// </summary>
        public bool HideBoxesAndPallets { get; set; }

        /// <summary>
        /// Gets and sets if the Boxes should be displayed on the report.
        /// </summary>
        public bool HideBoxes { get; set; }

        /// <summary>
        /// Gets and sets if the Pallets should be displayed on the report.
        /// </summary>
        public bool HidePallets { get; set; }

        /// <summary>
        /// Gets and sets if the DefaultPickLocation column should be displayed on the report.
        /// </summary>
        public bool ShowDefaultPickLocation { get; set; }

        /// <summary>
        /// Gets and sets if the Manufacturer Part Number should be displayed on the report.
        /// </summary>
        public bool HideManufacturerPartNumber { get; set; }

        /// <summary>
        /// Gets and sets the custom column titles.
        /// </summary>
        public List<NameDto> CustomColumnsTitles { get; set; }

        /// <summary>
        /// Gets or sets bool if custom title columns were created or not.
        /// </summary>
        public bool CustomTitleColumnsAdded { get; set; }

        /// <summary>
        /// Gets or sets bool if custom columns were created or not.
        /// </summary>
        public bool CustomColumnsAdded { get; set; }

        /// <summary>
        /// Gets and sets the Report Form Fields.
        /// </summary>
        public PickOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }

        /// <summary>
        /// Gets or sets a bool indicating whether to show route info.
        /// </summary>
        public bool ShowRouteInfo { get; set; }

        /// <summary>
        /// Removes cells in one pass before any band renders, so the later handlers see only the
        /// surviving columns. The header-table conditions must mirror the main-table ones, or
        /// titles and values drift out of line.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // Computed here on every print, before the handlers run, so changing Bookmark between
            // prints of one instance switches the mode.
            _isCustomReport = Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);

            // Suspends the table's layout updates while many cells are deleted; EndInit below
            // resumes them once every deletion is done.
            xrMainTable.BeginInit();

            // Both rows of the main table go through the same checks. A check may name a cell from
            // trHeader, such as tcHeaderNumber, and a cell from trValues, such as
            // xrTableCellRowNumber, side by side.
            foreach (var row in xrMainTable.Rows)
            {
                if (row is XRTableRow tableRow)
                {
                    if (!FormBuilderFields.ShowLineNumberColumn)
                    {
                        tableRow.DeleteCell(tcHeaderNumber);
                        tableRow.DeleteCell(xrTableCellRowNumber);
                    }

                    // The item cell is kept when either the item or the UPC column is enabled. The
                    // header text at the title assignments picks ItemName when ShowItemColumn is
                    // set, otherwise ItemUpcName. For example, item off and UPC on keeps the cell
                    // and titles it with ItemUpcName.
                    if (!FormBuilderFields.ShowItemColumn && !FormBuilderFields.ShowItemUpcColumn)
                    {
                        tableRow.DeleteCell(xrTableCellItemName);
                    }

                    if (!FormBuilderFields.ShowDescriptionColumn)
                    {
                        tableRow.DeleteCell(xrTableCellDescription);
                    }

                    if (!FormBuilderFields.ShowLocationColumn)
                    {
                        tableRow.DeleteCell(xrTableCellLocation);
                    }

                    if (!FormBuilderFields.ShowShoStatusColumn)
                    {
                        tableRow.DeleteCell(xrTableCellShoStatus);
                    }

                    if (HideManufacturerPartNumber)
                    {
                        tableRow.DeleteCell(xrTableCellManufacturerPartNumber);
                    }

                    if (!ShowUom)
                    {
                        tableRow.DeleteCell(xrTableCellUom);
                    }

                    if (HidePickOrderQty)
                    {
                        tableRow.DeleteCell(xrTableCellPickOrderQty);
                    }

                    // The cell is removed if either source asks for it. For example,
                    // HideUnitsPerCase false with ShowQtyPerCaseColumn false still removes it;
                    // only false/true keeps it.
                    if (HideUnitsPerCase || !FormBuilderFields.ShowQtyPerCaseColumn)
                    {
                        tableRow.DeleteCell(xrTableCellUnitsPerCase);
                    }

                    if (HideNumberOfCases || !FormBuilderFields.ShowNumOfCasesColumn)
                    {
                        tableRow.DeleteCell(xrTableCellCases);
                    }

                    if (HideCasePerPallet || !FormBuilderFields.ShowCasePerPalletColumn)
                    {
                        tableRow.DeleteCell(xrTableCellCasePerPallet);
                    }

                    if (HideNumberOfPallets || !FormBuilderFields.ShowNumOfPalletsColumn)
                    {
                        tableRow.DeleteCell(xrTableCellNumberOfPallets);
                    }

                    // The Boxes cell needs UseCases true and HideBoxes false. The Pallet check
                    // below applies the same rule with HidePallets.
                    if (!UseCases || HideBoxes)
                    {
                        tableRow.DeleteCell(xrTableCellBoxes);
                    }

                    if (!UseCases || HidePallets)
                    {
                        tableRow.DeleteCell(xrTableCellPallet);
                    }

                    // The image needs both the report flag and the form-builder flag. The
                    // header-row image cell tcHeaderImage is removed together with the value cell.
                    if (!ShowItemImage || !FormBuilderFields.ShowItemImageColumn)
                    {
                        tableRow.DeleteCell(xrTableCellImage);

                        tableRow.DeleteCell(tcHeaderImage);
                    }

                    if (!ShowOrderQty)
                    {
                        tableRow.DeleteCell(xrTableCellOrderQty);
                    }

                    if (!ShowAvailableQty)
                    {
                        tableRow.DeleteCell(xrTableCellAvailQty);
                    }

                    // Here a true ShowRouteInfo removes the route number cell. The title table
                    // uses the same condition, so header and values stay consistent.
                    if (ShowRouteInfo || !FormBuilderFields.ShowRouteNumberColumn)
                    {
                        tableRow.DeleteCell(xrTableCellRouteNumber);
                    }

                    if (!ShowDefaultPickLocation)
                    {
                        tableRow.DeleteCell(xrTableCellDefaultPickLocation);
                    }

                    if (!FormBuilderFields.ShowBrandsColumn)
                    {
                        tableRow.DeleteCell(xrTableCellBrand);
                    }

                    if (!FormBuilderFields.ShowLotNumberColumn)
                    {
                        tableRow.DeleteCell(xrTableCellLotNumber);
                    }

                    if (!FormBuilderFields.ShowExpirationDateColumn)
                    {
                        tableRow.DeleteCell(xrTableCellExpirationDate);
                    }

                    if (!FormBuilderFields.ShowPurchaseOrderNumberColumn)
                    {
                        tableRow.DeleteCell(xrTableCellPurchaseOrderNumber);
                    }
                }
            }

            xrMainTable.EndInit();

            // Titles are assigned before the deletions below, so a title may be set on a cell that
            // is then removed. Cells not listed here, such as UOM, order qty and manufacturer part
            // number, keep their layout text.
            xrHeaderTable.BeginInit();

            xrTableCellRowNumberTitle.Text = FormBuilderFields.LineNumberName;

            xrTableCellImageTitle.Text = FormBuilderFields.ItemImageName;

            // Picks the item title to match whichever item column kept the cell alive; when both
            // are enabled, ItemName wins.
            xrTableCellItemNameTitle.Text = FormBuilderFields.ShowItemColumn ? FormBuilderFields.ItemName : FormBuilderFields.ItemUpcName;

            xrTableCellDescriptionTitle.Text = FormBuilderFields.DescriptionName;

            xrTableCellLocationTitle.Text = FormBuilderFields.LocationColumnName;

            xrTableCellUnitsPerCaseTitle.Text = FormBuilderFields.QtyPerCaseName;

            xrTableCellCasesTitle.Text = FormBuilderFields.NumOfCasesName;

            xrTableCellCasePerPalletTitle.Text = FormBuilderFields.CasePerPalletName;

            xrTableCellNumberOfPalletsTitle.Text = FormBuilderFields.NumOfPalletsName;

            xrTableCellBrandTitle.Text = FormBuilderFields.Brands;

            xrTableCellLotNumberTitle.Text = FormBuilderFields.LotNumberName;

            xrTableCellExpirationDateTitle.Text = FormBuilderFields.ExpirationDateName;

            xrTableCellShoStatusTitle.Text = FormBuilderFields.ShoStatusName;

            xrTableCellPurchaseOrderNumberTitle.Text = FormBuilderFields.PurchaseOrderNumberName;

            xrTableCellRouteNumberTitle.Text = FormBuilderFields.RouteNumberName;

            // Each condition in this loop matches the main-table condition for the same column.
            // Adding or changing a column rule means editing both loops.
            foreach (var header in xrHeaderTable.Rows)
            {
                if (header is XRTableRow tableRow)
                {
                    if (!FormBuilderFields.ShowLineNumberColumn)
                    {
                        tableRow.DeleteCell(xrTableCellRowNumberTitle);
                    }

                    if (!FormBuilderFields.ShowItemColumn && !FormBuilderFields.ShowItemUpcColumn)
                    {
                        tableRow.DeleteCell(xrTableCellItemNameTitle);
                    }

                    if (!FormBuilderFields.ShowDescriptionColumn)
                    {
                        tableRow.DeleteCell(xrTableCellDescriptionTitle);
                    }

                    if (!FormBuilderFields.ShowLocationColumn)
                    {
                        tableRow.DeleteCell(xrTableCellLocationTitle);
                    }

                    if (!FormBuilderFields.ShowShoStatusColumn)
                    {
                        tableRow.DeleteCell(xrTableCellShoStatusTitle);
                    }

                    if (HideManufacturerPartNumber)
                    {
                        tableRow.DeleteCell(xrTableCellManufacturerPartNumberTitle);
                    }

                    if (!ShowUom)
                    {
                        tableRow.DeleteCell(xrTableCellUomTitle);
                    }

                    if (HidePickOrderQty)
                    {
                        tableRow.DeleteCell(xrTableCellPickOrderQtyTitle);
                    }

                    if (HideUnitsPerCase || !FormBuilderFields.ShowQtyPerCaseColumn)
                    {
                        tableRow.DeleteCell(xrTableCellUnitsPerCaseTitle);
                    }

                    if (HideNumberOfCases || !FormBuilderFields.ShowNumOfCasesColumn)
                    {
                        tableRow.DeleteCell(xrTableCellCasesTitle);
                    }

                    if (HideCasePerPallet || !FormBuilderFields.ShowCasePerPalletColumn)
                    {
                        tableRow.DeleteCell(xrTableCellCasePerPalletTitle);
                    }

                    if (HideNumberOfPallets || !FormBuilderFields.ShowNumOfPalletsColumn)
                    {
                        tableRow.DeleteCell(xrTableCellNumberOfPalletsTitle);
                    }

                    if (!UseCases || HideBoxes)
                    {
                        tableRow.DeleteCell(xrTableCellBoxesTitle);
                    }

                    if (!UseCases || HidePallets)
                    {
                        tableRow.DeleteCell(xrTableCellPalletTitle);
                    }

                    if (!ShowItemImage || !FormBuilderFields.ShowItemImageColumn)
                    {
                        tableRow.DeleteCell(xrTableCellImageTitle);
                    }

                    if (!ShowOrderQty)
                    {
                        tableRow.DeleteCell(xrTableCellOrderQtyTitle);
                    }

                    if (!ShowAvailableQty)
                    {
                        tableRow.DeleteCell(xrTableCellAvailQtyTitle);
                    }

                    if (ShowRouteInfo || !FormBuilderFields.ShowRouteNumberColumn)
                    {
                        tableRow.DeleteCell(xrTableCellRouteNumberTitle);
                    }

                    if (!ShowDefaultPickLocation)
                    {
                        tableRow.DeleteCell(xrTableCellDefaultPickLocationTitle);
                    }

                    if (!FormBuilderFields.ShowBrandsColumn)
                    {
                        tableRow.DeleteCell(xrTableCellBrandTitle);
                    }

                    if (!FormBuilderFields.ShowLotNumberColumn)
                    {
                        tableRow.DeleteCell(xrTableCellLotNumberTitle);
                    }

                    if (!FormBuilderFields.ShowExpirationDateColumn)
                    {
                        tableRow.DeleteCell(xrTableCellExpirationDateTitle);
                    }

                    if (!FormBuilderFields.ShowPurchaseOrderNumberColumn)
                    {
                        tableRow.DeleteCell(xrTableCellPurchaseOrderNumberTitle);
                    }
                }
            }

            xrHeaderTable.EndInit();
        }

        /// <summary>
        /// Appends one 65-wide header cell per entry in CustomColumnsTitles, at most once per
        /// instance because of CustomTitleColumnsAdded. It does nothing in custom-report mode or
        /// when there is no current item row.
        /// </summary>
        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as PickOrderDataSourceItemRow;

            // Checking the flag first in a later print means an instance that already added its
            // titles never adds them again, even if CustomColumnsTitles changed.
            if (row is null || sender is not XRTableRow tableRow || CustomTitleColumnsAdded || _isCustomReport)
            {
                return;
            }

            foreach (var item in CustomColumnsTitles)
            {
                // The width of 65 matches the width passed to
                // ReportTableCellHelper.CreateValuesTableCells in xrMainTable_BeforePrint, so
                // custom titles line up with custom values.
                var tableCell = ReportTableCellHelper.CreateHeaderTableCell(item.Name);
                tableCell.Width = 65;
                tableRow.Cells.Add(tableCell);
            }

            // After appending, the first cell gets only a right border and the last cell none. For
            // example, 10 surviving cells plus 2 custom ones give 12 cells, so index 0 and index
            // 11 are restyled.
            var count = tableRow.Cells.Count;
            if (count > 0)
            {
                var newFirstTableCell = tableRow.Cells[0];
                var newLastTableCell = tableRow.Cells[count - 1];

                newFirstTableCell.Borders = BorderSide.Right;
                newLastTableCell.Borders = BorderSide.None;
            }

            CustomTitleColumnsAdded = true;
        }

        /// <summary>
        /// Adds the value cells for the custom columns to the main table. It returns without
        /// changes when there are no custom titles or the cells were already added.
        /// </summary>
        private void xrMainTable_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRTable mainTable || CustomColumnsAdded || CustomColumnsTitles.Count == 0)
            {
                return;
            }

            // The helper's boolean result becomes CustomColumnsAdded, so a false result leaves the
            // flag clear and the next BeforePrint of the table tries again.
            CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(mainTable, CustomColumnsTitles.Count, 65, 1);
        }

        /// <summary>
        /// Shows this row only for header items. In normal mode it also adds a left border to the
        /// first cell and a right border to the last, using |= so borders already set on those
        /// cells are kept.
        /// </summary>
        private void trHeader_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as PickOrderDataSourceItemRow;

            if (row is null || sender is not XRTableRow tableRow)
            {
                return;
            }

            var count = tableRow.Cells.Count;
            if (count > 0 && !_isCustomReport)
            {
                var newFirstTableCell = tableRow.Cells[0];
                var newLastTableCell = tableRow.Cells[count - 1];

                newFirstTableCell.Borders |= BorderSide.Left;
                newLastTableCell.Borders |= BorderSide.Right;

                tableRow.Visible = row.IsHeader;
            }

            // Runs on every path, including custom mode and a row with no cells, so the header
            // row's visibility always follows row.IsHeader.
            tableRow.Visible = row.IsHeader;
        }

        /// <summary>
        /// Writes the row's custom values into the trailing cells, in order. With 12 cells and 2
        /// values, the first value goes to index 12−2=10, valuesCount drops to 1, and the second
        /// goes to index 11. This relies on the custom cells being the last ones and on there being
        /// no more values than cells.
        /// </summary>
        private void trValues_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as PickOrderDataSourceItemRow;

            if (row is null || sender is not XRTableRow tableRow)
            {
                return;
            }

            var count = tableRow.Cells.Count;

            // A null CustomColumnValues counts as zero, and the loop below is skipped for it.
            var valuesCount = row.CustomColumnValues?.Count ?? 0;

            if (!_isCustomReport && row.CustomColumnValues != null)
            {
                foreach (var value in row.CustomColumnValues)
                {
                    tableRow.Cells[count - valuesCount].Text = value;
                    valuesCount--;
                }
            }

            // The opposite of trHeader's visibility, so each item prints either its header row or
            // its values row, never both.
            tableRow.Visible = !row.IsHeader;
        }

        /// <summary>
        /// Sets padding on the header rich text, with the top padding depending on how the current
        /// row compares with GetPreviousRow().
        /// </summary>
        private void rtHeaderName_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as PickOrderDataSourceItemRow;

            if (row is null || sender is not XRRichText richText)
            {
                return;
            }

            // isPrevRowNull is true when GetPreviousRow() compares equal to the current row under
            // ==.
            bool isPrevRowNull = row == GetPreviousRow();
            if (isPrevRowNull)
            {
                richText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 4, 10, 8);
            }
            else
            {
                richText.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 4, 30, 8);
            }

            // This block sets the final padding on every path. PaddingInfo takes left, right, top,
            // bottom: normal mode uses 5/4 sides with a top of 10 or 30, and custom mode uses 8/8
            // sides with top/bottom of 2/0 or 6/2.
            if (!_isCustomReport)
            {
                richText.Padding = isPrevRowNull ?
                    new(5, 4, 10, 8) :
                    new(5, 4, 30, 8);
            }
            else
            {
                richText.Padding = isPrevRowNull ?
                    new(8, 8, 2, 0) :
                    new(8, 8, 6, 2);
            }
        }

        /// <summary>
        /// Shows the image at a height of 53 only when the row has a non-empty stream, both image
        /// flags are on and the report is not in custom mode. Otherwise the box is hidden, shrunk
        /// to 10 and cleared, so an image from an earlier row is not reused.
        /// </summary>
        private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
        {
            var pickOrderRow = GetCurrentRow() as PickOrderDataSourceItemRow;

            if (pickOrderRow == null)
            {
                return;
            }

            if (pickOrderRow.ImageStream != null && pickOrderRow.ImageStream.Length != 0 && ShowItemImage && FormBuilderFields.ShowItemImageColumn && !_isCustomReport)
            {
                pbItemImage.Height = 53;
                pbItemImage.Visible = true;

                // Rewinds the stream so the image is decoded from its first byte even if the
                // stream was read before, for example when the same row renders again.
                pickOrderRow.ImageStream.Seek(0, System.IO.SeekOrigin.Begin);

                // When the helper returns null, the ImageSource is set to null rather than
                // wrapping a null image.
                var img = ReportImageHelper.FromStreamSafe(pickOrderRow.ImageStream);
                pbItemImage.ImageSource = img != null ? new ImageSource(img) : null;
            }
            else
            {
                pbItemImage.Visible = false;
                pbItemImage.Height = 10;
                pbItemImage.ImageSource = null;
            }
        }

        /// <summary>
        /// Fixes the row-number cell at 34 wide in normal mode; custom-mode layouts keep their own
        /// width.
        /// </summary>
        private void xrTableCellRowNumber_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell cell && !_isCustomReport)
            {
                cell.Width = 34;
            }
        }

        /// <summary>
        /// Sets the image cell to 54 wide on every print, in both modes.
        /// </summary>
        private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell cell)
            {
                cell.Width = 54;
            }
        }

        /// <summary>
        /// Only widens the cell: a 120-wide cell becomes 140, and a 180-wide cell stays at 180.
        /// </summary>
        private void xrTableCellDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell cell &&
                cell.Width < 140)
            {
                cell.Width = 140;
            }
        }

        /// <summary>
        /// Makes a rich text control as wide as its table cell, so it follows cell widths changed
        /// by deletions and the width handlers. The control must sit directly in an XRTableCell,
        /// because the cast result is used without a check.
        /// </summary>
        private void rt_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as PickOrderDataSourceItemRow;

            if (row == null || sender is not XRRichText richText)
            {
                return;
            }

            var parent = richText.Parent as XRTableCell;
            richText.Width = parent.Width;
        }

        /// <summary>
        /// Matches the parent cell width like rt_BeforePrint, and hides the control when both
        /// ItemDescription and Notes are null or empty.
        /// </summary>
        private void rtDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as PickOrderDataSourceItemRow;
            if (row == null)
            {
                return;
            }

            var rt = sender as XRRichText;
            var parent = rt.Parent as XRTableCell;
            rt.Width = parent.Width;

            rt.Visible = !string.IsNullOrEmpty(row.ItemDescription) || !string.IsNullOrEmpty(row.Notes);
        }

        /// <summary>
        /// Sizes the barcode to its cell, picks the module width from that size, and collapses the
        /// barcode for header rows or rows without a barcode value.
        /// </summary>
        private void bcItemBarcode_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as PickOrderDataSourceItemRow;
            if (row == null)
            {
                return;
            }

            var bc = sender as XRBarCode;
            if (bc == null)
            {
                return;
            }

            var parent = bc.Parent as XRTableCell;
            bc.Width = parent.Width;

            // For example, a cell 150 wide uses a module of 1.1, and a cell 151 wide uses 1.25.
            if (parent.Width <= 150)
            {
                bc.Module = 1.1f;
            }
            else
            {
                bc.Module = 1.25f;
            }

            // Height 0 together with Visible false removes the barcode's space, so an empty or
            // header row does not reserve 30 units.
            if (string.IsNullOrEmpty(row.ItemBarcode) || row.IsHeader)
            {
                bc.Visible = false;
                bc.Height = 0;
            }
            else
            {
                bc.Visible = true;
                bc.Height = 30;
            }

            // The text is assigned even when the barcode is hidden, so a hidden barcode still
            // holds the row's value, which may be null.
            bc.Text = row.ItemBarcode;

            // The barcode moves to y=23 when a description is present and to y=10 when it is not,
            // presumably to sit below the rich text in the same cell.
            if (string.IsNullOrEmpty(row.ItemDescription))
            {
                bc.Location = new System.Drawing.Point(0, 10);
            }
            else
            {
                bc.Location = new System.Drawing.Point(0, 23);
            }
        }

        /// <summary>
        /// Matches the routes rich text to its cell width. It has no current-row check, so it runs
        /// even when the data row is not a PickOrderDataSourceItemRow.
        /// </summary>
        private void rtRoutes_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRRichText richText)
            {
                return;
            }

            var parent = richText.Parent as XRTableCell;
            richText.Width = parent.Width;
        }

        /// <summary>
        /// Gets every control and the data source from the named .vsrepx layout by string name, so
        /// a control renamed in that layout must be renamed here too. It then binds the data source
        /// to the item row type.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.PickOrder.PickOrderItemsSubReport.vsrepx");

            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
            xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
            trHeader = initializer.GetControl<XRTableRow>("trHeader");
            trValues = initializer.GetControl<XRTableRow>("trValues");
            tcHeaderNumber = initializer.GetControl<XRTableCell>("tcHeaderNumber");
            tcHeaderImage = initializer.GetControl<XRTableCell>("tcHeaderImage");
            rtHeaderDescription = initializer.GetControl<XRTableCell>("rtHeaderDescription");
            richText1 = initializer.GetControl<XRRichText>("richText1");
            xrTableCellRowNumber = initializer.GetControl<XRTableCell>("xrTableCellRowNumber");
            xrTableCellImage = initializer.GetControl<XRTableCell>("xrTableCellImage");
            xrTableCellItemName = initializer.GetControl<XRTableCell>("xrTableCellItemName");
            xrTableCellBrand = initializer.GetControl<XRTableCell>("xrTableCellBrand");
            xrTableCellManufacturerPartNumber = initializer.GetControl<XRTableCell>("xrTableCellManufacturerPartNumber");
            xrTableCellDescription = initializer.GetControl<XRTableCell>("xrTableCellDescription");
            xrTableCellLocation = initializer.GetControl<XRTableCell>("xrTableCellLocation");
            xrTableCellDefaultPickLocation = initializer.GetControl<XRTableCell>("xrTableCellDefaultPickLocation");
            xrTableCellLotNumber = initializer.GetControl<XRTableCell>("xrTableCellLotNumber");
            xrTableCellExpirationDate = initializer.GetControl<XRTableCell>("xrTableCellExpirationDate");
            xrTableCellShoStatus = initializer.GetControl<XRTableCell>("xrTableCellShoStatus");
            xrTableCellPurchaseOrderNumber = initializer.GetControl<XRTableCell>("xrTableCellPurchaseOrderNumber");
            xrTableCellOrderQty = initializer.GetControl<XRTableCell>("xrTableCellOrderQty");
            xrTableCellPickOrderQty = initializer.GetControl<XRTableCell>("xrTableCellPickOrderQty");
            xrTableCellUom = initializer.GetControl<XRTableCell>("xrTableCellUom");
            xrTableCellAvailQty = initializer.GetControl<XRTableCell>("xrTableCellAvailQty");
            xrTableCellRouteNumber = initializer.GetControl<XRTableCell>("xrTableCellRouteNumber");
            xrTableCellUnitsPerCase = initializer.GetControl<XRTableCell>("xrTableCellUnitsPerCase");
            xrTableCellCases = initializer.GetControl<XRTableCell>("xrTableCellCases");
            xrTableCellCasePerPallet = initializer.GetControl<XRTableCell>("xrTableCellCasePerPallet");
            xrTableCellNumberOfPallets = initializer.GetControl<XRTableCell>("xrTableCellNumberOfPallets");
            xrTableCellPickedQty = initializer.GetControl<XRTableCell>("xrTableCellPickedQty");
            xrTableCellBoxes = initializer.GetControl<XRTableCell>("xrTableCellBoxes");
            xrTableCellPallet = initializer.GetControl<XRTableCell>("xrTableCellPallet");
            pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
            bcItemBarcode = initializer.GetControl<XRBarCode>("bcItemBarcode");
            rtDescription = initializer.GetControl<XRRichText>("rtDescription");
            rtLots = initializer.GetControl<XRRichText>("rtLots");
            rtPickOrderQty = initializer.GetControl<XRRichText>("rtPickOrderQty");
            rtRoutes = initializer.GetControl<XRRichText>("rtRoutes");
            xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
            trTitles = initializer.GetControl<XRTableRow>("trTitles");
            xrTableCellRowNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellRowNumberTitle");
            xrTableCellImageTitle = initializer.GetControl<XRTableCell>("xrTableCellImageTitle");
            xrTableCellItemNameTitle = initializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
            xrTableCellBrandTitle = initializer.GetControl<XRTableCell>("xrTableCellBrandTitle");
            xrTableCellManufacturerPartNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellManufacturerPartNumberTitle");
            xrTableCellDescriptionTitle = initializer.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
            xrTableCellLocationTitle = initializer.GetControl<XRTableCell>("xrTableCellLocationTitle");
            xrTableCellDefaultPickLocationTitle = initializer.GetControl<XRTableCell>("xrTableCellDefaultPickLocationTitle");
            xrTableCellLotNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellLotNumberTitle");
            xrTableCellExpirationDateTitle = initializer.GetControl<XRTableCell>("xrTableCellExpirationDateTitle");
            xrTableCellShoStatusTitle = initializer.GetControl<XRTableCell>("xrTableCellShoStatusTitle");
            xrTableCellPurchaseOrderNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellPurchaseOrderNumberTitle");
            xrTableCellOrderQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellOrderQtyTitle");
            xrTableCellPickOrderQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellPickOrderQtyTitle");
            xrTableCellUomTitle = initializer.GetControl<XRTableCell>("xrTableCellUomTitle");
            xrTableCellAvailQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellAvailQtyTitle");
            xrTableCellRouteNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellRouteNumberTitle");
            xrTableCellUnitsPerCaseTitle = initializer.GetControl<XRTableCell>("xrTableCellUnitsPerCaseTitle");
            xrTableCellCasesTitle = initializer.GetControl<XRTableCell>("xrTableCellCasesTitle");
            xrTableCellCasePerPalletTitle = initializer.GetControl<XRTableCell>("xrTableCellCasePerPalletTitle");
            xrTableCellNumberOfPalletsTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberOfPalletsTitle");
            xrTableCellPickedQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellPickedQtyTitle");
            xrTableCellBoxesTitle = initializer.GetControl<XRTableCell>("xrTableCellBoxesTitle");
            xrTableCellPalletTitle = initializer.GetControl<XRTableCell>("xrTableCellPalletTitle");

            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(PickOrderDataSourceItemRow);
        }
    }
}
