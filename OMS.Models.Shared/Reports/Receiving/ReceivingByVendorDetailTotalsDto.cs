/*
 * Holds the column totals of the receiving-by-vendor detail report: received and returned
 * quantities and amounts, expenses, landed cost, total cost and vendor open balance, each a
 * non-nullable decimal.
 */
namespace OMS.Models.Shared.Reports.Receiving
{
    public class ReceivingByVendorDetailTotalsDto
    {
        public decimal TotalReceivedQty { get; set; }
        public decimal TotalReceivedAmount { get; set; }
        public decimal TotalQtyReturn { get; set; }
        public decimal TotalReturnAmount { get; set; }
        public decimal TotalExpenses { get; set; }
        public decimal TotalLandedCost { get; set; }
        public decimal TotalCost { get; set; }
        public decimal TotalVendorOpenBalance { get; set; }
    }
}
