/*
 * Two rate updates: one keyed by item and optional customer, one by order item with optional unit
 * and warehouse; each has a nullable rate and a price level type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class UpdateItemPriceLevelModel
    {
        public long ItemId { get; set; }
        public decimal? Rate { get; set; }
        public PriceLevelType PriceLevelType { get; set; }
        public long? CustomerId { get; set; }
    }

    public class UpdateItemRateModel
    {
        public long OrderItemId { get; set; }
        public decimal? Rate { get; set; }
        public PriceLevelType PriceLevelType { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? WarehouseId { get; set; }
    }
}
