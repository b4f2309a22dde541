/*
 * Holds the column totals of the receiving-by-vendor summary report, one non-nullable decimal for
 * each quantity, amount and the open balance in the rows. The rows' bill, purchase order and
 * vendor credit counts have no total here.
 */
namespace OMS.Models.Shared.Reports.Receiving
{
    public class ReceivingByVendorSummaryTotalsDto
    {
        public decimal TotalQtyReceived { get; set; }
        public decimal TotalReceived { get; set; }
        public decimal TotalQtyOpenOnOrder { get; set; }
        public decimal TotalOpenOnOrder { get; set; }
        public decimal TotalVendorCreditQty { get; set; }
        public decimal TotalVendorCreditAmount { get; set; }
        public decimal TotalExpenses { get; set; }
        public decimal TotalLandedCost { get; set; }
        public decimal TotalCost { get; set; }
        public decimal TotalQtyAvailable { get; set; }
        public decimal TotalQtySold { get; set; }
        public decimal TotalQtyAllocated { get; set; }
        public decimal TotalQtyRequested { get; set; }
        public decimal TotalOpenBalance { get; set; }
    }
}
