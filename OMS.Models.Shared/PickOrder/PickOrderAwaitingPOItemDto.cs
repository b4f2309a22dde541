/*
 * Flat row tying a pick order id to an item code, quantity, vendor names text and a flag.
 */
namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderAwaitingPOItemDto
    {
        public long PickOrderId { get; set; }
        public string ItemCode { get; set; }
        public decimal Quantity { get; set; }
        public string VendorNames { get; set; }
        public bool HasQualifyingPO { get; set; }
    }
}
