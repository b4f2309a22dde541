/*
 * Totals for the scan log report; holds only the total adjusted quantity.
 */
namespace OMS.Models.Shared.Reports
{
    public class InventoryItemScanLogReportTotals
    {
        public decimal TotalAdjustedQty { get; set; }
    }
}
