/*
 * Creates a migration processor for a given connection string.
 */
using MireDex.Database.Migration.Infrastructure;

namespace OMS.Server.Migrations.Infrastructure
{
    public interface IMigrationProcessorFactory
    {
        IMigrationProcessor Create(string connectionString);
    }
}
