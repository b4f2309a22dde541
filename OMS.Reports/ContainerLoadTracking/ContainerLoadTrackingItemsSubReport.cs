/*
 * Prints the item rows of a container load tracking report as a header table over a value table,
 * one value row per ContainerLoadTrackingDataSourceItemRow. The caller sets the Hide/Show flags,
 * FormBuilderFields and CustomColumnsTitles before printing, and both FormBuilderFields and
 * CustomColumnsTitles must be non-null when the handlers read them. OnBeforePrint removes the same
 * optional columns from the header and value rows, takes the two packaging titles from
 * FormBuilderFields, and attaches the width and image handlers. Per-row handlers add custom
 * columns at the right end once per instance, guarded by the two *Added flags. They then fill
 * those columns from each row's CustomColumnValues and size rows and images by whether the item
 * has an image.
 */
namespace OMS.Reports.ContainerLoadTracking
{
    using DevExpress.XtraReports.UI;
    using OMS.Reports.Core;
    using OMS.Reports.Core.Extensions;
    using OMS.Reports.Core.Helpers;
    using OMS.Reports.DataSources;
    using OMS.Reports.DataSources.ContainerLoadTrackingReport;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Represents the items' part of the <see cref="ContainerLoadTrackingReport"/>.
    /// </summary>
    public class ContainerLoadTrackingItemsSubReport : DevExpress.XtraReports.UI.XtraReport, IItemConfigurableReport
    {
        /// <summary>
        /// Every control field is looked up by name in InitializeComponent, so renaming a field or
        /// a layout control breaks that lookup.
        /// </summary>
        private TopMarginBand topMarginBand1;
        private DetailBand Detail;
        private BottomMarginBand bottomMarginBand1;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow trValues;
        private XRTableCell xrTableCellNumber;
        private XRTableCell xrTableCellPoVendor;
        private XRTableCell xrTableCellImage;
        private XRTableCell xrTableCellItemName;
        private XRTableCell xrTableCellMpNumber;
        private XRTableCell xrTableCellDescription;
        private XRTableCell xrTableCellSltQty;
        private XRTableCell xrTableCellQtyPerCase;
        private XRTableCell xrTableCellNumberOfCartons;
        private XRTableCell xrTableCellCbm;
        private XRTableCell xrTableCellReceiveQty;
        private XRTableCell xrTableCellUom;
        private XRPictureBox pbItemImage;
        private XRRichText rtDescription;
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableCellNumberTitle;
        private XRTableCell xrTableCellPoVendorTitle;
        private XRTableCell xrTableCellImageTitle;
        private XRTableCell xrTableCellItemNameTitle;
        private XRTableCell xrTableCellMpNumberTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellSltQtyTitle;
        private XRTableCell xrTableCellQtyPerCaseTitle;
        private XRTableCell xrTableCellNumberOfCartonsTitle;
        private XRTableCell xrTableCellCbmTitle;
        private XRTableCell xrTableCellReceiceQtyTitle;
        private XRTableCell xrTableCellUomTitle;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerLoadTrackingItemsSubReport"/> class.
        /// </summary>
        public ContainerLoadTrackingItemsSubReport()
        {
            // Loads the layout and binds every control field, so it must run before any handler or
            // property touches a control.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide the UOM-related fields.
        /// </summary>
        public bool HideUom { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to hide the item name-related fields.
        /// </summary>
        public bool HideItemName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to hide the manufacturer part number-related fields.
        /// </summary>
        public bool HideMpNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use cases or cartons.
        /// </summary>
        public bool UseCases { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this report has item images exist in it.
        /// </summary>
        public bool ShowItemImage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the PO/ASN Vendor column should be displayed.
        /// </summary>
        public bool HideVendor { get; set; }

        /// <summary>
        /// Gets or sets configuration about Item Packaging Form Builder fields.
        /// </summary>
        public ItemPackagingFormBuilderDataSourceRow FormBuilderFields { get; set; }

        /// <summary>
        /// Gets or sets the list of custom column names.
        /// </summary>
        public List<OMS.Models.Shared.Base.NameDto> CustomColumnsTitles { get; set; }

        /// <summary>
        /// Gets or sets flag for if the titles for the custom columns added to the report.
        /// </summary>
        public bool CustomTitleColumnsAdded { get; set; }

        /// <summary>
        /// Gets or sets flag for if the custom columns added to the report.
        /// </summary>
        public bool CustomColumnsAdded { get; set; }

        /// <inheritdoc/>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            // The base handler runs first, before any table in this report is changed.
            base.OnBeforePrint(e);

            // BeginInit and EndInit bracket the cell deletions so the table applies the layout
            // change once, after all removals.
            this.xrMainTable.BeginInit();
            foreach (var row in this.xrMainTable.Rows)
            {
                var xrRow = row as XRTableRow;
                if (xrRow != null)
                {
                    // Each flag removes one column from every row of the table, and the header
                    // block below removes the matching title cell. The two blocks must stay in
                    // step or titles drift off their values.
                    if (this.HideUom)
                    {
                        xrRow.DeleteCell(this.xrTableCellUom);
                    }

                    if (this.HideItemName)
                    {
                        xrRow.DeleteCell(this.xrTableCellItemName);
                    }

                    if (this.HideMpNumber)
                    {
                        xrRow.DeleteCell(this.xrTableCellMpNumber);
                    }

                    // The quantity-per-case column survives only when cases are used and the form
                    // builder shows it. For example, with UseCases true and ShowQtyPerCaseColumn
                    // false, the cell is removed.
                    if (!this.UseCases || !this.FormBuilderFields.ShowQtyPerCaseColumn)
                    {
                        xrRow.DeleteCell(this.xrTableCellQtyPerCase);
                    }

                    // Number of cartons follows the same rule with ShowNumOfCasesColumn, so
                    // UseCases false removes both packaging columns whatever the form builder
                    // says.
                    if (!this.UseCases || !this.FormBuilderFields.ShowNumOfCasesColumn)
                    {
                        xrRow.DeleteCell(this.xrTableCellNumberOfCartons);
                    }

                    // The image column is removed when ShowItemImage is false. This is the reverse
                    // sense of the Hide* flags.
                    if (!this.ShowItemImage)
                    {
                        xrRow.DeleteCell(this.xrTableCellImage);
                    }

                    if (this.HideVendor)
                    {
                        xrRow.DeleteCell(this.xrTableCellPoVendor);
                    }
                }
            }

            this.xrMainTable.EndInit();

            this.xrHeaderTable.BeginInit();

            // The packaging column titles come from the form builder names rather than fixed text,
            // so the header matches the configured packaging labels.
            this.xrTableCellQtyPerCaseTitle.Text = this.FormBuilderFields.QtyPerCaseName;
            this.xrTableCellNumberOfCartonsTitle.Text = this.FormBuilderFields.NumOfCasesName;

            // Mirrors the value-table deletions on the header table with the same conditions in
            // the same order.
            foreach (var row in this.xrHeaderTable.Rows)
            {
                var xrRow = row as XRTableRow;
                if (xrRow != null)
                {
                    if (this.HideUom)
                    {
                        xrRow.DeleteCell(this.xrTableCellUomTitle);
                    }

                    if (this.HideItemName)
                    {
                        xrRow.DeleteCell(this.xrTableCellItemNameTitle);
                    }

                    if (this.HideMpNumber)
                    {
                        xrRow.DeleteCell(this.xrTableCellMpNumberTitle);
                    }

                    if (!this.UseCases || !this.FormBuilderFields.ShowQtyPerCaseColumn)
                    {
                        xrRow.DeleteCell(this.xrTableCellQtyPerCaseTitle);
                    }

                    if (!this.UseCases || !this.FormBuilderFields.ShowNumOfCasesColumn)
                    {
                        xrRow.DeleteCell(this.xrTableCellNumberOfCartonsTitle);
                    }

                    if (!this.ShowItemImage)
                    {
                        xrRow.DeleteCell(this.xrTableCellImageTitle);
                    }

                    if (this.HideVendor)
                    {
                        xrRow.DeleteCell(this.xrTableCellPoVendorTitle);
                    }
                }
            }

            this.xrHeaderTable.EndInit();

            // The handlers are reattached on every print of this report, so each stays attached once. Fixed widths keep the image
            // column at 54 and the number column at 34 after other cells are removed.
            this.xrTableCellImage.BeforePrint -= this.xrTableCellImage_BeforePrint;
            this.xrTableCellImage.BeforePrint += this.xrTableCellImage_BeforePrint;
            this.xrTableCellImageTitle.BeforePrint -= this.xrTableCellImage_BeforePrint;
            this.xrTableCellImageTitle.BeforePrint += this.xrTableCellImage_BeforePrint;

            this.xrTableCellNumber.BeforePrint -= this.xrTableCellNumber_BeforePrint;
            this.xrTableCellNumber.BeforePrint += this.xrTableCellNumber_BeforePrint;
            this.xrTableCellNumberTitle.BeforePrint -= this.xrTableCellNumber_BeforePrint;
            this.xrTableCellNumberTitle.BeforePrint += this.xrTableCellNumber_BeforePrint;

            this.pbItemImage.BeforePrint -= this.pbItemImage_BeforePrint;
            this.pbItemImage.BeforePrint += this.pbItemImage_BeforePrint;
            this.SetHebrew();
        }

        /// <summary>
        /// Runs on each print of the cell and resets its width to 54 for both the image value cell
        /// and its title.
        /// </summary>
        private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
        {
            var xrTableCell = sender as XRTableCell;
            if (xrTableCell != null)
            {
                xrTableCell.Width = 54;
            }
        }

        /// <summary>
        /// Holds the number column and its title at a width of 34 each time they print.
        /// </summary>
        private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
        {
            var xrTableCell = sender as XRTableCell;
            if (xrTableCell != null)
            {
                xrTableCell.Width = 34;
            }
        }

        /// <summary>
        /// Loads the current item's image into the picture box, or collapses the box to a height of
        /// 10 when there is nothing to show. Rows that are not item rows leave the box untouched.
        /// </summary>
        private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
        {
            if (this.GetCurrentRow() is not ContainerLoadTrackingDataSourceItemRow row)
            {
                return;
            }

            var picRef = sender as XRPictureBox;

            if (row.ImageStream != null && this.ShowItemImage)
            {
                picRef.Height = 49;
                // The stream is rewound because its position may have been left at the end by an
                // earlier read of the same row. Without this the image reader would start
                // mid-stream.
                row.ImageStream.Seek(0, SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(row.ImageStream);
                // A null result from FromStreamSafe clears the picture instead of wrapping null in
                // an ImageSource.
                this.pbItemImage.ImageSource = image == null ? null : new DevExpress.XtraPrinting.Drawing.ImageSource(image);
            }
            else
            {
                this.pbItemImage.Height = 10;
                this.pbItemImage.ImageSource = null;
            }
        }

        /// <summary>
        /// Appends one header cell of width 68 per custom column title after the built-in titles.
        /// It does this at most once per report instance, and only once an item row is current.
        /// </summary>
        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as ContainerLoadTrackingDataSourceItemRow;
            var trTitles = sender as XRTableRow;

            if (row != null && trTitles != null && !this.CustomTitleColumnsAdded)
            {
                foreach (var customColumn in this.CustomColumnsTitles)
                {
                    var xrLabel = ReportTableCellHelper.CreateHeaderTableCell(customColumn.Name);
                    xrLabel.Width = 68;
                    trTitles.Cells.Add(xrLabel);
                }

                // Removes the borders of the rightmost header cell. For example, 9 built-in cells
                // plus 3 custom titles give 12 cells, so index 11 loses its borders. With no
                // custom titles, the last built-in cell does.
                var cellCount = trTitles.Cells.Count;
                trTitles.Cells[cellCount - 1].Borders = DevExpress.XtraPrinting.BorderSide.None;
                this.CustomTitleColumnsAdded = true;
            }
        }

        /// <summary>
        /// Adds value cells matching the custom title count, each of width 68. The flag takes the
        /// helper's result, so a false return lets a later print try again. With no titles, nothing
        /// is added and the flag stays false.
        /// </summary>
        private void xrMainTable_BeforePrint(object sender, CancelEventArgs e)
        {
            var xrMainTable = sender as XRTable;

            if (xrMainTable != null && !this.CustomColumnsAdded && this.CustomColumnsTitles.Count > 0)
            {
                this.CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(xrMainTable, this.CustomColumnsTitles.Count, 68, 0);
            }
        }

        /// <summary>
        /// Writes custom column values into the last cells of the value row and sets the row height
        /// for the current item.
        /// </summary>
        private void trValues_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as ContainerLoadTrackingDataSourceItemRow;
            var trValues = sender as XRTableRow;

            if (row == null || trValues == null)
            {
                return;
            }

            // Values fill the trailing cells left to right. With 12 cells and 3 values, the first
            // value goes to index 9, then 10, then 11. This relies on the value count not
            // exceeding the cell count and on values being in the same order as the titles.
            var tableCellCount = trValues.Cells.Count;
            var customColumnValuesCount = row.CustomColumnValues.Count;
            foreach (var customColumnValue in row.CustomColumnValues)
            {
                trValues.Cells[tableCellCount - customColumnValuesCount].Text = customColumnValue;
                customColumnValuesCount--;
            }

            // A non-empty image on a non-header row gives a height of 54 when images are shown.
            // Otherwise the row, its table and the table's parent all shrink to 28, so rows
            // without images stay compact.
            if (row.ImageStream != null && row.ImageStream.Length > 0 && !row.IsHeader && this.ShowItemImage)
            {
                trValues.Height = 54;
            }
            else
            {
                trValues.Height = 28;
                trValues.Parent.Height = 28;
                trValues.Parent.Parent.Height = 28;
            }
        }

        /// <summary>
        /// Sizes the rich-text description to its cell, because earlier column removals can change
        /// the cell width. It hides the control when both Description and Notes are empty; non-item
        /// rows are skipped.
        /// </summary>
        private void rtDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            if (this.GetCurrentRow() is not ContainerLoadTrackingDataSourceItemRow row)
            {
                return;
            }

            var rtDescription = sender as XRRichText;
            var description = rtDescription.Parent as XRTableCell;
            rtDescription.Width = description.Width;
            rtDescription.Visible = !string.IsNullOrEmpty(row.Description) || !string.IsNullOrEmpty(row.Notes);
        }

