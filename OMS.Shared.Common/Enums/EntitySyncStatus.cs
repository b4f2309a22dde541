/*
 * Tracks an entity's sync state, and each member carries Description display text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;
public enum EntitySyncStatus
{
    [Description("Not Synced")]
    NotSynced=0,
    [Description("Synced")]
    Synced=1,
    [Description("Broken Record")]
    BrokenRecord=2,
    [Description("Deleted in QB")]
    DeletedInQB=3,

    /// <summary>
    /// Values are set explicitly and skip 4 and 7 to 11, so stored integers map only to these exact
    /// numbers.
    /// </summary>
    [Description("Broken")]
    Broken = 5,
    [Description("Broken Sync Due To Error")]
    BrokenSyncDueToError = 6,
    [Description("Downloaded")]
    Downloaded = 12,
    [Description("Modified")]
    Modified = 13,
}
