using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// What the contract-lock gate does when it finds a protected line changed
/// at save: refuse outright, or allow the save.
/// </summary>
public enum ContractLockPolicy
{
    /// <summary>
    /// Block is 0, so an unset policy value blocks the save.
    /// </summary>
    [Name("Block")]
    [Description("Block")]
    Block = 0,
    [Name("Warn And Proceed")]
    [Description("Warn And Proceed")]
    WarnAndProceed = 1
}
