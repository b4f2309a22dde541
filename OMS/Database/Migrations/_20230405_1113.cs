/*
 * Creates the ChartOfAccounts table and its Id and RemoteId indexes. Each statement is guarded
 * with IF NOT EXISTS, so running the script again leaves existing objects untouched.
 */
using OMS.Database.Migrations.Base;

namespace OMS.Database.Migrations;


public class _20230405_1113 : DbMigration
{
    /// <summary>
    /// Every insert must supply Json, because it is required and has no default. Deleted defaults
    /// to false, and CreateDate defaults to the current UTC time.
    /// </summary>
    public override string SqlScript =>
        @"CREATE TABLE IF NOT EXISTS [ChartOfAccounts]
                                     (
                                         [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
                                     	[RemoteId] INTEGER NULL,
                                         [Name] NVARCHAR(255) NULL,
                                         [AccountType] INTEGER NULL,
                                         [DefaultForType] INTEGER NULL,
                                         [Json] TEXT NOT NULL,
                                         [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
                                         [UpdateDate] DATETIME NULL,
                                         [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
                                     );
                                     
                                     CREATE INDEX IF NOT EXISTS IX_ChartOfAccounts_Id ON [ChartOfAccounts]([Id]);
                                     CREATE INDEX IF NOT EXISTS IX_ChartOfAccounts_RemoteId ON [ChartOfAccounts]([RemoteId]);";
}
