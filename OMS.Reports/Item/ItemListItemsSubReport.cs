/*
 * Renders an item list as a header table over a values table, where whole columns can be removed
 * and custom columns appended. The host report sets the Hide flags, price level titles and custom
 * column titles, then assigns a data source. OnBeforePrint deletes the hidden cells from both
 * tables and attaches the image handlers. Per-row handlers read the current ItemListDataSourceRow
 * to size the picture, barcode and rich-text description, fill custom column values and pick the
 * row height. The two Added flags keep the custom-column cells from being created more than once
 * per instance.
 */
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.Item;

namespace OMS.Reports.Item
{
    public partial class ItemListItemsSubReport : XtraReport
    {
        public ItemListItemsSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each Hide flag removes the matching column from both the values table and the header
        /// table in OnBeforePrint. All start false, so every column shows by default. HideImage
        /// also switches the picture box and the row height to their no-image sizes.
        /// </summary>
        public bool HideSKU { get; set; } = false;
        public bool HideName { get; set; } = false;
        public bool HideDescription { get; set; } = false;
        public bool HideDepartment { get; set; } = false;
        public bool HideBrand { get; set; } = false;
        public bool HideCategory { get; set; } = false;
        public bool HideFlags { get; set; } = false;
        public bool HideInStock { get; set; } = false;
        public bool HideAllocated { get; set; } = false;
        public bool HideAvailableInStock { get; set; } = false;
        public bool HideCost { get; set; } = false;
        public bool HideSalePrice { get; set; } = false;
        public bool HideLevelPriceA { get; set; } = false;
        public bool HideLevelPriceB { get; set; } = false;
        public bool HideLevelPriceC { get; set; } = false;
        public bool HideSafetyStock { get; set; } = false;
        public bool HideImage { get; set; } = false;
        /// <summary>
        /// Titles of the extra columns appended after the fixed ones. Their count decides how many
        /// value cells are created. Each row's CustomColumnValues go into the trailing cells by
        /// position.
        /// </summary>
        public List<NameDto> CustomColumnsTitles { get; set; } = [];
        /// <summary>
        /// Becomes true once the custom header cells have been appended, so later prints of the
        /// same instance do not append them again.
        /// </summary>
        public bool CustomTitleColumnsAdded { get; set; } = false;
        /// <summary>
        /// Holds the helper's result after the value cells are created. While it is false, creation
        /// is tried again on the next print.
        /// </summary>
        public bool CustomColumnsAdded { get; set; } = false;
        /// <summary>
        /// Optional replacement header texts for the three price level columns. A null or empty
        /// title keeps the designer's text.
        /// </summary>
        public string? PriceLevelATitle { get; set; }
        public string? PriceLevelBTitle { get; set; }
        public string? PriceLevelCTitle { get; set; }

        /// <summary>
        /// Prepares the layout before rows are rendered. Titles are applied first, while every
        /// header cell still exists. Each table's removals are done between BeginInit and EndInit.
        /// </summary>
        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            ApplyPriceLevelTitles();

            xrMainTable.BeginInit();
            // Every row of the values table is checked. A cell is removed only when its flag is
            // set, so with all flags false the table keeps its designed layout.
            foreach (var row in xrMainTable.Rows)
            {
                if (row is XRTableRow tableRow)
                {
                    if (HideSKU)
                    {
                        tableRow.DeleteCell(xrTableItemSKUValue);
                    }

                    if (HideName)
                    {
                        tableRow.DeleteCell(xrTableItemNameValue);
                    }

                    if (HideDescription)
                    {
                        tableRow.DeleteCell(xrTableItemDescriptionValue);
                    }

                    if (HideDepartment)
                    {
                        tableRow.DeleteCell(xrTableItemDepartmentValue);
                    }

                    if (HideBrand)
                    {
                        tableRow.DeleteCell(xrTableItemBrandValue);
                    }

                    if (HideCategory)
                    {
                        tableRow.DeleteCell(xrTableItemCategoryValue);
                    }

                    if (HideFlags)
                    {
                        tableRow.DeleteCell(xrTableItemFlagsValue);
                    }

                    if (HideInStock)
                    {
                        tableRow.DeleteCell(xrTableItemInStockValue);
                    }

                    if (HideAllocated)
                    {
                        tableRow.DeleteCell(xrTableItemAllocatedValue);
                    }

                    if (HideAvailableInStock)
                    {
                        tableRow.DeleteCell(xrTableItemAvailableInStockValue);
                    }

                    if (HideCost)
                    {
                        tableRow.DeleteCell(xrTableItemCostValue);
                    }

                    if (HideLevelPriceA)
                    {
                        tableRow.DeleteCell(xrTableItemSalePriceAValue);
                    }

                    if (HideLevelPriceB)
                    {
                        tableRow.DeleteCell(xrTableItemSalePriceBValue);
                    }

                    if (HideLevelPriceC)
                    {
                        tableRow.DeleteCell(xrTableItemSalePriceCValue);
                    }

                    if (HideSafetyStock)
                    {
                        tableRow.DeleteCell(xrTableItemSafetyStockValue);
                    }

                    if (HideImage)
                    {
                        tableRow.DeleteCell(xrTableItemImageValue);
                    }
                }
            }

