/*
 * Receive progress of a single transfer order item. None has an empty Description, and values 0 to
 * 2 match TransferOrderReceiveStatus member for member.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.TransferOrder;

public enum TransferOrderItemReceiveStatus
{
    [StatusColor("#757575")]
    [Description("")]
    None = 0,

    [StatusColor("#2196F3")]
    [Description("Partially Received")]
    PartiallyReceived = 1,

    [StatusColor("#4CAF50")]
    [Description("Received")]
    Received = 2
}
