/*
 * Receive progress of a whole transfer order. None, PartiallyReceived and Received are 0, 1 and 2,
 * the same values as in TransferOrderItemReceiveStatus.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.TransferOrder;

public enum TransferOrderReceiveStatus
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
