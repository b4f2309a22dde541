/*
 * Abstraction for creating connections, commands and data adapters; in DbFactoryBase, the
 * two-argument CreateCommand passes a null transaction to the three-argument one.
 */
using System.Data;

namespace MireDex.Database.Migration.Infrastructure
{
    public interface IDbFactory
    {
        IDbConnection CreateConnection(string connectionString);

        IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction);

        IDbDataAdapter CreateDataAdapter(IDbCommand command);

        IDbCommand CreateCommand(string commandText, IDbConnection connection);
    }
}
