/*
 * Loader that reads migrations of the initialization type from the given path through the shared
 * base loader.
 */
namespace MireDex.Database.Migration
{
    using MireDex.Database.Migration.Infrastructure;

    public class InitializationMigrationLoader : MigrationInformationLoader
    {
        public InitializationMigrationLoader(string path)
            : base(MigrationType.Initialization, path)
        {
        }
    }
}
