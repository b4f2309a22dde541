/*
 * Yes/No value with a third, unset state, None, at -1 and an empty label.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Domain.Enums;

public enum BooleanEnum
{
    [Name("")]
    None = -1,
    [Name("No")]
    False = 0,
    [Name("Yes")]
    True = 1,
}
