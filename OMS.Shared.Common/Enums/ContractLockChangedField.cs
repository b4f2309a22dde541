using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Which field of a modified line changed.
/// </summary>
public enum ContractLockChangedField
{
    /// <summary>
    /// This is only meaningful for a Modified change. Members after None take implicit values 1 to
    /// 4.
    /// </summary>
    None = 0,
    [Name("Item")]
    [Description("Item")]
    Item,
    [Name("Quantity")]
    [Description("Quantity")]
    Quantity,
    [Name("Rate")]
    [Description("Rate")]
    Rate,
    [Name("Discount")]
    [Description("Discount")]
    Discount,

}
