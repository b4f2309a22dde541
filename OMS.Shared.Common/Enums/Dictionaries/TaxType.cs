/*
 * Lists tax types numbered 0 to 7 without gaps, each labelled through Description; the labels
 * match the member names apart from added spaces.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dictionaries;

/// <summary>
/// Zero is Regular, the default.
/// </summary>
public enum TaxType
{
    [Description("Regular")]
    Regular = 0,

    [Description("Calculated")]
    Calculated = 1,

    [Description("Fixed")]
    Fixed = 2,
    [Description("Tax")]
    Tax = 3,
    [Description("Sales Tax")]
    SalesTax = 4,
    [Description("Inventory")]
    Inventory = 5,
    [Description("Item Tax Code")]
    ItemTaxCode = 6,
    [Description("Purchase Tax")]
    PurchaseTax = 7,
}
