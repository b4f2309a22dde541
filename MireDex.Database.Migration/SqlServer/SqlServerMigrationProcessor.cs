/*
 * Runs migration SQL and history-table queries on an open SQL Server connection held by the base
 * class. Scripts containing GO are split at lines made only of GO and run part by part, optionally
 * inside one transaction for the whole script; other scripts run as a single command. Provider
 * errors from reads and writes are rethrown as Exception carrying the SQL text, while existence
 * checks turn any error into false. Only the table name reaches the read and insert statements,
 * while the schema argument is used by the existence checks.
 */
namespace MireDex.Database.Migration.SqlServer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Text;

    using MireDex.Database.Migration.Infrastructure;

    public class SqlServerMigrationProcessor : MigrationProcessorBase
    {
        /// <summary>
        /// GO is a client-side batch separator rather than T-SQL, so it has to be removed and used
        /// to split the script before sending.
        /// </summary>
        private const string ScriptDelimiter = "GO";
        public SqlServerMigrationProcessor(IDbConnection connection, IDbFactory dbFactory) : base(connection, dbFactory)
        {
        }

        public override DataSet ReadTableData(string schemaName, string tableName)
        {
            return this.Read("SELECT * FROM [{0}]", tableName);
        }

        /// <summary>
        /// Args are inserted with string.Format, so literal braces in the template must be doubled.
        /// The adapter fills the data set over the shared connection.
        /// </summary>
        public override DataSet Read(string template, params object[] args)
        {
            var dataSet = new DataSet();

            using (var command = this.DbFactory.CreateCommand(string.Format(template, args), this.Connection))
            {
                try
                {
                    this.DbFactory.CreateDataAdapter(command).Fill(dataSet);
                    return dataSet;
                }
                catch (DbException ex)
                {
                    throw new Exception(ex.Message + "\r\nWhile processing Read:\r\n\"" + command.CommandText + "\"", ex);
                }
            }
        }

        public override bool SchemaExists(string schemaName)
        {
            return this.Exists("SELECT * FROM sys.schemas WHERE NAME = '{0}'", EscapeLiteral(SafeSchemaName(schemaName)));
        }

        public override bool TableExists(string schemaName, string tableName)
        {
            return this.Exists("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = '{0}' AND TABLE_NAME = '{1}'", EscapeLiteral(SafeSchemaName(schemaName)), EscapeLiteral(tableName));
        }

        /// <summary>
        /// A null or empty name falls back to dbo, SQL Server's default schema.
        /// </summary>
        private static string SafeSchemaName(string schemaName)
        {
            return string.IsNullOrEmpty(schemaName) ? "dbo" : schemaName;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside the SQL string literal; for example
        /// O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        
        /// <summary>
        /// Any returned row means true. An empty result or any exception, including a malformed
        /// query, yields false.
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

        /// <summary>
        /// Formatting applies only when args are passed, so a script sent without args goes through
        /// as is, even if it contains braces.
        /// </summary>
        public override void Execute(bool transactionBehaviour, string template, params object[] args)
        {
            Process(args != null && args.Any() ? string.Format(template, args) : template, transactionBehaviour);
        }

        protected override void Process(string sql, bool transactionBehaviour)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return;
            }

            // The GO test is a plain substring match. A script containing a word such as CATEGORY
            // also takes the batch path, where it runs as one part because no line equals GO.
            if(sql.IndexOf(ScriptDelimiter, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                ExecuteBatchNonQuery(sql, transactionBehaviour);
            }
            else
            {
                ExecuteNonQuery(sql, transactionBehaviour);
            }
        }

        /// <summary>
        /// Runs the script as a single command, in its own transaction when requested. On a
        /// provider error the transaction is rolled back and the SQL text is added to the message.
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
        /// With transactionBehaviour, one transaction spans every part, so a failure in any part
        /// also rolls back the parts already run. The transaction is disposed in finally.
        /// </summary>
        private void ExecuteBatchNonQuery(string sql, bool transactionBehaviour)
        {
            IDbTransaction transaction = null;

            if (transactionBehaviour)
            {
                transaction = this.Connection.BeginTransaction();
            }

            // We add a "GO" delimiter at the end of the script
            // so that we can catch the last statements of the script
            sql += "\n"+ScriptDelimiter;
            string completeScriptPart = string.Empty;

            using (var command = this.DbFactory.CreateCommand(sql, this.Connection))
            {
                if (transaction != null)
                {
                    command.Transaction = transaction;
                }

                try
                {
                    // Splitting on both CR and LF with empty entries removed turns CRLF into
                    // single breaks and drops blank lines, and kept lines are re-joined with LF.
                    // For example, "CREATE TABLE T(a int)\r\nGO\r\nINSERT T VALUES(1)" runs
                    // "CREATE TABLE T(a int)\n" and then "INSERT T VALUES(1)\n".
                    foreach (string line in sql.Split(new [] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // A line is a delimiter only when, after trimming, it is GO in any letter
                        // case; GO followed by a count or a trailing comment stays as SQL.
                        if (String.Equals((line.ToUpperInvariant().Trim()), ScriptDelimiter))
                        {
                            // Consecutive GO lines send no empty command because an empty part is
                            // skipped.
                            if (!string.IsNullOrEmpty(completeScriptPart))
                            {
                                // This line is an delimiter, execute the current script part
                                command.CommandText = completeScriptPart;
                                command.CommandTimeout = 0; //indefinitly
                                command.ExecuteNonQuery();
                                completeScriptPart = string.Empty;
                            }
                        }
                        else
                        {
                            // This line is not a delimiter, leave it on the command text
                            completeScriptPart += line + "\n";
                        }
                    }

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
                catch (DbException ex)
                {
                    if (transaction != null)
                    {
                        transaction.Rollback();
                    }

                    // CommandText holds the part that failed, so the message shows only that part.
                    throw new Exception(ex.Message + "\r\nWhile Processing:\r\n\"" + command.CommandText + "\"", ex);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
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
                    // Null dictionary values are stored as DBNull.Value, the ADO.NET
                    // representation of SQL NULL.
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
