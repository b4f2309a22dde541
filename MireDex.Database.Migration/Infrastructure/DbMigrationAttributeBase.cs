/*
 * Class-level attribute that carries a migration's type, fixed at construction, plus a version
 * string and a transactional flag set as named arguments.
 */
using System;

namespace MireDex.Database.Migration.Infrastructure
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DbMigrationAttributeBase : Attribute
    {
        public DbMigrationAttributeBase(MigrationType migrationType)
        {
            MigrationType = migrationType;
        }

        public MigrationType MigrationType { get; private set; }

        public string Version { get; set; }

        public bool TransactionalBehaviour { get; set; }
    }
}
