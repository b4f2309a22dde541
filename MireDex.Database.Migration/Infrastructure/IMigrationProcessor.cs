/*
 * Contract for a disposable database worker bound to one connection string. It reads data sets,
 * checks whether schemas, tables or template-built queries find something, executes templated
 * statements with or without a transaction, and inserts rows from column-value pairs.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace MireDex.Database.Migration.Infrastructure
{
    public interface IMigrationProcessor : IDisposable
    {
        string ConnectionString { get; }
        DataSet ReadTableData(string schemaName, string tableName);
        DataSet Read(string template, params object[] args);
        bool SchemaExists(string schemaName);
        bool TableExists(string schemaName, string tableName);
        bool Exists(string template, params object[] args);
        void Execute(bool transactionBehaviour, string template, params object[] args);
        void InsertRow(string schemaName, string tableName, IDictionary<string, string> parameters);
    }
}
