/*
 * Carries the item, warehouses, customer, price level and group-search flag needed to start
 * resolving a restricted item; it holds data only.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model
{
    public class ResolveRestrictedItemInitModel
    {
        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public long? WarehouseId { get; set; }

        public long? AllocationWarehouseId { get; set; }

        public long? CustomerId { get; set; }

        public PriceLevelType? PriceLevelType { get; set; }

        public bool SearchItemsWithGroup { get; set; }
    }
}
