/*
 * Maps NotificationHistoryEntity to NotificationHistory with the base columns from MapBase and no
 * Name or Json. It adds the two remote ids and a type stored as a number through CustomType.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class NotificationHistoryMap : ClassMap<NotificationHistoryEntity>
{
    public NotificationHistoryMap()
    {
        Table("[NotificationHistory]");

        this.MapBase();
        Map(x => x.RemoteId).Column("[RemoteId]");
        Map(x => x.RemoteUserId).Column("[RemoteUserId]");
        Map(x => x.NotificationHistoryType).CustomType<NotificationHistoryType>();
    }
}
