/*
 * Attribute that tags a migration class with the patch migration type.
 */
namespace MireDex.Database.Migration
{
    using MireDex.Database.Migration.Infrastructure;

    public class DbPatchAttribute : DbMigrationAttributeBase
    {
        public DbPatchAttribute()
            : base(MigrationType.Patch)
        {
        }
    }
}
