/*
 * Describes one vendor row of the receiving-by-vendor summary report. It carries received,
 * open-on-order and vendor-credit quantities and amounts; expenses, landed cost and total cost;
 * counts of bills, purchase orders and vendor credits; stock quantities; and the vendor's open
 * balance. Every value is nullable, so a vendor with no documents of a kind can report null rather
 * than zero.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Receiving
{
    public class ReceivingByVendorSummaryListItemDto : NumberDto
    {
        public string? VendorName { get; set; }
        public decimal? ReceivedQty { get; set; }
        public decimal? ReceivedAmount { get; set; }
        public decimal? OpenOnOrderQty { get; set; }
        public decimal? OpenOnOrderAmount { get; set; }
        public decimal? VendorCreditQty { get; set; }
        public decimal? VendorCreditTotal { get; set; }
        public decimal? TotalExpenses { get; set; }
        public decimal? LandedCost { get; set; }
        public decimal? TotalCost { get; set; }
        public int? BillCount { get; set; }
        public int? PurchaseOrderCount { get; set; }
        public int? VendorCreditCount { get; set; }

        public decimal? AvailableQty { get; set; }
        public decimal? SoldQty { get; set; }
        public decimal? AllocatedQty { get; set; }
        public decimal? RequestedQty { get; set; }
        public decimal? VendorOpenBalance { get; set; }
    }
}
