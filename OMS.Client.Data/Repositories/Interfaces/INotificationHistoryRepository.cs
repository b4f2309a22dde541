/*
 * Declares saving and loading of notification-history records and a count per user.
 */
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface INotificationHistoryRepository
{
	Task<object> SaveInTransaction(NotificationHistoryEntity entity);
	/// <summary>
	/// Filters by ids, an optional user id and one NotificationHistoryType.
	/// </summary>
	Task<IList<NotificationHistoryEntity>> Load(IList<long> ids, long? userId, NotificationHistoryType notificationHistoryType);
	Task<long> ExistNotificationsCount(long? userId);
}
