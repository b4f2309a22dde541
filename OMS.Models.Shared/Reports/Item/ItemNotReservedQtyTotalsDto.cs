/*
 * Sums for the not-reserved quantity report. Every field is a non-nullable decimal, so a total
 * that is never set reads 0.
 */
namespace OMS.Models.Shared.Reports.Item
{
    public class ItemNotReservedQtyTotalsDto
    {
        public decimal TotalNotReservedQty { get; set; }

        public decimal TotalDiscountAmount { get; set; }

        public decimal TotalSales { get; set; }

        public decimal TotalIncomingPO { get; set; }

        public decimal TotalInTransitQty { get; set; }

        public decimal TotalAvailableInStock { get; set; }
    }
}