            xrMainTable.EndInit();

            // The header table gets the same removals using the Header cells, which keeps titles
            // and values aligned. Changing one list of checks without the other would shift titles
            // over the wrong values.
            xrHeaderTable.BeginInit();

            foreach (var row in xrHeaderTable.Rows)
            {
                if (row is XRTableRow tableRow)
                {
                    if (HideSKU)
                    {
                        tableRow.DeleteCell(xrTableItemSKUHeader);
                    }

                    if (HideName)
                    {
                        tableRow.DeleteCell(xrTableItemNameHeader);
                    }

                    if (HideDescription)
                    {
                        tableRow.DeleteCell(xrTableItemDescriptionHeader);
                    }

                    if (HideDepartment)
                    {
                        tableRow.DeleteCell(xrTableItemDepartmentHeader);
                    }

                    if (HideBrand)
                    {
                        tableRow.DeleteCell(xrTableItemBrandHeader);
                    }

                    if (HideCategory)
                    {
                        tableRow.DeleteCell(xrTableItemCategoryHeader);
                    }

                    if (HideFlags)
                    {
                        tableRow.DeleteCell(xrTableItemFlagsHeader);
                    }

                    if (HideInStock)
                    {
                        tableRow.DeleteCell(xrTableItemInStockHeader);
                    }

                    if (HideAllocated)
                    {
                        tableRow.DeleteCell(xrTableItemAllocatedHeader);
                    }

                    if (HideAvailableInStock)
                    {
                        tableRow.DeleteCell(xrTableItemAvailableInStockHeader);
                    }

                    if (HideCost)
                    {
                        tableRow.DeleteCell(xrTableItemCostHeader);
                    }

                    if (HideLevelPriceA)
                    {
                        tableRow.DeleteCell(xrTableItemSalePriceAHeader);
                    }

                    if (HideLevelPriceB)
                    {
                        tableRow.DeleteCell(xrTableItemSalePriceBHeader);
                    }

                    if (HideLevelPriceC)
                    {
                        tableRow.DeleteCell(xrTableItemSalePriceCHeader);
                    }

                    if (HideSafetyStock)
                    {
                        tableRow.DeleteCell(xrTableItemSafetyStockHeader);
                    }

                    if (HideImage)
                    {
                        tableRow.DeleteCell(xrTableItemImageHeader);
                    }
                }
            }

            xrHeaderTable.EndInit();

            // Both image cells are held to a fixed width and the picture box is sized per row by
            // the handlers attached here.
            xrTableItemImageValue.BeforePrint += xrTableCellImage_BeforePrint;
            xrTableItemImageHeader.BeforePrint += xrTableCellImage_BeforePrint;
            pbItemImage.BeforePrint += pbItemImage_BeforePrint;
        }

        /// <summary>
        /// Overrides a price level header only when its title has text. For example, a null
        /// PriceLevelBTitle leaves that header as designed while A and C may still change.
        /// </summary>
        private void ApplyPriceLevelTitles()
        {
            if (!string.IsNullOrEmpty(PriceLevelATitle))
            {
                xrTableItemSalePriceAHeader.Text = PriceLevelATitle;
            }

            if (!string.IsNullOrEmpty(PriceLevelBTitle))
            {
                xrTableItemSalePriceBHeader.Text = PriceLevelBTitle;
            }

            if (!string.IsNullOrEmpty(PriceLevelCTitle))
            {
                xrTableItemSalePriceCHeader.Text = PriceLevelCTitle;
            }
        }

        /// <summary>
        /// Sizes and fills the picture box from the current row. With an image stream and HideImage
        /// false, the box is 49 high and shows the decoded image, or nothing if decoding returns
        /// null. Otherwise it shrinks to 10 and is cleared. When the current row is not an item
        /// row, the box is left untouched.
        /// </summary>
        private void pbItemImage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var row = GetCurrentRow() as ItemListDataSourceRow;

            if (row == null)
            {
                return;
            }

            var pictureBox = sender as XRPictureBox;