        /// <summary>
        /// Builds the report from the embedded layout resource, fetching each control and the data
        /// source by its layout name. The data source is typed to
        /// ContainerLoadTrackingDataSourceItemRow, which is what GetCurrentRow returns in the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ContainerLoadTracking.ContainerLoadTrackingItemsSubReport.vsrepx");
            this.topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            this.Detail = initializer.GetControl<DetailBand>("Detail");
            this.bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            this.GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
            this.xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
            this.trValues = initializer.GetControl<XRTableRow>("trValues");
            this.xrTableCellNumber = initializer.GetControl<XRTableCell>("xrTableCellNumber");
            this.xrTableCellPoVendor = initializer.GetControl<XRTableCell>("xrTableCellPoVendor");
            this.xrTableCellImage = initializer.GetControl<XRTableCell>("xrTableCellImage");
            this.xrTableCellItemName = initializer.GetControl<XRTableCell>("xrTableCellItemName");
            this.xrTableCellMpNumber = initializer.GetControl<XRTableCell>("xrTableCellMpNumber");
            this.xrTableCellDescription = initializer.GetControl<XRTableCell>("xrTableCellDescription");
            this.xrTableCellSltQty = initializer.GetControl<XRTableCell>("xrTableCellSltQty");
            this.xrTableCellQtyPerCase = initializer.GetControl<XRTableCell>("xrTableCellQtyPerCase");
            this.xrTableCellNumberOfCartons = initializer.GetControl<XRTableCell>("xrTableCellNumberOfCartons");
            this.xrTableCellCbm = initializer.GetControl<XRTableCell>("xrTableCellCbm");
            this.xrTableCellReceiveQty = initializer.GetControl<XRTableCell>("xrTableCellReceiveQty");
            this.xrTableCellUom = initializer.GetControl<XRTableCell>("xrTableCellUom");
            this.pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
            this.rtDescription = initializer.GetControl<XRRichText>("rtDescription");
            this.xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
            this.trTitles = initializer.GetControl<XRTableRow>("trTitles");
            this.xrTableCellNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberTitle");
            this.xrTableCellPoVendorTitle = initializer.GetControl<XRTableCell>("xrTableCellPoVendorTitle");
            this.xrTableCellImageTitle = initializer.GetControl<XRTableCell>("xrTableCellImageTitle");
            this.xrTableCellItemNameTitle = initializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
            this.xrTableCellMpNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellMpNumberTitle");
            this.xrTableCellDescriptionTitle = initializer.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
            this.xrTableCellSltQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellSltQtyTitle");
            this.xrTableCellQtyPerCaseTitle = initializer.GetControl<XRTableCell>("xrTableCellQtyPerCaseTitle");
            this.xrTableCellNumberOfCartonsTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberOfCartonsTitle");
            this.xrTableCellCbmTitle = initializer.GetControl<XRTableCell>("xrTableCellCbmTitle");
            this.xrTableCellReceiceQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellReceiceQtyTitle");
            this.xrTableCellUomTitle = initializer.GetControl<XRTableCell>("xrTableCellUomTitle");
            this.objectDataSource1 = initializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            this.objectDataSource1.DataSource = typeof(ContainerLoadTrackingDataSourceItemRow);
        }
    }
}
