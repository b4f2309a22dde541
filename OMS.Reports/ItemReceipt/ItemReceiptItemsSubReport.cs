/*
 * Lays out the item table of an item receipt report whose columns are decided at print time.
 * OnBeforePrint deletes the cells of each column that the Hide/Show properties or the
 * FormBuilderFields flags turn off. It does this in both the main table and the separate title
 * table, sets the titles from FormBuilderFields, and subscribes width handlers. Per-row
 * BeforePrint handlers then read the current ItemReceiptDataSourceItemRow to pick the visible row,
 * its height, padding and font, and the custom values written into its trailing cells. Custom
 * columns are appended once, guarded by CustomTitleColumnsAdded and CustomColumnsAdded, so
 * FormBuilderFields and CustomColumnsTitles must be set before the report prints.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.ItemReceiptReport;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.ItemReceipt
{
    /// <summary>
    /// A data row with IsHeader set prints trHeader, any other data row prints trValues, and either
    /// kind can add trSubTotal when HasSubtotal is set; all three rows share one set of columns.
    /// </summary>
    public class ItemReceiptItemsSubReport : XtraReport
    {
        #region Controls

        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        /// <summary>
        /// Holds trHeader, trValues and trSubTotal; removing a column means deleting its cell from
        /// each of these rows so the rows stay aligned.
        /// </summary>
        private XRTable xrMainTable;
        private XRTableRow trHeader;
        private XRTableRow trValues;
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
        private XRTableCell xrTableCellLocation;
        private XRTableCell xrTableCellOrderedQty;
        private XRTableCell xrTableCellReceivedQty;
        private XRTableCell xrTableCellUom;
        private XRTableCell xrTableCellQtyPerCase;
        private XRTableCell xrTableCellCases;
        private XRTableCell xrTableCellPallet;
        private XRTableCell xrTableCellLotNumber;
        private XRTableCell xrTableCellDamagedQty;
        private XRPictureBox pbItemImage;
        private XRRichText rtItemName;
        private XRRichText rtDescription;
        private XRTableCell tcSubTotalNumber;
        private XRTableCell tcSubTotalImage;
        private XRTableCell tcSubTotalItemName;
        private XRTableCell tcSubTotalManufacturerPartNumber;
        private XRTableCell tcSubTotalDescription;
        private XRTableCell tcSubTotalAmount;
        /// <summary>
        /// Separate table whose trTitles row carries the column titles; its cells are deleted under
        /// the same conditions as the main table's, so both tables keep matching columns.
        /// </summary>
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableCellNumberTitle;
        private XRTableCell xrTableCellImageTitle;
        private XRTableCell xrTableCellItemNameTitle;
        private XRTableCell xrTableCellManufacturerPartNumberTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellLocationTitle;
        private XRTableCell xrTableCellOrderedQtyTitle;
        private XRTableCell xrTableCellReceivedQtyTitle;
        private XRTableCell xrTableCellUomTitle;
        private XRTableCell xrTableCellQtyPerCaseTitle;
        private XRTableCell xrTableCellCasesTitle;
        private XRTableCell xrTableCellPalletTitle;
        private XRTableCell xrTableCellLotNumberTitle;
        private XRTableCell xrTableCellDamagedQtyTitle;

        #endregion

        #region Public Properties

        /// <summary>
        /// Caller-set switch combined with FormBuilderFields in OnBeforePrint: a true Hide flag
        /// removes its column even when FormBuilderFields would show it.
        /// </summary>
        public bool HideUom { get; set; }

        public bool HideDamagedQty { get; set; }

        public bool HideUnitsPerCase { get; set; }

        public bool HideNumberOfCases { get; set; }

        /// <summary>
        /// The image column stays only when this and FormBuilderFields.ShowItemImageColumn are both
        /// true; the image handlers test the same pair.
        /// </summary>
        public bool ShowItemImage { get; set; }

        /// <summary>
        /// The only switch for the pallet column; no FormBuilderFields flag is checked for it.
        /// </summary>
        public bool HidePallets { get; set; }

        /// <summary>
        /// Read in OnBeforePrint and the image handlers without a null check, so it must be
        /// assigned before printing; it supplies both the per-column show flags and the title
        /// texts.
        /// </summary>
        public ItemReceiptFormBuilderDataSourceRow FormBuilderFields { get; set; }

        /// <summary>
        /// Its Count is read without a null check; it decides how many header cells
        /// trTitles_BeforePrint appends and how many value cells xrMainTable_BeforePrint requests,
        /// keeping the two counts equal.
        /// </summary>
        public List<NameDto> CustomColumnsTitles { get; set; }

        /// <summary>
        /// Set once the custom title cells are appended and never reset here, so a later pass
        /// through trTitles_BeforePrint does not append them twice.
        /// </summary>
        public bool CustomTitleColumnsAdded { get; set; }

        /// <summary>
        /// Holds the result of ReportTableCellHelper.CreateValuesTableCells; while it is false,
        /// each xrMainTable print tries to add the value cells again.
        /// </summary>
        public bool CustomColumnsAdded { get; set; }

        #endregion

        #region Constructor

        public ItemReceiptItemsSubReport()
        {
            // Every control field is assigned here; OnBeforePrint and the handlers dereference
            // them without checks.
            InitializeComponent();
        }

        #endregion

        #region Base Members

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // The format string is built for a dollar sign; the binding yields empty text when
            // SubtotalAmount is null instead of formatting a null.
            var currencySymbol = RoundHelper.CreateTotalWithCurrencySymbolStringFormat("$");
            tcSubTotalAmount.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint",
                    "Text", $"Iif(IsNull([SubtotalAmount]), '', FormatString('{currencySymbol}', [SubtotalAmount]))")
            });

            // All cell removals run between BeginInit and EndInit so the table takes them as one
            // batch.
            xrMainTable.BeginInit();
            foreach (var row in xrMainTable.Rows)
            {
                if (row is not XRTableRow tableRow)
                {
                    continue;
                }

                // Every row gets the same calls, naming the header, value and subtotal cell of one
                // column together, so a single condition hides that column in all three rows; some
                // columns name only two cells or one.
                if (!FormBuilderFields.ShowLineNumberColumn)
                {
                    tableRow.DeleteCell(tcHeaderNumber);
                    tableRow.DeleteCell(xrTableCellNumber);
                    tableRow.DeleteCell(tcSubTotalNumber);
                }

                // Either switch being false removes the image column.
                if (!ShowItemImage || !FormBuilderFields.ShowItemImageColumn)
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

                if (!FormBuilderFields.ShowManufacturePartNumberColumn)
                {
                    tableRow.DeleteCell(xrTableCellManufacturerPartNumber);
                    tableRow.DeleteCell(tcSubTotalManufacturerPartNumber);
                }

                if (!FormBuilderFields.ShowDescriptionColumn)
                {
                    tableRow.DeleteCell(xrTableCellDescription);
                    tableRow.DeleteCell(tcSubTotalDescription);
                }

                // Location, ordered, received and lot number columns depend on FormBuilderFields
                // alone.
                if (!FormBuilderFields.ShowLocationColumn)
                {
                    tableRow.DeleteCell(xrTableCellLocation);
                }

                if (HideUom || !FormBuilderFields.ShowUomColumn)
                {
                    tableRow.DeleteCell(xrTableCellUom);
                }
                if (!FormBuilderFields.ShowOrderedQtyColumn)
                {
                    tableRow.DeleteCell(xrTableCellOrderedQty);
                }
                if (!FormBuilderFields.ShowReceivedQtyColumn)
                {
                    tableRow.DeleteCell(xrTableCellReceivedQty);
                }

                if (HideUnitsPerCase || !FormBuilderFields.ShowQtyPerCaseColumn)
                {
                    tableRow.DeleteCell(xrTableCellQtyPerCase);
                }
                if (HideNumberOfCases || !FormBuilderFields.ShowNumOfCasesColumn)
                {
                    tableRow.DeleteCell(xrTableCellCases);
                }
                if (HidePallets)
                {
                    tableRow.DeleteCell(xrTableCellPallet);
                }

                if (HideDamagedQty || !FormBuilderFields.ShowDamagedQtyColumn)
                {
                    tableRow.DeleteCell(xrTableCellDamagedQty);
                }
                if (!FormBuilderFields.ShowLotNumberColumn)
                {
                    tableRow.DeleteCell(xrTableCellLotNumber);
                }
            }

            // The subtotal amount cell and the header name cell are never deleted, so they remain
            // whatever else is hidden.
            xrMainTable.EndInit();

            xrHeaderTable.BeginInit();
            // Titles are assigned before the deletions below; the pallet title is not assigned
            // here because FormBuilderFields supplies no name for it.
            xrTableCellNumberTitle.Text = FormBuilderFields.LineNumberName;
            xrTableCellImageTitle.Text = FormBuilderFields.ItemImageName;
            xrTableCellItemNameTitle.Text = FormBuilderFields.ItemName;
            xrTableCellManufacturerPartNumberTitle.Text = FormBuilderFields.ManufacturePartNumberName;
            xrTableCellDescriptionTitle.Text = FormBuilderFields.DescriptionName;
            xrTableCellLocationTitle.Text = FormBuilderFields.LocationName;
            xrTableCellUomTitle.Text = FormBuilderFields.UomName;
            xrTableCellOrderedQtyTitle.Text = FormBuilderFields.OrderedQtyName;
            xrTableCellReceivedQtyTitle.Text = FormBuilderFields.ReceivedQtyName;
            xrTableCellQtyPerCaseTitle.Text = FormBuilderFields.QtyPerCaseName;
            xrTableCellCasesTitle.Text = FormBuilderFields.NumOfCasesName;
            xrTableCellLotNumberTitle.Text = FormBuilderFields.LotNumberName;
            xrTableCellDamagedQtyTitle.Text = FormBuilderFields.DamagedQtyName;

            foreach (var row in xrHeaderTable.Rows)
            {
                if (row is not XRTableRow tableRow)
                {
                    continue;
                }

                // Each title is removed under the same condition as its column in the main table,
                // so the title row lines up with the value row.
                if (!FormBuilderFields.ShowLineNumberColumn)
                {
                    tableRow.DeleteCell(xrTableCellNumberTitle);
                }
                if (!ShowItemImage || !FormBuilderFields.ShowItemImageColumn)
                {
                    tableRow.DeleteCell(xrTableCellImageTitle);
                }
                if (!FormBuilderFields.ShowItemColumn)
                {
                    tableRow.DeleteCell(xrTableCellItemNameTitle);
                }
                if (!FormBuilderFields.ShowManufacturePartNumberColumn)
                {
                    tableRow.DeleteCell(xrTableCellManufacturerPartNumberTitle);
                }
                if (!FormBuilderFields.ShowDescriptionColumn)
                {
                    tableRow.DeleteCell(xrTableCellDescriptionTitle);
                }
                if (!FormBuilderFields.ShowLocationColumn)
                {
                    tableRow.DeleteCell(xrTableCellLocationTitle);
                }
                if (HideUom || !FormBuilderFields.ShowUomColumn)
                {
                    tableRow.DeleteCell(xrTableCellUomTitle);
                }
                if (!FormBuilderFields.ShowOrderedQtyColumn)
                {
                    tableRow.DeleteCell(xrTableCellOrderedQtyTitle);
                }

                if (!FormBuilderFields.ShowReceivedQtyColumn)
                {
                    tableRow.DeleteCell(xrTableCellReceivedQtyTitle);
                }

                if (HideUnitsPerCase || !FormBuilderFields.ShowQtyPerCaseColumn)
                {
                    tableRow.DeleteCell(xrTableCellQtyPerCaseTitle);
                }
                if (HideNumberOfCases || !FormBuilderFields.ShowNumOfCasesColumn)
                {
                    tableRow.DeleteCell(xrTableCellCasesTitle);
                }

                if (HidePallets)
                {
                    tableRow.DeleteCell(xrTableCellPalletTitle);
                }
                if (!FormBuilderFields.ShowLotNumberColumn)
                {
                    tableRow.DeleteCell(xrTableCellLotNumberTitle);
                }

                if (HideDamagedQty || !FormBuilderFields.ShowDamagedQtyColumn)
                {
                    tableRow.DeleteCell(xrTableCellDamagedQtyTitle);
                }
            }
            xrHeaderTable.EndInit();


            // These subscriptions run on every OnBeforePrint call; when the cells print, image
            // cells of every row and the title get width 54 and number cells width 34, keeping the
            // narrow columns equal in both tables.
            xrTableCellImage.BeforePrint += xrTableCellImage_BeforePrint;
            xrTableCellImageTitle.BeforePrint += xrTableCellImage_BeforePrint;
            tcSubTotalImage.BeforePrint += xrTableCellImage_BeforePrint;
            tcHeaderImage.BeforePrint += xrTableCellImage_BeforePrint;

            xrTableCellNumber.BeforePrint += xrTableCellNumber_BeforePrint;
            xrTableCellNumberTitle.BeforePrint += xrTableCellNumber_BeforePrint;
            tcSubTotalNumber.BeforePrint += xrTableCellNumber_BeforePrint;
            tcHeaderNumber.BeforePrint += xrTableCellNumber_BeforePrint;

            pbItemImage.BeforePrint += pbItemImage_BeforePrint;

            // Runs after the column set is final.
            this.SetHebrew();
        }

        #endregion


        #region Events

        /// <summary>
        /// Any image cell is forced to 54 wide, the same value trValues_BeforePrint uses as the
        /// height of rows that show an image.
        /// </summary>
        private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell cell)
            {
                cell.Width = 54;
            }
        }

        /// <summary>
        /// Number cells are forced to 34 wide, whichever row they belong to.
        /// </summary>
        private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell cell)
            {
                cell.Width = 34;
            }
        }


        private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
        {
            // Rows of another type leave the picture box as it was.
            if (GetCurrentRow() is not ItemReceiptDataSourceItemRow itemRow)
            {
                return;
            }

            var pictureBox = sender as XRPictureBox;

            // An image is drawn only for non-header rows with a stream and both image switches on,
            // in a box 49 tall; otherwise the box shrinks to 10 and is cleared so a previous row's
            // picture does not carry over.
            if (itemRow.ImageStream != null && !itemRow.IsHeader && ShowItemImage && FormBuilderFields.ShowItemImageColumn)
            {
                pictureBox.Height = 49;

                // Rewinds the stream so it is read from its start even if it was read before, for
                // example on an earlier print of the same data.
                itemRow.ImageStream.Seek(0, System.IO.SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(itemRow.ImageStream);
                // A null result from the helper leaves the box without an image.
                pbItemImage.ImageSource = image != null ? new ImageSource(image) : null;
            }
            else
            {
                pbItemImage.Height = 10;
                pbItemImage.ImageSource = null;
            }
        }

        private void xrTableCellDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemReceiptDataSourceItemRow itemRow)
            {
                return;
            }

            // True when the current row is the same object as the previous one; then the top
            // padding is 10, otherwise 30, so a header following a different row gets
            // PaddingInfo(8, 8, 30, 8), 20 more above its text.
            var isNewGroup = itemRow == GetPreviousRow();

            var cell = sender as XRTableCell;

            // Font and padding are set on every print, so the bold style of a header row does not
            // stay on the next item row.
            if (itemRow.IsHeader)
            {
                cell.Padding = isNewGroup ? new PaddingInfo(8, 8, 10, 8) : new PaddingInfo(8, 8, 30, 8);
                cell.Font = new DXFont("Segoe UI", 9, DXFontStyle.Bold);
            }
            else
            {
                cell.Padding = new PaddingInfo(8, 8, 10, 8);
                cell.Font = new DXFont("Segoe UI", 9, DXFontStyle.Regular);
            }
        }

        private void rtItemName_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemReceiptDataSourceItemRow itemRow)
            {
                return;
            }

            if (sender is not XRRichText richText)
            {
                return;
            }

            var parentCell = richText.Parent as XRTableCell;

            // Width follows the parent cell each time, so the rich text fills its column after
            // other columns were removed or resized.
            richText.Width = parentCell.Width;
            // Rows marked IsGroupChild are indented 14 on the left instead of 8.
            if (itemRow.IsGroupChild)
            {
                richText.Padding = new PaddingInfo(14, 8, 10, 8);
            }
            else
            {
                richText.Padding = new PaddingInfo(8, 8, 10, 8);
            }

            // Hidden on header rows, where trHeader_BeforePrint makes the header row visible
            // instead.
            richText.Visible = !itemRow.IsHeader;
        }

        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemReceiptDataSourceItemRow itemRow)
            {
                return;
            }

            if (sender is not XRTableRow tableRow)
            {
                return;
            }

            // Appending happens once; later calls return here.
            if (CustomTitleColumnsAdded)
            {
                return;
            }

            // Each title becomes a header cell 75 wide at the end of the row, the same width
            // xrMainTable_BeforePrint passes for the value cells.
            foreach (var nameDto in CustomColumnsTitles)
            {
                var valueCell = ReportTableCellHelper.CreateHeaderTableCell(nameDto.Name);
                valueCell.Width = 75;

                tableRow.Cells.Add(valueCell);
            }

            // After appending, the first cell keeps only a right border and the last none; with 3
            // built-in and 2 custom cells, cells 0 and 4 are changed.
            var cellsCount = tableRow.Cells.Count;
            if (cellsCount > 0)
            {
                var firstCell = tableRow.Cells[0];
                var lastCell = tableRow.Cells[cellsCount - 1];
                firstCell.Borders = BorderSide.Right;
                lastCell.Borders = BorderSide.None;
            }

            CustomTitleColumnsAdded = true;
        }

        private void xrMainTable_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRTable table)
            {
                return;
            }

            // Nothing is added when there are no custom titles, and nothing more once the cells
            // were added.
            if (CustomColumnsAdded || CustomColumnsTitles.Count == 0)
            {
                return;
            }

            CustomColumnsAdded = ReportTableCellHelper.CreateValuesTableCells(table, CustomColumnsTitles.Count, 75, 1);
        }


        private void trHeader_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemReceiptDataSourceItemRow itemRow)
            {
                return;
            }

            if (sender is not XRTableRow tableRow)
            {
                return;
            }

            // The |= adds the outer borders without clearing those set in the layout, and
            // repeating it on later rows changes nothing.
            var cellsCount = tableRow.Cells.Count;
            if (cellsCount > 0)
            {
                var firstCell = tableRow.Cells[0];
                var lastCell = tableRow.Cells[cellsCount - 1];
                firstCell.Borders |= BorderSide.Left;
                lastCell.Borders |= BorderSide.Right;
            }

            // The header row appears only for rows flagged IsHeader.
            tableRow.Visible = itemRow.IsHeader;
        }



        private void trValues_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemReceiptDataSourceItemRow itemRow)
            {
                return;
            }

            if (sender is not XRTableRow tableRow)
            {
                return;
            }

            var cellsCount = tableRow.Cells.Count;
            var customValuesCount = itemRow.CustomColumnValues.Count;

            // Custom values fill the last cells of the row in order: with 10 cells and 3 values
            // the loop writes cells 7, 8 and 9 while customValuesCount counts 3, 2, 1, so the row
            // must already hold the appended value cells.
            foreach (var customValue in itemRow.CustomColumnValues)
            {
                var valueCell = tableRow.Cells[cellsCount - customValuesCount];
                valueCell.Text = customValue;
                customValuesCount--;
            }

            // Besides the switches, this test also needs a non-empty stream, where
            // pbItemImage_BeforePrint only checks for null; such rows are 54 tall.
            if (itemRow.ImageStream != null && itemRow.ImageStream.Length > 0 && !itemRow.IsHeader && ShowItemImage && FormBuilderFields.ShowItemImageColumn)
            {
                tableRow.Height = 54;
            }
            else
            {
                // Without an image the row, its table and the table's container are all set to 28,
                // shrinking them together.
                tableRow.Height = 28;
                tableRow.Parent.Height = 28;
                tableRow.Parent.Parent.Height = 28;
            }

            // Item rows show values; header rows hide this row and use trHeader.
            tableRow.Visible = !itemRow.IsHeader;
        }

        private void trSubTotal_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemReceiptDataSourceItemRow itemRow)
            {
                return;
            }

            if (sender is not XRTableRow tableRow)
            {
                return;
            }

            var cellsCount = tableRow.Cells.Count;
            if (cellsCount > 0)
            {
                var firstCell = tableRow.Cells[0];
                var lastCell = tableRow.Cells[cellsCount - 1];
                // Same border handling as trHeader_BeforePrint: outer borders are added, not
                // replaced.
                firstCell.Borders |= BorderSide.Left;
                lastCell.Borders |= BorderSide.Right;
            }

            // Shown only for rows with HasSubtotal, whether or not the row is a header.
            tableRow.Visible = itemRow.HasSubtotal;
        }


        private void rtHeaderName_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemReceiptDataSourceItemRow itemRow)
            {
                return;
            }

            if (sender is not XRRichText richText)
            {
                return;
            }

            // Same test as in xrTableCellDescription_BeforePrint: top padding 10 when the current
            // row is the previous row object, else 30, with 9 on the left.
            if (itemRow == GetPreviousRow())
            {
                richText.Padding = new PaddingInfo(9, 8, 10, 8);
            }
            else
            {
                richText.Padding = new PaddingInfo(9, 8, 30, 8);
            }
        }


        private void rtDescription_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not ItemReceiptDataSourceItemRow itemRow)
            {
                return;
            }

            var richText = sender as XRRichText;
            var parentCell = richText.Parent as XRTableCell;

            // Width follows the parent cell, as for the item name.
            richText.Width = parentCell.Width;
            // Visible when either the description or the order note has text; both null or empty
            // hide it.
            richText.Visible = !string.IsNullOrEmpty(itemRow.ItemDescription) ||
                               !string.IsNullOrEmpty(itemRow.OrderNote);
        }
        #endregion

        #region Designer

        /// <summary>
        /// Each control is looked up by the name given here, which must match the control's name in
        /// the embedded layout resource.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.ItemReceipt.ItemReceiptItemsSubReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
            xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
            trHeader = initializer.GetControl<XRTableRow>("trHeader");
            trValues = initializer.GetControl<XRTableRow>("trValues");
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
            xrTableCellLocation = initializer.GetControl<XRTableCell>("xrTableCellLocation");
            xrTableCellOrderedQty = initializer.GetControl<XRTableCell>("xrTableCellOrderedQty");
            xrTableCellReceivedQty = initializer.GetControl<XRTableCell>("xrTableCellReceivedQty");
            xrTableCellUom = initializer.GetControl<XRTableCell>("xrTableCellUom");
            xrTableCellQtyPerCase = initializer.GetControl<XRTableCell>("xrTableCellQtyPerCase");
            xrTableCellCases = initializer.GetControl<XRTableCell>("xrTableCellCases");
            xrTableCellPallet = initializer.GetControl<XRTableCell>("xrTableCellPallet");
            xrTableCellLotNumber = initializer.GetControl<XRTableCell>("xrTableCellLotNumber");
            xrTableCellDamagedQty = initializer.GetControl<XRTableCell>("xrTableCellDamagedQty");
            pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
            rtItemName = initializer.GetControl<XRRichText>("rtItemName");
            rtDescription = initializer.GetControl<XRRichText>("rtDescription");
            tcSubTotalNumber = initializer.GetControl<XRTableCell>("tcSubTotalNumber");
            tcSubTotalImage = initializer.GetControl<XRTableCell>("tcSubTotalImage");
            tcSubTotalItemName = initializer.GetControl<XRTableCell>("tcSubTotalItemName");
            tcSubTotalManufacturerPartNumber = initializer.GetControl<XRTableCell>("tcSubTotalManufacturerPartNumber");
            tcSubTotalDescription = initializer.GetControl<XRTableCell>("tcSubTotalDescription");
            tcSubTotalAmount = initializer.GetControl<XRTableCell>("tcSubTotalAmount");
            xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
            trTitles = initializer.GetControl<XRTableRow>("trTitles");
            xrTableCellNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberTitle");
            xrTableCellImageTitle = initializer.GetControl<XRTableCell>("xrTableCellImageTitle");
            xrTableCellItemNameTitle = initializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
            xrTableCellManufacturerPartNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellManufacturerPartNumberTitle");
            xrTableCellDescriptionTitle = initializer.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
            xrTableCellLocationTitle = initializer.GetControl<XRTableCell>("xrTableCellLocationTitle");
            xrTableCellOrderedQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellOrderedQtyTitle");
            xrTableCellReceivedQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellReceivedQtyTitle");
            xrTableCellUomTitle = initializer.GetControl<XRTableCell>("xrTableCellUomTitle");
            xrTableCellQtyPerCaseTitle = initializer.GetControl<XRTableCell>("xrTableCellQtyPerCaseTitle");
            xrTableCellCasesTitle = initializer.GetControl<XRTableCell>("xrTableCellCasesTitle");
            xrTableCellPalletTitle = initializer.GetControl<XRTableCell>("xrTableCellPalletTitle");
            xrTableCellLotNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellLotNumberTitle");
            xrTableCellDamagedQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellDamagedQtyTitle");
        }

        #endregion
    }
}
