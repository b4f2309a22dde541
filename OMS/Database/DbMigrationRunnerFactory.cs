/*
 * Builds an SQLite migration runner that combines initialization migrations loaded from a folder
 * with patch migrations found by reflection. Before the runner is returned, an existing database
 * file is prepared for the version manager. If the file has no migration history table, one is
 * created. If the table is already there, one stored version string is rewritten.
 */
using MireDex.Common.Logger;
using MireDex.Database.Migration;
using MireDex.Database.Migration.Infrastructure;
using MireDex.Database.Migration.Sqlite;
using MireDex.Database.Migration.Versioning;
using OMS.Server.Migrations.Infrastructure;
using System.Data.Common;
using System.IO;
using System.Reflection;

namespace OMS.Database
{
    public class DbMigrationRunnerFactory
    {
        public IDbMigrationRunner Create(string connectionString, string path)
        {
            var processorFactory = new SqliteMigrationProcessorFactory();

            var dbConnectionStringBuilder = new DbConnectionStringBuilder
            {
                ConnectionString = connectionString
            };

            // Reads the file path from the Data Source key; File.Exists returns false for null, so
            // a missing key is treated like a database that does not exist yet.
            var dataSource = dbConnectionStringBuilder["Data Source"] as string;

            var exist = File.Exists(dataSource);

            Assembly assembly = GetType().Assembly;

            var loader = new InitializationMigrationLoader(path);
            var patchLoader = new PatchLoader();

            var versionManager = new VersionManager(connectionString, processorFactory, assembly);

            // When the database file does not exist, neither branch runs and the version manager
            // is not asked about the table.
            if (exist && !versionManager.IsTableExists)
            {
                GenerateMigrationHistory(connectionString, processorFactory);
            }
            else if (exist && versionManager.IsTableExists)
            {
                FixOnePatch(connectionString, processorFactory);
            }

            return new DbMigrationRunner(connectionString, processorFactory, loader, patchLoader, versionManager,
                new LoggerFactory());
        }

        private void GenerateMigrationHistory(string connectionString, SqliteMigrationProcessorFactory processorFactory)
        {
            using IMigrationProcessor processor = processorFactory.Create(connectionString);

            // Creates an empty history table; IF NOT EXISTS makes a repeated call do nothing, and
            // the processor is disposed when the method ends.
            processor.Execute(false, @"
CREATE TABLE IF NOT EXISTS [MigrationHistory]
(
	[Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
	[Version] NVARCHAR(255),
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
	[UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);");
        }

        /// <summary>
        /// Runs on every start while the table exists; once the version has been rewritten the
        /// UPDATE matches no rows, so repeating it changes nothing.
        /// </summary>
        private void FixOnePatch(string connectionString, SqliteMigrationProcessorFactory processorFactory)
        {
            using IMigrationProcessor processor = processorFactory.Create(connectionString);

            //fix to remove the invalid patch time
            processor.Execute(false, @"UPDATE MigrationHistory
                                        SET Version = '20230324_1103'
                                        WHERE Version = '20232403_1103'");
        }
    }
}