            if (row.ImageStream != null
                && !HideImage)
            {
                pictureBox.Height = 49;
                // The stream is rewound before each read, so a stream whose position was already
                // moved still decodes from its start.
                row.ImageStream!.Seek(0, System.IO.SeekOrigin.Begin);
                var img = ReportImageHelper.FromStreamSafe(row.ImageStream);
                pbItemImage.ImageSource = img != null
                    ? new DevExpress.XtraPrinting.Drawing.ImageSource(img)
                    : null;
            }
            else
            {
                pbItemImage.Height = 10;
                pbItemImage.ImageSource = null;
            }
        }

        /// <summary>
        /// Sets any image cell, header or value, to a width of 54 on every print, so both tables
        /// keep the same column width.
        /// </summary>
        private void xrTableCellImage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var xrTableCell = sender as XRTableCell;

            if (xrTableCell != null)
            {
                xrTableCell.Width = 54;
            }
        }

        /// <summary>
        /// Fits the barcode to its parent cell's width at a height of 30 and prints the row's
        /// Barcode text. It sits lower, at y 24, when the row has a description, and at y 12 when
        /// it has none; x is 2 in both cases.
        /// </summary>
        private void bcItemBarcode_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var row = GetCurrentRow() as ItemListDataSourceRow;

            if (row == null)
            {
                return;
            }

            var barcode = sender as XRBarCode;

            if (barcode == null)
            {
                return;
            }

            var parent = barcode.Parent as XRTableCell;
            barcode.Width = parent.Width;
            barcode.Height = 30;

            if (string.IsNullOrEmpty(row.Description))
            {
                barcode.Location = new System.Drawing.Point(2, 12);
            }
            else
            {
                barcode.Location = new System.Drawing.Point(2, 24);
            }

            barcode.Text = row.Barcode;
        }

        /// <summary>
        /// Fits the rich-text description to its parent cell's width with padding of 8 left, right
        /// and top and 4 bottom. It is hidden for rows whose Description is null or empty.
        /// </summary>
        private void rtDescription_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var row = GetCurrentRow() as ItemListDataSourceRow;

            if (row == null)
            {
                return;
            }

            var cell = sender as XRRichText;
            var parent = cell.Parent as XRTableCell;
            cell.Width = parent.Width;
            cell.Padding = new DevExpress.XtraPrinting.PaddingInfo(8, 8, 8, 4);
            cell.Visible = !string.IsNullOrEmpty(row.Description);
        }

        /// <summary>
        /// Appends one header cell, 68 wide, per custom column title after the existing cells, then
        /// clears the borders of whichever cell ends up last. CustomTitleColumnsAdded makes this
        /// run only once per instance. With no titles, only the border change happens.
        /// </summary>
        private void trTitles_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var row = GetCurrentRow() as ItemListDataSourceRow;
            var titleRow = sender as XRTableRow;

            if (row == null || titleRow == null || CustomTitleColumnsAdded)
            {
                return;
            }

            foreach (var customColumn in CustomColumnsTitles)
            {
                var xrTableCell = ReportTableCellHelper.CreateHeaderTableCell(customColumn.Name);
                xrTableCell.Width = 68;
                titleRow.Cells.Add(xrTableCell);
            }

            var cellsCount = titleRow.Cells.Count;

            (titleRow.Cells[cellsCount - 1] as XRTableCell).Borders = DevExpress.XtraPrinting.BorderSide.None;

            CustomTitleColumnsAdded = true;
        }

        /// <summary>
        /// Creates the custom value cells, 68 wide, through the helper. It does nothing when there
        /// are no custom titles or the cells were already added.
        /// </summary>
        private void xrMainTable_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var mainTable = sender as XRTable;

            if (mainTable == null || CustomColumnsAdded || CustomColumnsTitles.Count == 0)
            {
                return;
            }

            CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(mainTable, CustomColumnsTitles.Count, 68);
        }

        /// <summary>
        /// Writes each row's custom values into the last cells of the values row and picks the row
        /// height.
        /// </summary>
        private void trValues_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var row = GetCurrentRow() as ItemListDataSourceRow;
            var valuesRow = sender as XRTableRow;

            if (row == null || valuesRow == null)
            {
                return;
            }

            // Values fill the trailing cells in order. For example, with 20 cells and 3 values,
            // counter starts at 3, so the values go to cells 17, 18 and 19. A row with null values
            // writes nothing.
            var cellsCount = valuesRow.Cells.Count;
            var counter = row.CustomColumnValues?.Count ?? 0;

            foreach (var columnValue in row.CustomColumnValues ?? Enumerable.Empty<string>())
            {
                valuesRow.Cells[cellsCount - counter].Text = columnValue;
                counter--;
            }

            // Rows with a shown image are 54 high. Otherwise the row, its parent and that parent's
            // parent are all set to 28, so the compact row does not sit inside taller containers.
            if (row.ImageStream != null && !HideImage)
            {
                valuesRow.Height = 54;
            }
            else
            {
                valuesRow.Height = 28;
                valuesRow.Parent.Height = 28;
                valuesRow.Parent.Parent.Height = 28;
            }
        }
    }
}
