using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// How a vendor line changed between the signed contract quote ("old" set)
/// and the latest save ("new" set).
/// </summary>
public enum ContractLockChangeKind
{
    /// <summary>
    /// The members after None are implicit 1 to 3, so inserting a member renumbers the ones after
    /// it.
    /// </summary>
    None = 0,
    [Name("Line added")]
    [Description("Line added")]
    Added,
    [Name("Line removed")]
    [Description("Line removed")]
    Deleted,
    [Name("Line changed")]
    [Description("Line changed")]
    Modified
}
