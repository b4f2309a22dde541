/*
 * Wraps a SQL string given at construction as a migration, and Migrate stores that string as the
 * script the runner executes.
 */
namespace MireDex.Database.Migration
{
    using MireDex.Database.Migration.Infrastructure;

    public class DatabaseMigration : DbMigration
    {
        private readonly string _sql;

        public DatabaseMigration(string sql)
        {
            this._sql = sql;
        }

        public override void Migrate()
        {
            this.SetRawSql(this._sql);
        }
    }
}
