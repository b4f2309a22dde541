/*
 * Lists list-view page types, each paired with a Description label.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;
/// <summary>
/// Implicit values run from None 0 to TransferOrderEdit 10. Insert new pages only at the end.
/// </summary>
public enum OrderListViewItemsPageType
{
    /// <summary>
    /// None carries no Description attribute, unlike every other member.
    /// </summary>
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


    /// <summary>
    /// Transfer is given 11 explicitly. That is the same number the implicit run would give it
    /// after TransferOrderEdit at 10.
    /// </summary>
    [Description("Transfer")]
    Transfer = 11,
}
