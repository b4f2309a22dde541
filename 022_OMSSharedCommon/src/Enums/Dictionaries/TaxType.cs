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
}
