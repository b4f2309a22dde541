/*
 * Source of a transfer request, numbered 0 through 5. Each member's Name and Description text are
 * identical, and None has empty text for both.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.TransferOrder;

public enum TransferRequestType
{
    [Name("")]
    [Description("")]
    None = 0,

    [Name("Sale Order")]
    [Description("Sale Order")]
    SaleOrder = 1,

    [Name("Auto Request")]
    [Description("Auto Request")]
    AutoRequest = 2,

    [Name("Purchase Order")]
    [Description("Purchase Order")]
    PurchaseOrder = 3,

    [Name("Auto replenishment")]
    [Description("Auto replenishment")]
    AutoReplenishment = 4,

    [Name("Movement")]
    [Description("Movement")]
    Movement = 5
}
