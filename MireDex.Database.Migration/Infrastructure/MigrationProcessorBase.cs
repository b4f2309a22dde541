/*
 * Base for migration processors that hold one connection and a factory for building commands on
 * it. Derived classes supply the reading, existence checks, script execution and row insertion.
 * The base checks its inputs, takes a snapshot of the connection string and disposes the
 * connection at most once.
 */
using MireDex.Database.Migration.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;

namespace MireDex.Database.Migration.Infrastructure
{
    public abstract class MigrationProcessorBase : IMigrationProcessor
    {
        private bool _isDisposed;

        protected MigrationProcessorBase(IDbConnection connection, IDbFactory dbFactory)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (dbFactory == null)
            {
                throw new ArgumentNullException(nameof(dbFactory));
            }

            Connection = connection;
            DbFactory = dbFactory;
            // Captured once here, so later changes to the connection's string do not show up in
            // ConnectionString.
            ConnectionString = connection.ConnectionString;
        }

        public string ConnectionString { get; }

        protected IDbConnection Connection { get; }

        protected IDbFactory DbFactory { get; }

        public void Dispose()
        {
            // The flag turns every Dispose call after the first into a no-op.
            if (!_isDisposed)
            {
                Dispose(true);

                _isDisposed = true;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The connection is disposed only when its state is something other than Closed.
            if (Connection.State != ConnectionState.Closed)
                Connection.Dispose();
        }

        public abstract DataSet ReadTableData(string schemaName, string tableName);

        public abstract DataSet Read(string template, params object[] args);

        public abstract bool SchemaExists(string schemaName);

        public abstract bool TableExists(string schemaName, string tableName);

        public abstract bool Exists(string template, params object[] args);

        /// <summary>
        /// Protected hook with a transaction flag that subclasses implement; it is not part of
        /// IMigrationProcessor.
        /// </summary>
        protected abstract void Process(string sql, bool transactionBehaviour);

        public abstract void Execute(bool transactionBehaviour, string template, params object[] args);

        public abstract void InsertRow(string schemaName, string tableName, IDictionary<string, string> parameters);
    }
}
