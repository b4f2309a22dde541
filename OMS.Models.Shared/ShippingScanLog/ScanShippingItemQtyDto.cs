/*
 * An item's id and name with a decimal quantity.
 */
namespace OMS.Models.Shared.ShippingScanLog
{
    public class ScanShippingItemQtyDto
    {
        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public decimal Qty { get; set; }
    }
}
