/*
 * Base class for migrations. A subclass's Migrate fills SqlScript either from a string or from an
 * embedded resource, and the runner calls Migrate before it reads SqlScript.
 */
namespace MireDex.Database.Migration
{
    using System.IO;
    using System.Reflection;

    using MireDex.Database.Migration.Infrastructure;

    public abstract class DbMigration : IDbMigration
    {
        public abstract void Migrate();

        public string SqlScript { get; private set; }

        protected void SetRawSql(string script)
        {
            this.SqlScript = script;
        }

        protected void SetSqlFromResource(string resourceName)
        {
            var currentAssembly = this.GetType().Assembly;
            // The resource is looked up in the assembly of the concrete subclass, so the name must
            // match a resource embedded there.
            var resourceStream = currentAssembly.GetManifestResourceStream(resourceName);
            using (var streamReader = new StreamReader(resourceStream, true))
            {
                var sql = streamReader.ReadToEnd();
                this.SqlScript = sql;
            }
        }
    }
}
