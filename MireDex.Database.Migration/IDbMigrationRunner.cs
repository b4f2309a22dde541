/*
 * Single entry point that performs a migration run, taking no arguments and returning nothing.
 */
namespace MireDex.Database.Migration
{
    public interface IDbMigrationRunner
    {
        void Run();
    }
}
