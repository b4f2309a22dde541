/*
 * Chooses how an item is labelled on lines: by name, by SKU, by both, by neither, or by other item
 * fields.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Settings;

/// <summary>
/// How item lines are labelled. Value 3 shows both SKU and name.
/// </summary>
public enum ItemNameDisplayMode
{
    [Description("Show Item Name")]
    ShowItemName = 0,

    [Description("Show SKU")]
    ShowSku = 1,

    [Description("Not Show SKU or Item Name")]
    NotShowSkuOrItemName = 2,

    [Description("Show Sku and Item Name")]
    ShowSkuAndItemName = 3,
    /// <summary>
    /// Default has no explicit value, so it takes ShowSkuAndItemName's 3 plus one, giving 4. Values
    /// 5, 6, 8, 10 to 15, 17 and 18 have no member.
    /// </summary>
    [Description("Default")]
    Default,
    [Description("Item Number And Mill Number")]
    ItemNumberAndMillNumber = 7,
    [Description("Mill Number")]
    MillNumber = 9,




    [Description("Name And Description")]
    NameAndDescription = 16,



    [Description("Vendor And Hide Customer")]
    VendorAndHideCustomer = 19,

    [Description("Distributor Sku")]
    DistributorSku = 20,

    [Description("Only Inventory")]
    OnlyInventory = 21,
    [Description("Item Description")]
    ItemDescription = 22,
    [Description("Customer Item Name")]
    CustomerItemName = 23,
}
