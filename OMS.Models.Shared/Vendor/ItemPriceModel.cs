/*
 * Price data for one item: nullable vendor and last costs, plus optional links to an order line, a
 * unit of measure and a vendor quote item.
 */
using OMS.UnitOfMeasure.Models;


namespace OMS.Models.Shared.Vendor
{
    public class ItemPriceModel : IItemPriceModel, IUomObject
    {
        public long ItemId { get; set; }
        public long? OrderItemId { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public decimal? VendorCost { get; set; }
        public decimal? LastCost { get; set; }
        public long? VendorQuoteItemId { get; set; }
    }
}
