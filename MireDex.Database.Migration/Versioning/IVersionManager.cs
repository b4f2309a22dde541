/*
 * Reports whether the database, the schema and the version table exist, exposes the table metadata
 * and the applied versions, loads that information and records a new version.
 */
using MireDex.Database.Migration.Infrastructure;

namespace MireDex.Database.Migration.Versioning
{
    public interface IVersionManager
    {
        bool IsSchemaExists { get; }
        bool IsDatabaseExists { get; }
        bool IsTableExists { get; }
        IVersionTableMetadata VersionTableMetadata { get; }
        IVersionInfo VersionInfo { get; }
        bool LoadVersionInfo();
        void UpdateVersionInfo(string version);
    }
}
