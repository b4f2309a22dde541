using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Vendor;

/// <summary>
/// Other is zero, so an unset group falls back to Other.
/// </summary>
public enum VendorItemGroupType
{
    [Description("Other")]
    Other = 0,

    [Description("Gold")]
    Gold = 1,

    [Description("Silver")]
    Silver = 2,

    [Description("Bronze")]
    Bronze = 3
}
