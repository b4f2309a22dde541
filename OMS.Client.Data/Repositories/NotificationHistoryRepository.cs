/*
 * Queries notification history rows for a remote user: Load fetches the rows matching a set of
 * RemoteIds and a history type, and ExistNotificationsCount counts all of that user's rows.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Client.Data.Repositories
{
    public class NotificationHistoryRepository : RepositoryBase<NotificationHistoryEntity>, INotificationHistoryRepository
    {
        public NotificationHistoryRepository(DataProvider dataProvider)
            : base(dataProvider)
        {
        }

        public Task<IList<NotificationHistoryEntity>> Load(
            IList<long> ids, 
            long? userId, 
            NotificationHistoryType notificationHistoryType)
        {
            // All three conditions must hold, so a row is returned only for a listed RemoteId, the
            // given user and the given type.
            return DataProvider.QueryOver<NotificationHistoryEntity>()
                .WhereRestrictionOn(x => x.RemoteId)
                .IsIn(ids.ToArray())
                .And(x => x.RemoteUserId == userId)
                .And(x => x.NotificationHistoryType == notificationHistoryType)
                .ListAsync();
        }

        public Task<long> ExistNotificationsCount(long? userId)
        {
            // Counts as a 64-bit value across every history type.
            return DataProvider.QueryOver<NotificationHistoryEntity>()
                .And(x => x.RemoteUserId == userId)
                .RowCountInt64Async();
        }
    }
}
