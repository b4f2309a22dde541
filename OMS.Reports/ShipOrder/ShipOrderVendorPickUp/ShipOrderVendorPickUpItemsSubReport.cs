/*
 * Prints the item grid of a vendor pick-up pick list as a DevExpress sub-report, with a separate
 * header table whose columns mirror the item table. OnBeforePrint deletes the UoM,
 * quantity-per-case, cases and image cells from both tables when either this report's own flag or
 * the matching FormBuilderFields switch turns them off. It then attaches per-row and per-cell
 * handlers that run for each data row. Those handlers size the row and picture box by whether the
 * row carries an image, pin the number and image column widths, and style the description cell for
 * header or item rows. The flags and a non-null FormBuilderFields must be set before printing.
 */
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ShipOrderReport;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;

namespace OMS.Reports.ShipOrder.ShipOrderVendorPickUp
{
    /// <summary>
    /// Items sub-report for pick lists.
    /// Column visibility comes from the Hide/Show flags and FormBuilderFields.
    /// </summary>
    public class ShipOrderVendorPickUpItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Each band and control field is bound by name from the embedded layout in
        /// InitializeComponent, so every name there must match a control in that layout.
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRowValue;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellNumber;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellImage;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemName;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescription;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellOrderedQty;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellTotalUnits;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUom;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyPerCase;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCases;
        private DevExpress.XtraReports.UI.XRPictureBox pbItemImage;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellImageTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemNameTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescriptionTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellOrderedQtyTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellTotalUnitsTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUomTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyPerCaseTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCasesTitle;

        /// <summary>
        /// A column prints only when its flag here allows it and the matching FormBuilderFields
        /// switch is on, so either side alone can hide it.
        /// </summary>
        public bool HideUom { get; set; }
        public bool HideQtyPerCase { get; set; }
        public bool HideCases { get; set; }
        public bool ShowItemImage { get; set; }
        /// <summary>
        /// Must be non-null before printing, because OnBeforePrint and the row-height handler read
        /// it with no check.
        /// </summary>
        public ShipOrderVendorPickUpFormBuilderDataSourceRow FormBuilderFields { get; set; }

        public ShipOrderVendorPickUpItemsSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Removes hidden columns from the item and header tables and hooks the row-level handlers.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            // Runs on every print pass, so cells already deleted are asked for again; the
            // handlers below are removed before they are added, so each is attached once.
            base.OnBeforePrint(e);

            // The cell deletions are batched between BeginInit and EndInit on the table.
            xrMainTable.BeginInit();

            // Handle column visibility (removing unused cells)
            foreach (var row in xrMainTable.Rows)
            {
                // Only XRTableRow entries can have cells deleted; any other entry is skipped.
                if (row is not DevExpress.XtraReports.UI.XRTableRow tableRow)
                    continue;

                // Example: with HideUom false but ShowUomColumn false the UoM cell is still
                // removed; it survives only when HideUom is false and ShowUomColumn is true.
                if (HideUom || !FormBuilderFields.ShowUomColumn)
                    tableRow.DeleteCell(xrTableCellUom);

                if (HideQtyPerCase || !FormBuilderFields.ShowQtyPerCaseColumn)
                    tableRow.DeleteCell(xrTableCellQtyPerCase);

                if (HideCases || !FormBuilderFields.ShowNumOfCasesColumn)
                    tableRow.DeleteCell(xrTableCellCases);

                // Always delete image column if disabled so the header aligns correctly 
                if (!ShowItemImage || !FormBuilderFields.ShowImageColumn)
                    tableRow.DeleteCell(xrTableCellImage);
            }

            xrMainTable.EndInit();

