/*
 * Creates a SQLite processor over a newly opened connection. If opening fails, the connection is
 * disposed before the exception is rethrown, so a failed Create leaves no connection behind.
 */
namespace MireDex.Database.Migration.Sqlite
{
    using MireDex.Database.Migration.Infrastructure;
    using OMS.Server.Migrations.Infrastructure;

    public class SqliteMigrationProcessorFactory : IMigrationProcessorFactory
    {
        public IMigrationProcessor Create(string connectionString)
        {
            var dbFactory = new SqliteDbFactory();
            var connection = dbFactory.CreateConnection(connectionString);
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return new SqliteMigrationProcessor(connection, dbFactory);
        }
    }
}
