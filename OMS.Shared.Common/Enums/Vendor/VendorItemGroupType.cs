/*
 * Names vendor item groups with display text; Other, Gold, Silver and Bronze lack the Ignore
 * attribute that every member from 4 to 11 carries.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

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

    /// <summary>
    /// From here to the end each member has Ignore, so code reading that attribute can tell these
    /// eight from the four above.
    /// </summary>
    [Description("Preferred Vendor")]
    [Ignore]
    PreferredVendor = 4,
    [Description("Most Recent Cost")]
    [Ignore]
    MostRecentCost = 5,
    [Description("Lowest Cost")]
    [Ignore]
    LowestCost = 6,
    [Description("All")]
    [Ignore]
    All = 7,
    [Description("Item")]
    [Ignore]
    Item = 8,
    [Description("Catalog Item")]
    [Ignore]
    CatalogItem = 9,
    [Description("Nonstock")]
    [Ignore]
    Nonstock = 10,
    [Description("Unknown")]
    [Ignore]
    Unknown = 11
}
