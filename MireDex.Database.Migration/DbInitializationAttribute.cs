/*
 * Attribute that tags a migration class with the initialization migration type rather than the
 * patch type.
 */
namespace MireDex.Database.Migration
{
    using MireDex.Database.Migration.Infrastructure;

    public class DbInitializationAttribute : DbMigrationAttributeBase
    {
        public DbInitializationAttribute()
            : base(MigrationType.Initialization)
        {
        }
    }
}
