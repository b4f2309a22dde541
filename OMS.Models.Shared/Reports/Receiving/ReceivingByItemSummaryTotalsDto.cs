/*
 * Holds the column totals of the receiving-by-item summary report: received, returned, sold,
 * available, allocated and requested quantities, received and returned amounts, landed cost, and
 * stock cost and amount. Unlike the row fields, each total is a non-nullable decimal that defaults
 * to 0.
 */
namespace OMS.Models.Shared.Reports.Receiving
{
    public class ReceivingByItemSummaryTotalsDto
    {
        public decimal TotalQtyReceived { get; set; }
        public decimal TotalReceived { get; set; }
        public decimal TotalQtyReturnedFromVendor { get; set; }
        public decimal TotalReturnedFromVendor { get; set; }
        public decimal TotalQtySold { get; set; }
        public decimal TotalQtyAvailableInStock { get; set; }
        public decimal TotalQtyAllocated { get; set; }
        public decimal TotalQtyRequested { get; set; }
        public decimal TotalLandedCost { get; set; }
        public decimal TotalCostInStock { get; set; }
        public decimal TotalAmountInStock { get; set; }
    }
}
