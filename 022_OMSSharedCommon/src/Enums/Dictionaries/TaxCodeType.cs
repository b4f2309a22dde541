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
    Regular,
}
