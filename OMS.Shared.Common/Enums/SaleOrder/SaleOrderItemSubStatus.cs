/*
 * Lists the secondary states a sale order line can show. Members 0 to 5 carry a Description and a
 * hex colour, while Shipped and Undefined carry only a Description. Some pairs match
 * SaleOrderItemStatus; for example, "Ready to Ship" is blue #2196F3 in both.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Secondary line status shown beside SaleOrderItemStatus. It has colours but no sort position.
/// </summary>
public enum SaleOrderItemSubStatus
{
    [Description("")]
    [StatusColor("#757575")]
    None = 0,

    [Description("Partial Shipped")]
    [StatusColor("#F57C00")]
    PartialShipped = 1,
    
    [Description("Ready to Ship")]
    [StatusColor("#2196F3")]
    ReadyToShip = 2,
    
    [Description("Pending TO")]
    [StatusColor("#F57C00")]
    PendingTransferOrder = 3,
    
    [Description("TO In process")]
    [StatusColor("#9C27B0")]
    TransferOrderInProcess = 4,
    
    [Description("Partial Ready to Ship")]
    [StatusColor("#F57C00")]
    PartialReadyToShip = 5,

    [Description("Shipped")]
    Shipped = 6,
    [Description("Undefined")]
    Undefined = 7,
}
