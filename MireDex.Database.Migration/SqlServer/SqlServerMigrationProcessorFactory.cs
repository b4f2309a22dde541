/*
 * Builds a SQL Server processor over a newly opened connection, so each Create is a separate
 * connection. An open failure, such as a missing database, propagates to the caller.
 */
namespace MireDex.Database.Migration.SqlServer
{
    using MireDex.Database.Migration.Infrastructure;

    using OMS.Server.Migrations.Infrastructure;

    public class SqlServerMigrationProcessorFactory : IMigrationProcessorFactory
    {
        public IMigrationProcessor Create(string connectionString)
        {
            var dbFactory = new SqlServerDbFactory();
            var connection = dbFactory.CreateConnection(connectionString);
            connection.Open();
            return new SqlServerMigrationProcessor(connection, dbFactory);
        }
    }
}
