/*
 * Creates the NotificationHistory table if it is missing, with indexes on Id, RemoteId,
 * RemoteUserId and NotificationHistoryType.
 */
using OMS.Database.Migrations.Base;

namespace OMS.Database.Migrations;

public class _20231023_1611 : DbMigration
{
    /// <summary>
    /// Because Id is an INTEGER PRIMARY KEY, SQLite fills it in when an insert omits it. Deleted
    /// defaults to false, and CreateDate defaults to the current UTC time.
    /// </summary>
    public override string SqlScript =>
        @"CREATE TABLE IF NOT EXISTS [NotificationHistory]
(
    [Id] INTEGER NOT NULL PRIMARY KEY,
	[RemoteId] INTEGER NULL,
    [RemoteUserId] INTEGER NULL,
    [NotificationHistoryType] INTEGER NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);

CREATE INDEX IF NOT EXISTS IX_NotificationHistory_Id ON [NotificationHistory]([Id]);
CREATE INDEX IF NOT EXISTS IX_NotificationHistory_RemoteId ON [NotificationHistory]([RemoteId]);
CREATE INDEX IF NOT EXISTS IX_NotificationHistory_RemoteUserId ON [NotificationHistory]([RemoteUserId]);
CREATE INDEX IF NOT EXISTS IX_NotificationHistory_NotificationHistoryType ON [NotificationHistory]([NotificationHistoryType]);";
}
