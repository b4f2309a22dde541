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
    Bronze = 3,

    [Description("Preferred Vendor")]
    PreferredVendor = 4,
    [Description("Most Recent Cost")]
    MostRecentCost = 5,
    [Description("Lowest Cost")]
    LowestCost = 6,
    [Description("All")]
    All = 7,
    [Description("Item")]
    Item = 8,
    [Description("Catalog Item")]
    CatalogItem = 9,
    [Description("Nonstock")]
    Nonstock = 10,
    [Description("Unknown")]
    Unknown = 11
}
