/*
 * Saves a sync log through SyncLogRepository on a migrated temp database, then reads it back by id
 * and checks each mapped field.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Core.Init;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories;
using Xunit;

namespace OMS.Tests.Data;

public class OfflineRepositoryTests
{
    [Fact]
    public async Task SyncLogRepository_SavesAndReadsBackThroughItsMapping()
    {
        using var db = new LocalDatabase();
        db.Migrate();
        var nh = new NhInitFactory(db, new DataInterceptor());
        var lastSync = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);

        object id;
        using (var provider = new CoreDataProvider(nh))
        {
            id = await new SyncLogRepository(provider).Save(new SyncLogEntity
            {
                Name = "Customers", Type = OfflineSyncEntities.Customer, LastSyncDate = lastSync,
            });
        }

        // A second provider does the read, so the checked values are the ones that came back
        // through the mapping rather than the object that was saved.
        using (var provider = new CoreDataProvider(nh))
        {
            var read = await new SyncLogRepository(provider).GetEntityById((long)id);

            Assert.Equal("Customers", read.Name);
            Assert.Equal(OfflineSyncEntities.Customer, read.Type);
            Assert.Equal(lastSync, read.LastSyncDate);
            // DateTime equality ignores Kind, so UTC has to be checked apart from the value.
            Assert.Equal(DateTimeKind.Utc, read.LastSyncDate.Kind);
            Assert.False(read.Deleted);
        }
    }
}
