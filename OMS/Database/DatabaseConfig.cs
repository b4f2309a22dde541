/*
 * Prepares the database at startup. It first makes sure the database folder exists, then builds a
 * migration runner from the formatted connection string and the base folder, and runs it.
 */
using OMS.Client.Data.Core.Init;

namespace OMS.Database
{
    public class DatabaseConfig
    {
        private readonly IConnectionSettingsProvider _connectionSettingsProvider;

        public DatabaseConfig(IConnectionSettingsProvider connectionSettingsProvider)
        {
            _connectionSettingsProvider = connectionSettingsProvider;
        }

        public void InitDb()
        {
            _connectionSettingsProvider.CheckDatabaseExists();

            string dbFolder = _connectionSettingsProvider.DbFolder;

            // Although the variable is named dbPath, it holds the full connection string, which
            // the factory parses for its Data Source.
            string dbPath = _connectionSettingsProvider.ConnectionString;

            DbMigrationRunnerFactory dbMigrationRunnerFactory = new();

            dbMigrationRunnerFactory
                .Create(dbPath, dbFolder).Run();
        }
    }
}
