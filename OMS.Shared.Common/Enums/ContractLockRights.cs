using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Per-action rights for the sale-order contract lock, carried as flags so
/// each action can be granted independently:
/// <list type="bullet">
/// <item><see cref="View"/>: view the contract lock details;</item>
/// <item><see cref="Edit"/>: edit a contract locked order;</item>
/// <item><see cref="RemoveLock"/>: remove the lock.</item>
/// </list>
/// </summary>
[System.Flags]
public enum ContractLockRights
{
    /// <summary>
    /// Members are powers of two so that rights can be combined. For example, View | RemoveLock
    /// equals 5. A new right needs the next unused bit, 8.
    /// </summary>
    None = 0,

    [Name("View")]
    [Description("View Contract Lock details")]
    View = 1,

    [Name("Edit")]
    [Description("Edit this Contract Locked Order")]
    Edit = 2,

    [Name("Remove Lock")]
    [Description("Remove the Contract Lock")]
    RemoveLock = 4
}
