/*
 * Supplies the SQLite provider factory to the shared base and overrides connection creation to
 * build a SQLiteConnection directly from the connection string. The connection is returned
 * unopened.
 */
namespace MireDex.Database.Migration.Sqlite
{
    using System.Data;
    using System.Data.Common;
    using System.Data.SQLite;

    using MireDex.Database.Migration.Infrastructure;

    public class SqliteDbFactory : DbFactoryBase
    {
        public SqliteDbFactory() : base(SQLiteFactory.Instance)
        {
        }

        protected override DbProviderFactory CreateProviderFactory()
        {
            return SQLiteFactory.Instance;
        }

        public override IDbConnection CreateConnection(string connectionString)
        {
            return new SQLiteConnection(connectionString);
        }
    }
}
