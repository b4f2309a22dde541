/*
 * Renders the item lines of a bill as a DevExpress sub-report. The rows come from
 * BillDataSourceItemRow records that mix header rows and item rows. OnBeforePrint runs once before
 * printing and does four things: it builds currency-formatted expression bindings, removes table
 * cells the flags switch off, sets the case column titles and attaches width and image handlers.
 * The per-row BeforePrint handlers then read GetCurrentRow() to set padding, fonts, heights,
 * visibility and custom column text. FormBuilderFields and CustomColumnsTitles must be assigned
 * before printing, because both are read without null checks. The two Custom…Added flags make sure
 * the extra columns are appended only once per report instance.
 */
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.BillReport;
using OMS.Shared.Common.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace OMS.Reports.Bill
{
    public class BillItemsSubReport : DevExpress.XtraReports.UI.XtraReport, IItemConfigurableReport
    {
        #region Controls

        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow trHeader;
        private XRTableRow trValues;
        private XRTableCell tcHeaderNumber;
        private XRTableCell tcHeaderImage;
        private XRTableCell tcHeaderName;
        private XRRichText rtHeaderDescription;
        private XRTableCell xrTableCellNumber;
        private XRTableCell xrTableCellImage;
        private XRTableCell xrTableCellItemName;
        private XRTableCell xrTableCellDescription;
        private XRTableCell xrTableCellQty;
        private XRTableCell xrTableCellUom;
        private XRTableCell xrTableCellQtyPerCarton;
        private XRTableCell xrTableCellNumberOfCartons;
        private XRTableCell xrTableCellUnitCost;
        private XRTableCell xrTableCellAmount;
        private XRPictureBox pbItemImage;
        private XRRichText rtItemName;
        private XRRichText rtDescription;
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableCellNumberTitle;
        private XRTableCell xrTableCellImageTitle;
        private XRTableCell xrTableCellItemNameTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellQtyTitle;
        private XRTableCell xrTableCellUomTitle;
        private XRTableCell xrTableCellQtyPerCartonTitle;
        private XRTableCell xrTableCellNumberOfCartonsTitle;
        private XRTableCell xrTableCellUnitCostTitle;
        private XRTableCell xrTableCellAmountTitle;

        #endregion

        public BillItemsSubReport()
        {
            this.InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Layout switches read in OnBeforePrint: HideItemName and HideUom drop those columns, and
        /// ShowItemImage false drops the image columns. UseCases false drops both case columns
        /// whatever the form builder settings say.
        /// </summary>
        public bool HideItemName { get; set; }
        public bool HideUom { get; set; }
        public bool UseCases { get; set; }
        public bool ShowItemImage { get; set; }

        /// <summary>
        /// Backing field for CurrencySymbol; null, empty or whitespace values make the getter fall
        /// back to "$".
        /// </summary>
        private string _currencySymbol;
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
            set
            {
                _currencySymbol = value;
            }
        }

        /// <summary>
        /// Supplies the case column titles and whether each case column is shown; it is
        /// dereferenced unconditionally in OnBeforePrint.
        /// </summary>
        public ItemPackagingFormBuilderDataSourceRow FormBuilderFields { get; set; }

        /// <summary>
        /// One extra column is appended per entry in both the title row and the value row, each 75
        /// wide.
        /// </summary>
        public List<NameDto> CustomColumnsTitles { get; set; }
        /// <summary>
        /// Set once the custom title cells or value cells have been appended, so later BeforePrint
        /// calls do not add them again.
        /// </summary>
        public bool CustomTitleColumnsAdded { get; set; }
        public bool CustomColumnsAdded { get; set; }
        #endregion

        #region Reporting Methods

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // The format string is spliced into the expression text, so the unit cost prints with
            // the currency symbol through FormatString.
            var rateFormat = RoundHelper.CreateRateWithCurrencySymbolStringFormat(CurrencySymbol);

            // Unit cost prints blank on header rows and when ItemCost is null.
            this.xrTableCellUnitCost.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([ItemCost]) || [IsHeader], '', FormatString('{rateFormat}', [ItemCost]))")});

            var totalFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(CurrencySymbol);

            // Amount prints blank when ShowGroupsItemMode is 1, on header rows, or when Amount is
            // null; otherwise it uses the total format.
            this.xrTableCellAmount.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", $"Iif([ShowGroupsItemMode] = 1 || [IsHeader], '', Iif(IsNull([Amount]), '', FormatString('{totalFormat}', [Amount])))")});

            // Every row of the main table is asked to delete each switched-off cell, inside
            // BeginInit/EndInit so the table lays out once after all deletions.
            this.xrMainTable.BeginInit();
            foreach (var column in this.xrMainTable.Rows)
            {
                if (column is XRTableRow row)
                {
                    if (this.HideItemName == true)
                    {
                        row.DeleteCell(this.xrTableCellItemName);
                    }

                    if (this.HideUom == true)
                    {
                        row.DeleteCell(this.xrTableCellUom);
                    }

                    if (this.ShowItemImage == false)
                    {
                        row.DeleteCell(this.xrTableCellImage);
                        // The header-row image cell goes with the value-row image cell so header
                        // and value rows keep the same column count.
                        row.DeleteCell(this.tcHeaderImage);
                    }

                    // Case columns need both UseCases and the matching form builder flag; if
                    // either is false the column is removed.
                    if (this.UseCases == false || this.FormBuilderFields.ShowQtyPerCaseColumn == false)
                    {
                        row.DeleteCell(this.xrTableCellQtyPerCarton);
                    }

                    if (this.UseCases == false || this.FormBuilderFields.ShowNumOfCasesColumn == false)
                    {
                        row.DeleteCell(this.xrTableCellNumberOfCartons);
                    }
                }
            }
            this.xrMainTable.EndInit();

            this.xrHeaderTable.BeginInit();
            // Titles for the case columns come from the form builder settings and are set before
            // the hidden ones are deleted.
            this.xrTableCellQtyPerCartonTitle.Text = this.FormBuilderFields.QtyPerCaseName;
            this.xrTableCellNumberOfCartonsTitle.Text = this.FormBuilderFields.NumOfCasesName;
            // Mirrors the main-table deletions with the same conditions so the title cells stay
            // aligned with the value columns.
            foreach (var column in this.xrHeaderTable.Rows)
            {
                if (column is XRTableRow row)
                {
                    if (this.HideItemName == true)
                    {
                        row.DeleteCell(this.xrTableCellItemNameTitle);
                    }

                    if (this.HideUom == true)
                    {
                        row.DeleteCell(this.xrTableCellUomTitle);
                    }

                    if (this.ShowItemImage == false)
                    {
                        row.DeleteCell(this.xrTableCellImageTitle);
                    }

                    if (this.UseCases == false || this.FormBuilderFields.ShowQtyPerCaseColumn == false)
                    {
                        row.DeleteCell(this.xrTableCellQtyPerCartonTitle);
                    }

                    if (this.UseCases == false || this.FormBuilderFields.ShowNumOfCasesColumn == false)
                    {
                        row.DeleteCell(this.xrTableCellNumberOfCartonsTitle);
                    }
                }
            }
            this.xrHeaderTable.EndInit();

            // The same width handlers are shared by title, header and value cells, so the image
            // and number columns get identical widths in every row.
            this.xrTableCellImage.BeforePrint += this.xrTableCellImage_BeforePrint;
            this.xrTableCellImageTitle.BeforePrint += this.xrTableCellImage_BeforePrint;
            this.tcHeaderImage.BeforePrint += xrTableCellImage_BeforePrint;
            this.xrTableCellNumber.BeforePrint += this.xrTableCellNumber_BeforePrint;
            this.xrTableCellNumberTitle.BeforePrint += this.xrTableCellNumber_BeforePrint;
            this.tcHeaderNumber.BeforePrint += this.xrTableCellNumber_BeforePrint;
            this.pbItemImage.BeforePrint += this.pbItemImage_BeforePrint;

            ///Set Hebrew support
            this.SetHebrew();
        }

        /// <summary>
        /// Forces any image column cell to width 54 each time it prints.
        /// </summary>
        private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell imageCell)
            {
                imageCell.Width = 54;
            }
        }
        /// <summary>
        /// Forces any number column cell to width 34 each time it prints.
        /// </summary>
        private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell imageCell)
            {
                imageCell.Width = 34;
            }
        }

        /// <summary>
        /// Shows the row's image at height 49 only for non-header rows with an image stream while
        /// ShowItemImage is on. In every other case the picture shrinks to 10 and is cleared.
        /// </summary>
        private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as BillDataSourceItemRow;
            if (row == null)
            {
                return;
            }

            var label = sender as XRPictureBox;
            if (row.ImageStream != null && !row.IsHeader && this.ShowItemImage)
            {
                label.Height = 49;
                // Rewinds the stream before decoding, since an earlier read would leave the
                // position at the end.
                row.ImageStream.Position = 0;
                // A null result means the stream could not be read as an image, and the picture is
                // then left empty rather than keeping the previous row's image.
                DXImage image = ReportImageHelper.FromStreamSafe(row.ImageStream);
                if (image != null)
                {
                    this.pbItemImage.ImageSource = new ImageSource(image);
                }
                else
                {
                    this.pbItemImage.ImageSource = null;
                }
            }
            else
            {
                this.pbItemImage.Height = 10;
                this.pbItemImage.ImageSource = null;
            }
        }

        private void xrTableCellDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as BillDataSourceItemRow;
            // True when GetPreviousRow returns the same row as the current one. Header rows then
            // get top padding 10 instead of the 30 that separates them from the lines above.
            bool isFirstRow = row == this.GetPreviousRow();
            if (row == null)
            {
                return;
            }

            var label = sender as XRTableCell;
            if (row.IsHeader)
            {
                if (isFirstRow == true)
                {
                    label.Padding = new PaddingInfo(8, 8, 10, 8);
                }
                else
                {
                    label.Padding = new PaddingInfo(8, 8, 30, 8);
                }
                // Header rows print bold, item rows regular, both Segoe UI 9pt, so the font is
                // reset on every row.
                label.Font = new DXFont("Segoe UI", 9F, DXFontStyle.Bold, DevExpress.Drawing.DXGraphicsUnit.Point);
            }
            else
            {
                label.Padding = new PaddingInfo(8, 8, 10, 8);
                label.Font = new DXFont("Segoe UI", 9F, DXFontStyle.Regular, DevExpress.Drawing.DXGraphicsUnit.Point);
            }
        }

        private void rtItemName_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as BillDataSourceItemRow;
            if (row == null)
            {
                return;
            }

            var rt = sender as XRRichText;
            if (rt == null)
            {
                return;
            }
            var cell = rt.Parent as XRTableCell;

            // The rich text is stretched to its cell width, which may have changed after columns
            // were deleted.
            rt.Width = cell.Width;
            if (row.IsGroupChild)
            {
                // Group child rows get left padding 14 instead of 8, so they print indented under
                // their group header.
                rt.Padding = new PaddingInfo(14, 8, 10, 8);
            }
            else
            {
                rt.Padding = new PaddingInfo(8, 8, 10, 8);
            }

            // Item names are hidden on header rows.
            rt.Visible = !row.IsHeader;
        }

        /// <summary>
        /// Appends one 75-wide header cell per custom column title on the first call only. It then
        /// strips all borders from whatever cell ends up last, which is the row's original last
        /// cell when there are no custom titles.
        /// </summary>
        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as BillDataSourceItemRow;
            var trTitles = sender as XRTableRow;
            if (row == null || trTitles == null || CustomTitleColumnsAdded == true)
            {
                return;
            }

            foreach (var title in CustomColumnsTitles)
            {
                var cell = ReportTableCellHelper.CreateHeaderTableCell(title.Name);
                cell.Width = 75;
                trTitles.Cells.Add(cell);
            }

            int nrOcells = trTitles.Cells.Count;
            trTitles.Cells[nrOcells - 1].Borders = BorderSide.None;
            CustomTitleColumnsAdded = true;
        }

        /// <summary>
        /// Adds the value cells for the custom columns once. The flag stays false if the helper
        /// returns false, so a later call can try again.
        /// </summary>
        private void xrMainTable_BeforePrint(object sender, CancelEventArgs e)
        {
            var mainTable = sender as XRTable;
            if (mainTable == null || CustomColumnsAdded == true || CustomColumnsTitles.Count == 0)
            {
                return;
            }

            CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(mainTable, CustomColumnsTitles.Count, 75, 1);
        }

        /// <summary>
        /// Adds a right border to the last cell while keeping its other borders, and shows this row
        /// only for header rows.
        /// </summary>
        private void trHeader_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as BillDataSourceItemRow;
            var trTitles = sender as XRTableRow;
            if (row == null || trTitles == null)
            {
                return;
            }

            int nrOcells = trTitles.Cells.Count;
            var borderCell = trTitles.Cells[nrOcells - 1];
            borderCell.Borders |= BorderSide.Right;

            trTitles.Visible = row.IsHeader;
        }

        private void trValues_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as BillDataSourceItemRow;
            var trValues = sender as XRTableRow;
            if (row == null || trValues == null)
            {
                return;
            }

            // Custom values fill the last cells in order. With 5 cells and 2 values, the first
            // goes to index 3 and the second to index 4.
            int nrOcells = trValues.Cells.Count;
            int nrOcustomvalues = row.CustomColumnValues.Count;
            foreach (string customValue in row.CustomColumnValues)
            {
                trValues.Cells[nrOcells - nrOcustomvalues].Text = customValue;
                nrOcustomvalues -= 1;
            }

            // Rows with a non-empty image stream grow to 54 to fit the picture.
            if (row.ImageStream != null && row.ImageStream.Length != 0 && row.IsHeader == false && this.ShowItemImage)
            {
                trValues.Height = 54;
            }
            else
            {
                // Without an image, the row, its table and that table's parent all shrink to 28 so
                // no blank space is left from an earlier taller row.
                trValues.Height = 28;
                trValues.Parent.Height = 28;
                trValues.Parent.Parent.Height = 28;
            }

            // Value rows are hidden for header rows, the reverse of trHeader.
            trValues.Visible = !row.IsHeader;
        }

        /// <summary>
        /// Uses the same current-versus-previous row test as the description cell: top padding 10
        /// when they match and 30 otherwise, with left padding 9.
        /// </summary>
        private void rtHeaderName_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as BillDataSourceItemRow;
            var rt = sender as XRRichText;
            if (row == null || rt == null)
            {
                return;
            }

            if (row == this.GetPreviousRow())
            {
                rt.Padding = new PaddingInfo(9, 8, 10, 8);
            }
            else
            {
                rt.Padding = new PaddingInfo(9, 8, 30, 8);
            }
        }

        private void rtDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as BillDataSourceItemRow;
            if (row == null)
            {
                return;
            }

            XRRichText rtDescription = sender as XRRichText;
            XRTableCell rtParent = rtDescription.Parent as XRTableCell;

            rtDescription.Width = rtParent.Width;
            // The description block shows only when the row has an item description or an order
            // note; with both empty it is hidden.
            rtDescription.Visible = !string.IsNullOrEmpty(row.ItemDescription) || !string.IsNullOrEmpty(row.OrderNote);
        }
        #endregion

        #region Designer

        /// <summary>
        /// Loads the layout from the embedded vsrepx resource and looks up each control by name, so
        /// these names must match the control names in that layout.
        /// </summary>
        private void InitializeComponent()
        {
            var reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Bill.BillItemsSubReport.vsrepx");
            this.TopMargin = reportInitializer.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = reportInitializer.GetControl<BottomMarginBand>("BottomMargin");
            this.Detail = reportInitializer.GetControl<DetailBand>("Detail");
            this.GroupHeader1 = reportInitializer.GetControl<GroupHeaderBand>("GroupHeader1");
            this.xrMainTable = reportInitializer.GetControl<XRTable>("xrMainTable");
            this.trHeader = reportInitializer.GetControl<XRTableRow>("trHeader");
            this.trValues = reportInitializer.GetControl<XRTableRow>("trValues");
            this.tcHeaderNumber = reportInitializer.GetControl<XRTableCell>("tcHeaderNumber");
            this.tcHeaderImage = reportInitializer.GetControl<XRTableCell>("tcHeaderImage");
            this.tcHeaderName = reportInitializer.GetControl<XRTableCell>("tcHeaderName");
            this.rtHeaderDescription = reportInitializer.GetControl<XRRichText>("rtHeaderDescription");
            this.xrTableCellNumber = reportInitializer.GetControl<XRTableCell>("xrTableCellNumber");
            this.xrTableCellImage = reportInitializer.GetControl<XRTableCell>("xrTableCellImage");
            this.xrTableCellItemName = reportInitializer.GetControl<XRTableCell>("xrTableCellItemName");
            this.xrTableCellDescription = reportInitializer.GetControl<XRTableCell>("xrTableCellDescription");
            this.xrTableCellQty = reportInitializer.GetControl<XRTableCell>("xrTableCellQty");
            this.xrTableCellUom = reportInitializer.GetControl<XRTableCell>("xrTableCellUom");
            this.xrTableCellQtyPerCarton = reportInitializer.GetControl<XRTableCell>("xrTableCellQtyPerCarton");
            this.xrTableCellNumberOfCartons = reportInitializer.GetControl<XRTableCell>("xrTableCellNumberOfCartons");
            this.xrTableCellUnitCost = reportInitializer.GetControl<XRTableCell>("xrTableCellUnitCost");
            this.xrTableCellAmount = reportInitializer.GetControl<XRTableCell>("xrTableCellAmount");
            this.pbItemImage = reportInitializer.GetControl<XRPictureBox>("pbItemImage");
            this.rtItemName = reportInitializer.GetControl<XRRichText>("rtItemName");
            this.rtDescription = reportInitializer.GetControl<XRRichText>("rtDescription");
            this.xrHeaderTable = reportInitializer.GetControl<XRTable>("xrHeaderTable");
            this.trTitles = reportInitializer.GetControl<XRTableRow>("trTitles");
            this.xrTableCellNumberTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellNumberTitle");
            this.xrTableCellImageTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellImageTitle");
            this.xrTableCellItemNameTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
            this.xrTableCellDescriptionTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
            this.xrTableCellQtyTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellQtyTitle");
            this.xrTableCellUomTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellUomTitle");
            this.xrTableCellQtyPerCartonTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellQtyPerCartonTitle");
            this.xrTableCellNumberOfCartonsTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellNumberOfCartonsTitle");
            this.xrTableCellUnitCostTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellUnitCostTitle");
            this.xrTableCellAmountTitle = reportInitializer.GetControl<XRTableCell>("xrTableCellAmountTitle");
        }

        #endregion
    }
}
