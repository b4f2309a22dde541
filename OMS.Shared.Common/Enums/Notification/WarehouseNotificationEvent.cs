/*
 * Warehouse events that can raise notifications, explicitly numbered 0 to 5; None has no
 * Description, unlike the other five members.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Notification;

public enum WarehouseNotificationEvent
{
    None = 0,
    [Description("Ship Order Shipped")]
    ShipOrderShipped = 1,
    [Description("Payment Created By Link")]
    PaymentCreatedByLink = 2,
    [Description("Item Receipt Created")]
    ItemReceiptCreated = 3,
    [Description("Item Receipt Approved")]
    ItemReceiptApproved = 4,
    [Description("Item Receipt Damaged Goods")]
    ItemReceiptDamagedGoods = 5,
}
