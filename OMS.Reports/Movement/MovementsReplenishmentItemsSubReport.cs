/*
 * Prints the item table of a replenishment movement, with columns chosen by the Show flags that
 * the parent report sets before printing. OnBeforePrint deletes the matching cells from the value
 * table and then from the header table, in the same order, so the two stay aligned column for
 * column. A barcode handler sizes and places the barcode for each item row. A title-row handler
 * sets borders on whichever cells remain first and last.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Movements;
using System.ComponentModel;
using System.Drawing;

namespace OMS.Reports.Movement
{
    public partial class MovementsReplenishmentItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        public MovementsReplenishmentItemsSubReport()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// These flags default to false, so if nothing sets them, every optional cell except the
        /// barcode's is deleted.
        /// </summary>
        public bool ShowNameColumn { get; set; }
        public bool ShowDescriptionColumn { get; set; }
        public bool ShowStoreFromColumn { get; set; }
        public bool ShowStoreToColumn { get; set; }
        public bool ShowFromLocation { get; set; }
        public bool ShowQtyOnFromLocation { get; set; }
        public bool ShowToLocation { get; set; }
        public bool ShowQtyOnToLocation { get; set; }
        public bool ShowMoveQty { get; set; }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // BeginInit and EndInit wrap the deletions, so the table lays out its remaining cells
            // once, after all of them are removed.
            xrMainTable.BeginInit();
            foreach (var r in xrMainTable.Rows)
            {
                if (r is not XRTableRow row)
                {
                    continue;
                }
                // Name and description share one cell. It is removed only when both are off.
                if (!ShowNameColumn && !ShowDescriptionColumn)
                {
                    row.DeleteCell(xrTableCellName);
                }
                if (!ShowStoreFromColumn)
                {
                    row.DeleteCell(xrTablCellStoreFrom);
                }
                if (!ShowStoreToColumn)
                {
                    row.DeleteCell(xrTablCellStoreTo);
                }
                if (!ShowMoveQty)
                {
                    row.DeleteCell(xrTablCellMoveQty);
                }
                if (!ShowFromLocation)
                {
                    row.DeleteCell(xrTableCellFromLocation);
                }
                if (!ShowQtyOnFromLocation)
                {
                    row.DeleteCell(xrTableCellQtyFromLocation);
                }
                if (!ShowToLocation)
                {
                    row.DeleteCell(xrTablCellToLocation);
                }
                if (!ShowQtyOnToLocation)
                {
                    row.DeleteCell(xrTablCellQtyToLocation);
                }
            }
            xrMainTable.EndInit();

            xrHeaderTable.BeginInit();
            // The title follows ShowNameColumn. For example, name off and description on gives
            // "Description". When both are off, the cell is deleted just below, so its text never
            // prints.
            xrTableCellNameTitle.Text = ShowNameColumn ? "Name" : "Description";

            foreach (var r in xrHeaderTable.Rows)
            {
                if (r is not XRTableRow row)
                {
                    continue;
                }
                if (!ShowNameColumn && !ShowDescriptionColumn)
                {
                    row.DeleteCell(xrTableCellNameTitle);
                }
                if (!ShowStoreFromColumn)
                {
                    row.DeleteCell(xrTablCellStoreFromTitle);
                }
                if (!ShowStoreToColumn)
                {
                    row.DeleteCell(xrTablCellStoreToTitle);
                }
                if (!ShowMoveQty)
                {
                    row.DeleteCell(xrTablCellMoveQtyTitle);
                }
                if (!ShowFromLocation)
                {
                    row.DeleteCell(xrTableCellFromLocationTitle);
                }
                if (!ShowQtyOnFromLocation)
                {
                    row.DeleteCell(xrTableCellQtyFromLocationTitle);
                }
                if (!ShowToLocation)
                {
                    row.DeleteCell(xrTablCellToLocationTitle);
                }
                if (!ShowQtyOnToLocation)
                {
                    row.DeleteCell(xrTablCellQtyToLocationTitle);
                }
            }
            xrHeaderTable.EndInit();
        }

        private void bcItemBarcode_BeforePrint(object sender, CancelEventArgs e)
        {
            // Rows that are not item rows leave the barcode as designed.
            if (GetCurrentRow() is not MovementsReplenishmentDataSourceItemRow currentRow)
            {
                return;
            }

            if (sender is not XRBarCode bc)
            {
                return;
            }

            var cell = bc.Parent as XRTableCell;

            // The barcode takes the width of the cell that holds it and a fixed height of 30.
            bc.Width = cell.Width;
            bc.Height = 30;

            // With no name and no description the barcode sits higher, at y = 12. Otherwise it
            // sits at y = 24.
            if (string.IsNullOrEmpty(currentRow.ItemName) && string.IsNullOrEmpty(currentRow.ItemDescription))
            {
                bc.Location = new Point(2, 12);
            }
            else
            {
                bc.Location = new Point(2, 24);
            }

            bc.Text = currentRow.Barcode;
        }

        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow();

            if (sender is not XRTableRow trTitles)
            {
                return;
            }

            // Cells are read by position, so the borders follow whatever columns survived the
            // deletions. For example, with three cells left, cell 0 gets only a right border and
            // cell 2 none. With one cell, that cell is both first and last, so it ends with no
            // border.
            var countCell = trTitles.Cells.Count;

            if (countCell > 0)
            {
                var firsCell = trTitles.Cells[0];
                var lastCell = trTitles.Cells[countCell - 1];

                firsCell.Borders = BorderSide.Right;
                lastCell.Borders = BorderSide.None;
            }
        }
    }
}
