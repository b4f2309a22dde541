/*
 * Sync direction between QB and Squid, plus which side takes priority.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SyncDirection
    {
        /// <summary>
        /// Unknown is 0 and so the default.
        /// </summary>
        Unknown = 0,

        FromQBToSquid,

        FromSquidToQB,
    }

    /// <summary>
    /// QbFirst is 0 and so the default.
    /// </summary>
    public enum SyncerPriorityType
    {
        [Description("Qb First")]
        QbFirst = 0,
        [Description("Remove Server First")]
        RemoteServerFirst = 1
    }
}
