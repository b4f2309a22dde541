/*
 * Maps SyncLogEntity to SyncLogs with the base columns and Name. The sync type is stored as a
 * number, and LastSyncDate goes through UtcCustomDateTimeType.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class SyncLogMap : ClassMap<SyncLogEntity>
{
    public SyncLogMap()
    {
        Table("[SyncLogs]");

        this.MapBase();

        Map(x => x.Name).Column("[Name]");

        Map(x => x.Type).CustomType<OfflineSyncEntities>();
        Map(x => x.LastSyncDate).CustomType<UtcCustomDateTimeType>();
    }
}
