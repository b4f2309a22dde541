using System.ComponentModel;

namespace OMS.Shared.Common.Enums;
/// <summary>
/// Implicit values run from None 0 to TransferOrderEdit 10. Insert new pages only at the end.
/// </summary>
public enum OrderListViewItemsPageType
{
    None,
    [Description("Sale Order")]
    SaleOrder,
    [Description("Pick Order")]
    PickOrder,
    [Description("Inventory Count Order")]
    InventoryCountOrder,
    [Description("Item List")]
    ItemList,
    [Description("Ship Order ecommerce")]
    ShipOrderEcommerce,
    [Description("Ship Order Scheduled")]
    ShipOrderScheduled,
    [Description("Production Scheduled")]
    ProductionScheduled,
    [Description("Transfer Order List - Scheduled Bucket")]
    TransferOrderListScheduledBucket,
    [Description("Shipping Scheduled - Unscheduled Bucket")]
    ShippingScheduledUnscheduledBucket,
    [Description("Transfer Order Edit")]
    TransferOrderEdit,

    // Other names of the pages above.
    SaleOrderEditForm = SaleOrder,
    PickOrderEditForm = PickOrder,
    InventoryCountOrderEditForm = InventoryCountOrder,
    ItemListMap = ItemList,
    ShipOrderEcommerceList = ShipOrderEcommerce,
    ShipOrderShippingScheduledList = ShipOrderScheduled,
    ProductionScheduledList = ProductionScheduled,
    EcommerceShippingSchedule = ShipOrderEcommerce,
    ShipOrderListViewItems = ShipOrderScheduled,
    ShipOrders = ShipOrderScheduled,

    [Description("Transfer")]
    Transfer = 11,
    [Description("Sale Order List")]
    SaleOrderList = 12,
}
