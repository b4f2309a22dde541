using System.ComponentModel;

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
    [Description("Regular")]
    Regular,

    [Description("Default Tax Code")]
    DefaultTaxCode = 3,
    [Description("Product And Service")]
    ProductAndService = 4,
    [Description("Sale")]
    Sale = 5,
    [Description("Full")]
    Full = 6,
    [Description("Not Taxable")]
    NotTaxable = 7,
    [Description("No Tax")]
    NoTax = 8,
    [Description("X Tax")]
    XTax = 9,
}
