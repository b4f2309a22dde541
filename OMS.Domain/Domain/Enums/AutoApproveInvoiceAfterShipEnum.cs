/*
 * Three-state approval setting: None is -1, so the implicit False becomes 0 and True becomes 1.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Domain.Enums;

public enum AutoApproveInvoiceAfterShipEnum
{
    [Name("")]
    None = -1,
    [Name("Not Approving after Ship")]
    False,
    [Name("Approving Invoice After Ship")]
    True,
}
