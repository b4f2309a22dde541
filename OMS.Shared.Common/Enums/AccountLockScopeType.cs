/*
 * Lists how far an account lock reaches: CustomerOnly is 0, SelectedRelated is 1 and AllRelated is
 * 2, each with matching Name and Description text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum AccountLockScopeType
{
    [Name("This customer only")]
    [Description("This customer only")]
    CustomerOnly = 0,

    [Name("Selected related accounts")]
    [Description("Selected related accounts")]
    SelectedRelated,

    [Name("All related accounts")]
    [Description("All related accounts")]
    AllRelated,
}
