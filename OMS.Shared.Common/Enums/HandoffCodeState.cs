using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>Lifecycle state for an entity's Handoff Code (forward-redirect during supersede).</summary>
public enum HandoffCodeState
{
    /// <summary>
    /// None has no Name or Description. Only Pending and Claimed carry labels.
    /// </summary>
    None = 0,
    [Name("Pending")]
    [Description("Pending")]
    Pending = 1,
    [Name("Claimed")]
    [Description("Claimed")]
    Claimed = 2,
}
