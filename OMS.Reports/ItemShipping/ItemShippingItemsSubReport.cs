/*
 * Prints the item lines of a shipping report as a DevExpress sub-report. Before printing, it binds
 * the price and total cells to currency-formatted text. It then removes up to three column groups
 * from both the body table and the header table, based on the Hide flags. A BeforePrint handler on
 * the title row clears the border of that row's last remaining cell.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.ItemShipping;
using OMS.Shared.Common.Helpers;
using System.ComponentModel;

namespace OMS.Reports.ItemShipping
{
    public partial class ItemShippingItemsSubReport : XtraReport
    {
        /// <summary>
        /// These flags are read once in OnBeforePrint, so they must be set before the report
        /// prints.
        /// </summary>
        public bool HideItemName { get; set; }
        public bool HideRateAndAmount { get; set; }
        public bool HideUom { get; set; }

        public ItemShippingItemsSubReport()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // The currency symbol is fixed here rather than taken from data.
            string currencySymbol = "$";

            string stringFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(currencySymbol);

            // A null price prints as empty text rather than a formatted zero.
            xrTableCellItemPrice.ExpressionBindings.AddRange(new[] {
                new ExpressionBinding("BeforePrint", "Text",
                    "Iif(IsNull([ItemPrice]), '', FormatString('" + stringFormat + "', [ItemPrice]))") });
            xrTableCellTotalPrice.ExpressionBindings.AddRange(new[] {
                new ExpressionBinding("BeforePrint", "Text",
                    "Iif(IsNull([TotalPrice]), '', FormatString('" + stringFormat + "', [TotalPrice]))") });

            // Cell deletions are batched between BeginInit and EndInit on each table.
            xrMainTable.BeginInit();
            foreach (XRTableRow row in xrMainTable.Rows)
            {
                if (row is XRTableRow xrTableRow)
                {
                    if (HideItemName)
                    {
                        xrTableRow.DeleteCell(xrTableCellItemName);
                    }

                    if (HideRateAndAmount)
                    {
                        // Rate and amount are hidden together, so a row never shows a price
                        // without its total, or the reverse.
                        xrTableRow.DeleteCell(xrTableCellItemPrice);
                        xrTableRow.DeleteCell(xrTableCellTotalPrice);
                    }

                    if (HideUom)
                    {
                        xrTableRow.DeleteCell(xrTableCellUom);
                    }
                }
            }
            xrMainTable.EndInit();

            // The header titles are removed under the same flags as the body cells, so column
            // headings stay aligned with their data.
            xrHeaderTable.BeginInit();
            foreach (XRTableRow row in xrHeaderTable.Rows)
            {
                if (row is XRTableRow xrTableRow)
                {
                    if (HideItemName)
                    {
                        xrTableRow.DeleteCell(xrTableCellItemNameTitle);
                    }

                    if (HideRateAndAmount)
                    {
                        xrTableRow.DeleteCell(xrTableCellItemPriceTitle);
                        xrTableRow.DeleteCell(xrTableCellTotalPriceTitle);
                    }

                    if (HideUom)
                    {
                        xrTableRow.DeleteCell(xrTableCellUomTitle);
                    }
                }
            }
            xrHeaderTable.EndInit();
        }

        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            // Returns early unless the current data row is an item row and the sender is a table
            // row.
            ItemShippingDataSourceItemRow row = GetCurrentRow() as ItemShippingDataSourceItemRow;
            XRTableRow xrTableRow = sender as XRTableRow;

            if (row == null || xrTableRow == null)
                return;

            int count = xrTableRow.Cells.Count;
            if (count > 0)
            {
                // The last cell is found after any deletions. For example, with five cells and UOM
                // hidden, the new last cell at index 3 loses its borders.
                xrTableRow.Cells[count - 1].Borders = BorderSide.None;
            }
        }
    }
}
