namespace OMS.Shared.Common
{
    /// <summary>
    /// One order a pallet shipment splits into: the quantity of one ship order item shipped from
    /// one pallet, for the company the order belongs to.
    /// </summary>
    public class OrderDto
    {
        public long ShipOrderItemId { get; set; }

        public long PalletId { get; set; }

        public decimal Qty { get; set; }

        public long CompanyId { get; set; }
    }
}
