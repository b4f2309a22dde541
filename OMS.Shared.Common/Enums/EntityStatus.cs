using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Whether a record is in use (Active) or kept only for history (Inactive).
/// </summary>
public enum EntityStatus
{
    [Description("Active")]
    Active = 0,

    [Description("Inactive")]
    Inactive = 1,
}
