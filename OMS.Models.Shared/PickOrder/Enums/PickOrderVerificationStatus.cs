using System.ComponentModel;

namespace OMS.Models.Shared.PickOrder.Enums;

/// <summary>
/// Picking verification status
/// </summary>
public enum PickOrderVerificationStatus
{
    /// <summary>
    /// Verification is not required (pick order don't need)
    /// </summary>
    [Description("Not Required")]
    NotRequired = 0,

    /// <summary>
    /// Pending verification pick order
    /// </summary>
    [Description("Pending")]
    Pending = 1,

    /// <summary>
    /// Pick order partially verified
    /// </summary>
    [Description("Partial")]
    Partial = 2,

    /// <summary>
    /// Pick order verified
    /// </summary>
    [Description("Verified")]
    Verified = 3
}
