/*
 * Shared texts for migration messages. FailedToApplyMigration takes a version in {0}, and
 * DbNewerThenApp takes the database and application versions in {0} and {1}, so both need
 * string.Format.
 */
namespace MireDex.Database.Migration
{
    public class Messages
    {
        public const string FailedToLoadDbVersionInfo = "Failed to load db version information.";

        public const string FailedToInitializeDatabase = "Failed to initialize database.";

        public const string FailedToUpdateDatabase = "Failed to update database.";

        public const string FailedToApplyMigration = "Failed to apply migration {0}.";

        public const string NoInitMigrationsFound = "There are no initialization migrations.";

        public const string NoPatchMigrations = "There are no patch migrations.";

        public const string DbNewerThenApp = "Database is newer then application. \r\nDB: {0}\r\nApp: {1}";
    }
}
