/*
 * Sync outcomes and sync kinds, each member labeled by a Description attribute. Members of the
 * first four SyncStatus values and all of SyncType also carry a StatusColor hex string.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SyncStatus
    {
        [Description("")]
        [StatusColor("#757575")]
        None = 0,
        [Description("Success")]
        [StatusColor("#4CAF50")]
        Success,
        [Description("Fail")]
        [StatusColor("#F44336")]
        Fail,
        [Description("Pending")]
        [StatusColor("#F57C00")]
        Pending,

        /// <summary>
        /// Failed, Synced and Unsynced, 4 to 6, carry no StatusColor attribute, unlike None through
        /// Pending.
        /// </summary>
        [Description("Failed")]
        Failed = 4,
        [Description("Synced")]
        Synced = 5,
        [Description("Unsynced")]
        Unsynced = 6,
    }
    /// <summary>
    /// None has the same color string as SyncStatus.None; the four sync kinds all share one other
    /// color string, the one on SyncStatus.Success.
    /// </summary>
    public enum SyncType
    {
        [Description("")]
        [StatusColor("#757575")]
        None = 0,
        [Description("First Sync To QB")]
        [StatusColor("#4CAF50")]
        FirstSyncToQB,
        [Description("First Sync To Squid")]
        [StatusColor("#4CAF50")]
        FirstSyncToSquid,
        [Description("Updated From QB To Squid")]
        [StatusColor("#4CAF50")]
        UpdatedFromQBToSquid,
        [Description("Update From Squid To QB")]
        [StatusColor("#4CAF50")]
        UpdateFromSquidToQB
    }
}
