/*
 * Brings a database up to date through the version manager. If the migration history cannot be
 * read, it runs every initialization migration and then records all known patch versions as
 * applied. Otherwise it runs only the patches that are absent from the history. Migrations are
 * applied in loader order through one processor per batch, and each patch is recorded right after
 * its SQL succeeds. Failures are logged and surface as MigratorException, and the update path
 * relies on VersionInfo having been filled by LoadVersionInfo first.
 */
namespace MireDex.Database.Migration
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading;

    using MireDex.Common.Logger;
    using MireDex.Database.Migration.Exceptions;
    using MireDex.Database.Migration.Infrastructure;
    using MireDex.Database.Migration.Versioning;

    using OMS.Server.Migrations.Infrastructure;

    /// <summary>
    /// A missing history table triggers full setup; otherwise only unrecorded patches
    /// run. Every failure reaches the caller as MigratorException.
    /// </summary>
    public class DbMigrationRunner : IDbMigrationRunner
    {
        /// <summary>
        /// Passed to the processor factory for each batch of migrations.
        /// </summary>
        private readonly string _connectionString;

        private readonly IMigrationProcessorFactory _processorFactory;

        /// <summary>
        /// Supplies the setup scripts, which run only when no history table is found.
        /// </summary>
        private readonly IMigrationInformationLoader _initializationLoader;

        /// <summary>
        /// Supplies patch migrations, whose versions are also the values written to the history
        /// table.
        /// </summary>
        private readonly IMigrationInformationLoader _patchLoader;

        /// <summary>
        /// Reads and writes the history table; its loaded VersionInfo is what the update path
        /// compares against.
        /// </summary>
        private readonly IVersionManager _versionManager;

        private readonly ILoggerFactory _logger;

        public DbMigrationRunner(
            string connectionString,
            IMigrationProcessorFactory processorFactory,
            IMigrationInformationLoader initializationLoader,
            IMigrationInformationLoader patchLoader,
            IVersionManager versionManager,
            ILoggerFactory logger)
        {
            this._connectionString = connectionString;
            this._processorFactory = processorFactory;
            this._initializationLoader = initializationLoader;
            this._patchLoader = patchLoader;
            this._versionManager = versionManager;
            this._logger = logger;
        }

        public void Run()
        {
            this._logger.TraceLogger.WriteInfo("********** Migration started **********");

            // False means a missing history table, which leads to full setup. An error while
            // reading it is thrown to the caller.
            if (!this.GetDbVersion())
            {
                this.InitializeDatabase();
            }
            else
            {
                this.UpdateDatabase();
            }

            this._logger.TraceLogger.WriteInfo("********** Migration finished **********");
        }

        /// <summary>
        /// Returns whether history was loaded. Exceptions are logged and rethrown as
        /// MigratorException.
        /// </summary>
        private bool GetDbVersion()
        {
            this._logger.TraceLogger.WriteInfo("GetDbVersion - BEGIN");

            try
            {
                var result = this._versionManager.LoadVersionInfo();
                this._logger.TraceLogger.WriteInfo("Version info exists in DB?: {0}", result);
                return result;
            }
            catch (Exception ex)
            {
                this._logger.TraceLogger.WriteError(ex, "Failed to load db version information.");
                throw new MigratorException("Failed to load db version information.", ex);
            }
        }

        /// <summary>
        /// Runs the initialization scripts without recording them, then marks every patch version
        /// as applied, so the next run's update path treats those patches as done and skips them.
        /// </summary>
        private void InitializeDatabase()
        {
            this._logger.TraceLogger.WriteInfo("InitializeDatabase - BEGIN");

            try
            {
                this._logger.TraceLogger.WriteInfo("InitializeDatabase - Loading migrations");

                var migrations = this._initializationLoader.LoadMigrations();

                // An empty initialization set stops the run with MigratorException, while an empty
                // patch set below only logs a warning.
                if (migrations.Count == 0)
                {
                    this._logger.TraceLogger.WriteWarning("DbMigrationRunner: InitializeDatabase - no migrations");
                    throw new MigratorException("There are no initialization migrations.");
                }

                this._logger.TraceLogger.WriteInfo("InitializeDatabase - Migrations count: {0}", migrations.Count);
                this._logger.TraceLogger.WriteInfo("InitializeDatabase - Applying migrations");

                this.ApplyMigrations(migrations, MigrationType.Initialization);

                // Polls up to ten times, one second apart, until the database, schema and history
                // table checks all complete without throwing. The checks' results are discarded,
                // and after ten failed tries the method goes on to register patches anyway.
                for (var i = 0; i < 10; i++)
                {
                    try
                    {
                        var exists = this._versionManager.IsDatabaseExists;
                        var schemaExists = this._versionManager.IsSchemaExists;
                        var tableExists = this._versionManager.IsTableExists;
                        break;
                    }
                    catch
                    {
                        Thread.Sleep(1000);
                    }
                }

                var patches = this._patchLoader.LoadMigrations();

                if (patches.Count == 0)
                {
                    this._logger.TraceLogger.WriteWarning("InitializeDatabase - There are no patch migrations.");
                }

                this._logger.TraceLogger.WriteInfo("InitializeDatabase - Register all patches.");

                // Each version is inserted over its own connection. A failure partway leaves the
                // earlier versions recorded and is wrapped as MigratorException.
                foreach (var migration in patches)
                {
                    this._logger.TraceLogger.WriteInfo("InitializeDatabase - register patch {0}.", migration.Version);
                    this._versionManager.UpdateVersionInfo(migration.Version);
                }
            }
            catch (MigratorException)
            {
                // A MigratorException from an inner step passes through unchanged so it is not
                // wrapped a second time.
                throw;
            }
            catch (Exception ex)
            {
                this._logger.TraceLogger.WriteError(ex, "Failed to initialize database.");
                throw new MigratorException("Failed to initialize database.", ex);
            }

            this._logger.TraceLogger.WriteInfo("InitializeDatabase - END");
        }

        /// <summary>
        /// Applies only the patches missing from the loaded history, in the order the loader
        /// returns them.
        /// </summary>
        private void UpdateDatabase()
        {
            this._logger.TraceLogger.WriteInfo("UpdateDatabase - BEGIN");

            try
            {
                this._logger.TraceLogger.WriteInfo("UpdateDatabase - Loading migrations");
                var migrations = this._patchLoader.LoadMigrations();

                // Having no patch migrations at all ends the update quietly, without the
                // newer-database check below.
                if (migrations.Count == 0)
                {
                    this._logger.TraceLogger.WriteInfo("UpdateDatabase - no migrations");
                    return;
                }

                var updateMigrations = this.FindUpdateMigrations(migrations);

                this._logger.TraceLogger.WriteInfo("UpdateDatabase - New migrations count: {0}", updateMigrations.Count);

                // When nothing is new, the highest recorded version is compared by ordinal order
                // with the last element of the loaded list. For example, DB 005 against app 004
                // compares greater and throws. An empty history gives a null dbVersion, which
                // CompareOrdinal ranks below any string, so no error is raised.
                if (updateMigrations.Count == 0)
                {
                    var dbVersion = this._versionManager.VersionInfo.LatestMigration;
                    var appVersion = migrations[migrations.Count - 1].Version;

                    if (string.CompareOrdinal(dbVersion, appVersion) > 0)
                    {
                        this._logger.TraceLogger.WriteInfo("UpdateDatabase - Database is newer then app: \r\n DB: {0}\r\n App: {1}\r\n", dbVersion, appVersion);
                        throw new MigratorException(string.Format("Database is newer then application. \r\nDB: {0}\r\nApp: {1}", dbVersion, appVersion));
                    }

                    return;
                }

                this._logger.TraceLogger.WriteInfo("UpdateDatabase - Applying migrations");
                this.ApplyMigrations(updateMigrations, MigrationType.Patch);
            }
            catch (MigratorException)
            {
                throw;
            }
            catch (Exception ex)
            {
                this._logger.TraceLogger.WriteError(ex, "Failed to update database.");
                throw new MigratorException(Messages.FailedToUpdateDatabase, ex);
            }

            this._logger.TraceLogger.WriteInfo("UpdateDatabase - END");
        }

        /// <summary>
        /// Keeps input order and checks each version against the in-memory history, so VersionInfo
        /// must already be loaded.
        /// </summary>
        private IList<IMigrationInfo> FindUpdateMigrations(IList<IMigrationInfo> migrations)
        {
            return migrations.Where(x => !_versionManager.VersionInfo.HasMigration(x.Version)).ToList();
        }

        private void ApplyMigrations(IList<IMigrationInfo> migrations, MigrationType migrationType)
        {
            this._logger.TraceLogger.WriteInfo("ApplyMigrations - BEGIN");

            var dbNameStartIndex = this._connectionString.IndexOf("Database", StringComparison.InvariantCultureIgnoreCase);

            if (dbNameStartIndex == -1)
            {
                dbNameStartIndex = this._connectionString.IndexOf("initial catalog", StringComparison.InvariantCultureIgnoreCase);
            }
            var dbNameEndIndex = dbNameStartIndex == -1 ? -1 : this._connectionString.IndexOf(";", dbNameStartIndex, StringComparison.InvariantCultureIgnoreCase);

            // One processor, and so one connection, serves the whole list. It is disposed when all
            // migrations succeed or when the first failure propagates.
            using (var processor = this._processorFactory.Create(this._connectionString))
            {
                foreach (var migrationInfo in migrations)
                {
                    this.ApplyMigration(processor, migrationInfo, migrationType);
                }
            }

            this._logger.TraceLogger.WriteInfo("ApplyMigrations - END");
        }

        /// <summary>
        /// Migrate must run first because it is what fills SqlScript; the processor then executes
        /// that script with the migration's own transaction flag.
        /// </summary>
        private void ApplyMigration(IMigrationProcessor processor, IMigrationInfo migrationInfo, MigrationType migrationType)
        {
            this._logger.TraceLogger.WriteInfo("Apply " + migrationInfo.Version);

            try
            {
                migrationInfo.Migration.Migrate();
                processor.Execute(migrationInfo.TransactionalBehaviour, migrationInfo.Migration.SqlScript);

                // Only patches are written to history here, and initialization versions are not
                // recorded. If the script succeeds but recording fails, the SQL stays applied
                // while its version stays unrecorded.
                if (migrationType == MigrationType.Patch)
                {
                    this._logger.TraceLogger.WriteInfo("Update DB version to " + migrationInfo.Version);
                    this._versionManager.UpdateVersionInfo(migrationInfo.Version);
                    this._logger.TraceLogger.WriteInfo("DB version updated.");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a MigratorException, is wrapped again with the migration
                // version in the message.
                var errorMsg = string.Format("Failed to apply migration {0}.", migrationInfo.Version);
                this._logger.TraceLogger.WriteError(ex, errorMsg);
                throw new MigratorException(errorMsg, ex);
            }

            this._logger.TraceLogger.WriteInfo("DONE migration: {0}", migrationInfo.Version);
        }
    }
}
