/*
 * Receipt kinds with Description captions. Only Receive and Return carry a StatusColor. Values run
 * from 0 to 4 and then jump to 7, so 5 and 6 match no member.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.ItemReceipt;

/// <summary>
/// Receive or return. Both share the same color.
/// </summary>
public enum ItemReceiptType
{
    [Description("Receive")]
    [StatusColor("#2196F3")]
    Receive,
    [Description("Return")]
    [StatusColor("#2196F3")]
    Return,
    [Description("Regular")]
    Regular,
    [Description("Items")]
    Items = 3,
    [Description("Purchase Order")]
    PurchaseOrder = 4,
    [Description("Work Order")]
    WorkOrder = 7,
}
