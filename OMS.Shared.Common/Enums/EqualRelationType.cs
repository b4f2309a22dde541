/*
 * Holds combinable comparison relations as bit flags, so Equal | EqualOrMore is 5; None (0) means
 * no relation is set.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

[Flags]
public enum EqualRelationType
{
    [Description("None")]
    None = 0,
    [Description("Equal")]
    Equal = 1,
    [Description("Less Or Equal")]
    LessOrEqual = 2,
    [Description("Equal Or More")]
    EqualOrMore = 4,
    [Description("Div By Two")]
    DivByTwo = 8
}
