/*
 * Lists applied migration versions and the latest one, and lets callers check or record a version.
 */
using System.Collections.Generic;

namespace MireDex.Database.Migration.Versioning
{
    public interface IVersionInfo
    {
        IList<string> AppliedMigrations { get; }
        string LatestMigration { get; }
        bool HasMigration(string version);
        void AddAppliedMigrations(string version);
    }
}
