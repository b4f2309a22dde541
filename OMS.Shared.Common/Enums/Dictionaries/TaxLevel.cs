/*
 * Levels at which tax applies, each with a description. Order is the zero default.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dictionaries;

public enum TaxLevel
{
    [Description("Order")]
    Order = 0,

    [Description("Item")]
    Item = 1,

    [Description("On Total")]
    OnTotal = 2,
    [Description("Level 1")]
    Level1 = 3,
}
