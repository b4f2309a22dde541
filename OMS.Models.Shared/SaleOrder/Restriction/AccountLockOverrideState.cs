/*
 * How far an account lock has been overridden, with matching display labels.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public enum AccountLockOverrideState
{
    [Name("Not Overridden"),
     Description("Not Overridden")]
    NotOverridden,

    [Name("Partially Overridden"),
     Description("Partially Overridden")]
    PartiallyOverridden,

    [Name("Fully Overridden"),
     Description("Fully Overridden")]
    FullyOverridden,

    /// <summary>
    /// None is pinned to 3, after the override states, so the zero default is NotOverridden rather
    /// than None. None has a Description but no Name.
    /// </summary>
    [Description("None")]
    None = 3,
}
