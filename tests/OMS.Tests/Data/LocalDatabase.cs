using MireDex.Common.Logger;
using MireDex.Database.Migration;
using MireDex.Database.Migration.Infrastructure;
using MireDex.Database.Migration.Sqlite;
using OMS.Client.Data.Core.Init;
using OMS.Database;

namespace OMS.Tests.Data;

/// <summary>
/// A local database in its own temp folder, laid out as the program lays it out beside the exe:
/// Database/Initialization/*.sql and the database file in Database/.
/// </summary>
internal sealed class LocalDatabase : IConnectionSettingsProvider, IDisposable
{
    public LocalDatabase()
    {
        DbFolder = Path.Combine(Path.GetTempPath(), "oms-tests-" + Guid.NewGuid().ToString("N"));
        var initFolder = Path.Combine(DbFolder, "Database", "Initialization");
        Directory.CreateDirectory(initFolder);
        foreach (var script in Directory.GetFiles(Path.Combine(RepoRoot(), "OMS", "Database", "Initialization"), "*.sql"))
        {
            File.Copy(script, Path.Combine(initFolder, Path.GetFileName(script)));
        }
    }

    public static readonly string[] PatchVersions =
    {
        "20230324_1103", "20230331_1231", "20230405_1113", "20231005_1537", "20231006_1537",
        "20231016_1815", "20231016_1852", "20231023_1611", "20231129_1343",
    };

    public string DbFolder { get; }

    /// <summary>
    /// The runner DbMigrationRunnerFactory builds for DatabaseConfig.InitDb, with the migrations of
    /// OMS.Database.Migrations listed by name: PatchLoader and the factory's VersionManager reflect
    /// over every type of OMS.dll, whose WPF types cannot load on Linux.
    /// </summary>
    public void Migrate()
    {
        CheckDatabaseExists();
        var processorFactory = new SqliteMigrationProcessorFactory();
        new DbMigrationRunner(ConnectionString, processorFactory, new InitializationMigrationLoader(DbFolder),
            new OmsPatches(), new VersionManager(ConnectionString, processorFactory, typeof(DbMigrationRunner).Assembly),
            new LoggerFactory()).Run();
    }

    private sealed class OmsPatches : IMigrationInformationLoader
    {
        public IList<IMigrationInfo> LoadMigrations()
        {
            return PatchVersions
                .Select(v => (OMS.Database.Migrations.Base.IDbMigration)Activator.CreateInstance(
                    typeof(DatabaseConfig).Assembly.GetType("OMS.Database.Migrations._" + v, true), true))
                .Select(m => (IMigrationInfo)new MigrationInfo(m.Version, false, new DatabaseMigration(m.SqlScript)))
                .ToList();
        }
    }

    public string FilePath => Path.Combine(DbFolder, "Database", "oms.db");

    public string ConnectionString => "Data Source=" + FilePath;

    public bool CheckDatabaseExists() => Directory.CreateDirectory(Path.GetDirectoryName(FilePath)).Exists;

    public bool DropDatabase() => false;

    public void Dispose()
    {
        System.Data.SQLite.SQLiteConnection.ClearAllPools();
        try { Directory.Delete(DbFolder, true); } catch (IOException) { }
    }

    private static string RepoRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "OMS.sln")))
        {
            dir = dir.Parent;
        }

        return dir.FullName;
    }
}
