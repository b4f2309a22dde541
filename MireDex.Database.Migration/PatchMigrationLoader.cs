/*
 * Loader that reads migrations of the patch type from the given path through its base.
 */
namespace MireDex.Database.Migration
{
    using MireDex.Database.Migration.Infrastructure;

    public class PatchMigrationLoader : MigrationInformationLoader
    {
        public PatchMigrationLoader(string path)
            : base(MigrationType.Patch, path)
        {
        }
    }
}
