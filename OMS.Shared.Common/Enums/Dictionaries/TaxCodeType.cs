/*
 * Lists tax code types; only Taxable and NonTaxable lack Ignore, so they are the ones that remain
 * wherever Ignore-marked members are left out.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Dictionaries;

/// <summary>
/// Zero is Taxable, so the default is taxable.
/// </summary>
public enum TaxCodeType
{
    [Description("Taxable")]
    Taxable = 0,

    [Description("Non Taxable")]
    NonTaxable = 1,
    /// <summary>
    /// Regular has no explicit number and takes 2, one past NonTaxable.
    /// </summary>
    [Description("Regular")]
    [Ignore]
    Regular,

    [Description("Default Tax Code")]
    [Ignore]
    DefaultTaxCode = 3,
    [Description("Product And Service")]
    [Ignore]
    ProductAndService = 4,
    [Description("Sale")]
    [Ignore]
    Sale = 5,
    [Description("Full")]
    [Ignore]
    Full = 6,
    [Description("X Tax")]
    [Ignore]
    XTax = 9,
}
