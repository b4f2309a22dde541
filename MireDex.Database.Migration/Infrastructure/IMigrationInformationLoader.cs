/*
 * Returns a list of migration records from its source.
 */
using System.Collections.Generic;

namespace MireDex.Database.Migration.Infrastructure
{
    public interface IMigrationInformationLoader
    {
        IList<IMigrationInfo> LoadMigrations();
    }
}
