/*
 * Immutable record that pairs a migration with its version string and whether it runs in a
 * transaction; the constructor sets all three values once.
 */
namespace MireDex.Database.Migration.Infrastructure
{
    public class MigrationInfo : IMigrationInfo
    {
        public MigrationInfo(string version, bool transactionBehaviour, IDbMigration migration)
        {
            Version = version;
            TransactionalBehaviour = transactionBehaviour;
            Migration = migration;
        }

        public string Version { get; }

        public bool TransactionalBehaviour { get; }

        public IDbMigration Migration { get; }
    }
}
