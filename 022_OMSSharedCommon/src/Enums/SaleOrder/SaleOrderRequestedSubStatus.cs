using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Marks whether an order came in as a request.
/// </summary>
public enum SaleOrderRequestedSubStatus
{
    [Description("Default")]
    Default = 0,
    [Description("Request")]
    Request = 1,
}
