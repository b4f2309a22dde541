/*
 * Supplies the SQL Server client provider factory to the shared base, both at construction and
 * when the base asks for it through CreateProviderFactory.
 */
namespace MireDex.Database.Migration.SqlServer
{
    using System.Data.Common;
    using System.Data.SqlClient;

    using MireDex.Database.Migration.Infrastructure;

    public class SqlServerDbFactory : DbFactoryBase
    {
        public SqlServerDbFactory() : base(SqlClientFactory.Instance)
        {
        }

        protected override DbProviderFactory CreateProviderFactory()
        {
            return SqlClientFactory.Instance;
        }
    }
}