            // Mirror cell deletion for the visual Header Table
            xrHeaderTable.BeginInit();
            foreach (var row in xrHeaderTable.Rows)
            {
                if (row is not DevExpress.XtraReports.UI.XRTableRow tableRow)
                    continue;

                // These are the same four conditions as the item table, applied to the title cells
                // so header and data columns stay aligned; a change to one loop must be copied to
                // the other.
                if (HideUom || !FormBuilderFields.ShowUomColumn)
                    tableRow.DeleteCell(xrTableCellUomTitle);

                if (HideQtyPerCase || !FormBuilderFields.ShowQtyPerCaseColumn)
                    tableRow.DeleteCell(xrTableCellQtyPerCaseTitle);

                if (HideCases || !FormBuilderFields.ShowNumOfCasesColumn)
                    tableRow.DeleteCell(xrTableCellCasesTitle);

                if (!ShowItemImage || !FormBuilderFields.ShowImageColumn)
                    tableRow.DeleteCell(xrTableCellImageTitle);
            }
            xrHeaderTable.EndInit();

            // Attach events
            xrTableRowValue.BeforePrint -= xrTableRowValue_BeforePrint;
            xrTableRowValue.BeforePrint += xrTableRowValue_BeforePrint;
            xrTableCellImage.BeforePrint -= xrTableCellImage_BeforePrint;
            xrTableCellImage.BeforePrint += xrTableCellImage_BeforePrint;
            // The title cells share the data cells' width handlers, so header and body columns
            // receive identical widths.
            xrTableCellImageTitle.BeforePrint -= xrTableCellImage_BeforePrint;
            xrTableCellImageTitle.BeforePrint += xrTableCellImage_BeforePrint;
            xrTableCellNumber.BeforePrint -= xrTableCellNumber_BeforePrint;
            xrTableCellNumber.BeforePrint += xrTableCellNumber_BeforePrint;
            xrTableCellNumberTitle.BeforePrint -= xrTableCellNumber_BeforePrint;
            xrTableCellNumberTitle.BeforePrint += xrTableCellNumber_BeforePrint;
            pbItemImage.BeforePrint -= pbItemImage_BeforePrint;
            pbItemImage.BeforePrint += pbItemImage_BeforePrint;
            xrTableCellDescription.BeforePrint -= xrTableCellDescription_BeforePrint;
            xrTableCellDescription.BeforePrint += xrTableCellDescription_BeforePrint;
            this.SetHebrew();
        }

        /// <summary>
        /// Sets each item row's height from the current data row, before the row prints.
        /// </summary>
        private void xrTableRowValue_BeforePrint(object sender, CancelEventArgs e)
        {
            // Rows that are not item data rows keep their designed height.
            if (GetCurrentRow() is not ShipOrderVendorPickUpItemDataSourceRow currentRow) return;

            var row = (DevExpress.XtraReports.UI.XRTableRow)sender;

            // Rows are always compact unless an image is explicitly needed
            if (currentRow.ImageStream != null && currentRow.ImageStream.Length > 0 && !currentRow.IsHeader && ShowItemImage && FormBuilderFields.ShowImageColumn)
            {
                row.Height = 54;  // Room for 50px image
            }
            else
            {
                row.Height = 28;  // Compact single-line row for grid layout
                // Both the row's parent and that parent's parent are shrunk to 28 as well; the
                // null-forgiving operators assume both exist. The tall branch leaves them
                // unchanged.
                row.Parent!.Height = 28;
                row.Parent.Parent!.Height = 28;
            }
        }

        /// <summary>
        /// Runs for both the data image cell and its title cell, resetting the width to 54 on every
        /// print.
        /// </summary>
        private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
        {
            // Force uniform column width to align with header tables
            if (sender is DevExpress.XtraReports.UI.XRTableCell cell)
                cell.Width = 54; // 50px image + 2px margins
        }

        /// <summary>
        /// Shared by the number data cell and its title cell, so both are reset to 34 on every
        /// print.
        /// </summary>
        private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
        {
            // Force uniform column width to align with header tables
            if (sender is DevExpress.XtraReports.UI.XRTableCell cell)
                cell.Width = 34;
        }

        /// <summary>
        /// Loads the current row's image into the picture box. The image branch requires a stream,
        /// a non-header row and ShowItemImage.
        /// </summary>
        private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ShipOrderVendorPickUpItemDataSourceRow currentRow) return;

            var pb = (DevExpress.XtraReports.UI.XRPictureBox)sender;
            if (currentRow.ImageStream != null && !currentRow.IsHeader && ShowItemImage)
            {
                pb.Height = 49; 

                // Reset stream position to the beginning before reading
                currentRow.ImageStream.Seek(0, SeekOrigin.Begin);

                var safeImage = ReportImageHelper.FromStreamSafe(currentRow.ImageStream);
                // A null result from the helper clears the picture rather than leaving the
                // previous row's image in place.
                pbItemImage.ImageSource = safeImage != null ? new DevExpress.XtraPrinting.Drawing.ImageSource(safeImage) : null;
            }
            else
            {
                pb.Height = 10; // Collapse to small padding
                // Clearing here keeps an image from an earlier row from carrying over to a row
                // without one.
                pbItemImage.ImageSource = null;
            }
        }

        /// <summary>
        /// Header rows print bold and item rows print regular, both in 9pt Segoe UI. The top
        /// padding of a header row depends on the row before it.
        /// </summary>
        private void xrTableCellDescription_BeforePrint(object sender, CancelEventArgs e)
        {

            if (GetCurrentRow() is not ShipOrderVendorPickUpItemDataSourceRow currentRow) return;
            
            // This is a reference comparison, true only when the previous row is the very same
            // object as the current one.
            var isSameBundle = (object)currentRow == GetPreviousRow();

            var boldCell = (DevExpress.XtraReports.UI.XRTableCell)sender;
            if (currentRow.IsHeader)
            {
                // PaddingInfo takes left, right, top, bottom. Example: a header whose previous row
                // is a different object gets top padding 30, setting it apart from the items
                // above; otherwise top padding is 10.
                boldCell.Padding = isSameBundle ? new DevExpress.XtraPrinting.PaddingInfo(8, 8, 10, 8) : new DevExpress.XtraPrinting.PaddingInfo(8, 8, 30, 8);
                boldCell.Font = new DevExpress.Drawing.DXFont("Segoe UI", 9f, DevExpress.Drawing.DXFontStyle.Bold, DevExpress.Drawing.DXGraphicsUnit.Point);
            }
            else
            {
                boldCell.Padding = new DevExpress.XtraPrinting.PaddingInfo(8, 8, 10, 8);
                boldCell.Font = new DevExpress.Drawing.DXFont("Segoe UI", 9f, DevExpress.Drawing.DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point);
            }

        }

        /// <summary>
        /// Loads the layout from the embedded .vsrepx resource and then fetches each control by its
        /// name.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ShipOrder.ShipOrderVendorPickUp.ShipOrderVendorPickUpItemsSubReport.vsrepx");
            TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            GroupHeader1 = initializer.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            xrMainTable = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            xrTableRowValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRowValue");
            xrTableCellNumber = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellNumber");
            xrTableCellImage = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellImage");
            xrTableCellItemName = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemName");
            xrTableCellDescription = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescription");
            xrTableCellOrderedQty = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellOrderedQty");
            xrTableCellTotalUnits = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalUnits");
            xrTableCellUom = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUom");
            xrTableCellQtyPerCase = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyPerCase");
            xrTableCellCases = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCases");
            pbItemImage = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbItemImage");
            xrHeaderTable = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            xrTableRow4 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow4");
            xrTableCellNumberTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellNumberTitle");
            xrTableCellImageTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellImageTitle");
            xrTableCellItemNameTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemNameTitle");
            xrTableCellDescriptionTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescriptionTitle");
            xrTableCellOrderedQtyTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellOrderedQtyTitle");
            xrTableCellTotalUnitsTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalUnitsTitle");
            xrTableCellUomTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomTitle");
            xrTableCellQtyPerCaseTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyPerCaseTitle");
            xrTableCellCasesTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCasesTitle");
        }
    }
}
