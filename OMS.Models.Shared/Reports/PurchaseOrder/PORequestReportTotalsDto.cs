/*
 * Holds the total amount and the total order amount for the purchase order request report.
 */
namespace OMS.Models.Shared.Reports.PurchaseOrder
{
    public class PORequestReportTotalsDto
    {
        public decimal TotalAmount { get; set; }
        public decimal TotalOrderAmount { get; set; }
    }
}
