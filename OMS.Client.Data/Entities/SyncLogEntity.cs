/*
 * Records when each sync type was last run. It derives from EntityBase, so it has no RemoteId or
 * Json.
 */
using System;
using OMS.Client.Data.Entities.Base;
using OMS.Client.Data.Enums;

namespace OMS.Client.Data.Entities;

public class SyncLogEntity : EntityBase
{
    public virtual string Name { get; set; }
    public virtual OfflineSyncEntities Type { get; set; }
    public virtual DateTime LastSyncDate { get; set; }

}
