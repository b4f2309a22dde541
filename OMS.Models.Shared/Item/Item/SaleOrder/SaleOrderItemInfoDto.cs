/*
 * Describes an item on a sale order: price level, substituted item and its type, related item ids,
 * ordered quantity, warehouse and bill of material items. GetSaleOrderItemDetailsParam carries it.
 */
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Item.SaleOrder;

public class SaleOrderItemInfoDto
{
    public PriceLevelType? PriceLevelType { get; set; }
    public long? SubstitutedItemId { get; set; }
    public IList<long?> RelatedItemIds { get; set; }
    public decimal? OrderedQty { get; set; }
    public ItemType? SubstitutedItemType { get; set; }
    public long? WarehouseId { get; set; }
    public IList<BillOfMaterialItemInfoDto> BillOfMaterialItems { get; set; }
}
