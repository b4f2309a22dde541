/*
 * Delivery status of a ship order item package, from label created to delivered or returned, each
 * with a label and colour. OnTheWay and DeliveryAttempted share a colour.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShipOrderItemPackageDeliveryStatus
{
    [Description("None")]
    [StatusColor("#757575")]
    None = 0,
    
    [Description("Label Created")]
    [StatusColor("#2196F3")]
    LabelCreated = 1,
    
    [Description("On The Way")]
    [StatusColor("#F57C00")]
    OnTheWay = 2,
    
    [Description("Delivery Attempted")]
    [StatusColor("#F57C00")]
    DeliveryAttempted = 3,
    
    [Description("Delivered")]
    [StatusColor("#4CAF50")]
    Delivered = 4,

    /// <summary>
    /// ReturnedToSender is the last defined value, 5.
    /// </summary>
    [Description("Returned To Sender")]
    [StatusColor("#F44336")]
    ReturnedToSender = 5,


}
