/*
 * Derives from EntityBase directly, so it has no Name or Json. It records a remote notification,
 * its remote user and its type.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Client.Data.Enums;

namespace OMS.Client.Data.Entities;

public class NotificationHistoryEntity : EntityBase
{
    public virtual long? RemoteId { get; set; }
    public virtual long? RemoteUserId { get; set; }
    public virtual NotificationHistoryType NotificationHistoryType { get; set; }
}
