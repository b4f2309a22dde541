/*
 * Runs migration SQL and history queries against SQLite over the base class's open connection.
 * Scripts containing ;-- are split at lines made only of ;-- and executed part by part, each part
 * in its own transaction when requested; other scripts run as one command. Schema checks report
 * success without a query, and table lookups use sqlite_master by name. Provider errors are
 * rethrown as Exception with the SQL text, while existence checks return false on any error.
 */
namespace MireDex.Database.Migration.Sqlite
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Text;

    using MireDex.Database.Migration.Infrastructure;

    public class SqliteMigrationProcessor : MigrationProcessorBase
    {
        /// <summary>
        /// A line holding only ;-- ends a part. Since -- starts a SQL comment, the line is still
        /// valid SQL when it stays in the part text.
        /// </summary>
        private const string ScriptDelimiter = ";--";

        public SqliteMigrationProcessor(IDbConnection connection, IDbFactory dbFactory) : base(connection, dbFactory)
        {
        }

        public override DataSet ReadTableData(string schemaName, string tableName)
        {
            return this.Read("SELECT * FROM [{0}]", tableName);
        }

        public override DataSet Read(string template, params object[] args)
        {
            var dataSet = new DataSet();

            using (var command = this.DbFactory.CreateCommand(string.Format(template, args), this.Connection))
            {
                try
                {
                    this.DbFactory.CreateDataAdapter(command).Fill(dataSet);
                }
                catch (DbException ex)
                {
                    throw new Exception(ex.Message + "\r\nWhile processing Read:\r\n\"" + command.CommandText + "\"", ex);
                }
            }
            return dataSet;
        }

        /// <summary>
        /// Returns true without a query, so callers passing any schema name, including dbo from the
        /// default metadata, go on to the table check.
        /// </summary>
        public override bool SchemaExists(string schemaName)
        {
            return true;
        }

        public override bool TableExists(string schemaName, string tableName)
        {
            // Quotes in the name are doubled before it goes into the literal, and the schema
            // argument is ignored.
            return this.Exists("SELECT name FROM sqlite_master WHERE type='table' AND name='{0}';", tableName == null ? null : tableName.Replace("'", "''"));
        }

        /// <summary>
        /// Any returned row means true; no row or any exception yields false.
        /// </summary>
        public override bool Exists(string template, params object[] args)
        {
            using (var command = this.DbFactory.CreateCommand(string.Format(template, args), this.Connection))
            {
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        if (!reader.Read())
                        {
                            return false;
                        }

                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override void Execute(bool transactionBehaviour, string template, params object[] args)
        {
            // Formatting applies only when args are passed, so literal braces survive in scripts
            // sent without args.
            Process(args != null && args.Any() ? string.Format(template, args) : template, transactionBehaviour);
        }

        protected override void Process(string sql, bool transactionBehaviour)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return;
            }

            // This is a substring test, so ;-- anywhere sends the script to the batch path. There,
            // if no line is exactly ;--, the whole script runs as one part at the appended
            // delimiter.
            if (sql.IndexOf(ScriptDelimiter, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                ExecuteBatchNonQuery(sql, transactionBehaviour);
            }
            else
            {
                ExecuteNonQuery(sql, transactionBehaviour);
            }

        }

        /// <summary>
        /// Runs the whole script as one command, optionally in a transaction that is rolled back on
        /// a provider error before the error is rethrown with the SQL text.
        /// </summary>
        private void ExecuteNonQuery(string sql, bool transactionBehaviour)
        {
            IDbTransaction transaction = null;
            try
            {
                if (transactionBehaviour)
                {
                    transaction = this.Connection.BeginTransaction();
                }

                using (var command = this.DbFactory.CreateCommand(sql, this.Connection))
                {
                    if (transaction != null)
                    {
                        command.Transaction = transaction;
                    }

                    command.CommandTimeout = 0; //indefinitly
                    command.ExecuteNonQuery();
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
            catch (DbException ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                throw new Exception(ex.Message + "\r\nWhile Processing:\r\n\"" + sql + "\"", ex);
            }
        }

        /// <summary>
        /// Unlike the SQL Server processor, each part gets its own transaction, so a failure rolls
        /// back only the failing part and earlier parts stay committed.
        /// </summary>
        private void ExecuteBatchNonQuery(string sql, bool transactionBehaviour)
        {
            IDbTransaction transaction = null;

            // We add a ";--" delimiter at the end of the script
            sql += "\n" + ScriptDelimiter;
            // The command is created with the whole script, but its text is replaced by each part
            // before execution; the using declaration disposes it when the method ends.
            using var command = this.DbFactory.CreateCommand(sql, this.Connection);

            if (transaction != null)
            {
                command.Transaction = transaction;
            }
            string completeScriptPart = string.Empty;

            try
            {
                // Each line, delimiter included, is appended before the delimiter test, so a part
                // ends with its ;-- line. For example, "CREATE TABLE t(a);\r\n;--\r\nINSERT INTO t
                // VALUES(1);" runs "CREATE TABLE t(a);\n;--\n" and then "INSERT INTO t
                // VALUES(1);\n;--\n".
                foreach (string line in sql.Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    completeScriptPart += line + "\n";

                    // After trimming, the line must equal ;-- exactly; uppercasing has no effect
                    // on these symbol characters.
                    if (!line.ToUpperInvariant().Trim().Equals(ScriptDelimiter, StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    if (string.IsNullOrEmpty(completeScriptPart))
                        continue;

                    // This line is an delimiter, execute the current script part
                    try
                    {
                        // When requested, a transaction is begun for this part and committed right
                        // after the part succeeds.
                        if (transactionBehaviour)
                        {
                            transaction = this.Connection.BeginTransaction();
                        }

                        command.CommandText = completeScriptPart;
                        command.CommandTimeout = 0; //indefinitly
                        command.ExecuteNonQuery();
                        completeScriptPart = string.Empty;

                        if (transaction != null) transaction.Commit();
                    }
                    catch (DbException ex)
                    {
                        // The message carries the text of the failing part, which is still held
                        // because it is cleared only after a successful run.
                        if (transaction != null) transaction.Rollback();

                        throw new Exception(ex.Message + "\r\nWhile Processing:\r\n\"" + completeScriptPart + "\"", ex);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void InsertRow(string schemaName, string tableName, IDictionary<string, string> parameters)
        {
            var sql = new StringBuilder();

            var parameterKeys = parameters.Keys.ToArray();

            var valuesParameter = new StringBuilder();
            var headersParameter = new StringBuilder();

            for (var i = 0; i < parameterKeys.Count(); i++)
            {
                headersParameter.AppendFormat("[{0}]", parameterKeys[i]);
                valuesParameter.AppendFormat("@p{0}", i);

                if (i != parameterKeys.Count() - 1)
                {
                    valuesParameter.Append(",");
                    headersParameter.Append(",");
                }
            }

            sql.AppendFormat("INSERT INTO [{0}] ({1}) VALUES ({2})", tableName, headersParameter, valuesParameter);

            using (var command = this.DbFactory.CreateCommand(sql.ToString(), this.Connection))
            {
                for (var i = 0; i < parameterKeys.Count(); i++)
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = (object)parameters[parameterKeys[i]] ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }

                try
                {
                    command.ExecuteNonQuery();
                }
                catch (DbException ex)
                {
                    throw new Exception(ex.Message + "\r\nWhile Processing:\r\n\"" + command.CommandText + "\"", ex);
                }
            }
        }
    }
}
