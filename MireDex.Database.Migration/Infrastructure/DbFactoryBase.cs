/*
 * Builds ADO.NET connections, commands and data adapters from a DbProviderFactory that a subclass
 * supplies, either through the constructor or by overriding CreateProviderFactory. Connections and
 * adapters come from the provider factory. Commands come from the connection passed in, so they
 * always match that connection's provider.
 */
using System.Data;
using System.Data.Common;

namespace MireDex.Database.Migration.Infrastructure
{
    public abstract class DbFactoryBase : IDbFactory
    {
        private DbProviderFactory _providerFactory;

        protected DbFactoryBase(DbProviderFactory providerFactory)
        {
            _providerFactory = providerFactory;
        }

        protected DbFactoryBase()
        {
        }

        /// <summary>
        /// Creates the provider factory on first use when none was passed in, including when the
        /// constructor received null, and reuses it after that.
        /// </summary>
        protected DbProviderFactory ProviderFactory
        {
            get
            {
                if (_providerFactory == null)
                {
                    _providerFactory = CreateProviderFactory();
                }

                return _providerFactory;
            }
        }

        protected abstract DbProviderFactory CreateProviderFactory();

        /// <summary>
        /// Only the connection string is set here; the returned connection is not opened.
        /// </summary>
        public virtual IDbConnection CreateConnection(string connectionString)
        {
            var dbConnection = ProviderFactory.CreateConnection();
            dbConnection.ConnectionString = connectionString;

            return dbConnection;
        }

        public IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction)
        {
            IDbCommand dbCommand = connection.CreateCommand();

            dbCommand.CommandText = commandText;

            // A null transaction leaves the command's Transaction as the connection created it,
            // which the two-argument overload below relies on.
            if (transaction != null)
                dbCommand.Transaction = transaction;

            return dbCommand;
        }

        public IDbDataAdapter CreateDataAdapter(IDbCommand command)
        {
            var dbDataAdapter = ProviderFactory.CreateDataAdapter();

            ((IDbDataAdapter)dbDataAdapter).SelectCommand = command;

            return dbDataAdapter;
        }

        public IDbCommand CreateCommand(string commandText, IDbConnection connection)
        {
            return CreateCommand(commandText, connection, null);
        }
    }
}
