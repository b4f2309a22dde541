/*
 * Holds the column totals of amount, payments and open balance for the draft/open purchase order
 * report.
 */
namespace OMS.Models.Shared.Reports.PurchaseOrder
{
    public class DraftOpenPOReportTotalsDto
    {
        public decimal TotalAmount { get; set; }
        public decimal TotalPayments { get; set; }
        public decimal TotalOpenBalance { get; set; }
    }
}
