/*
 * Checks the migration runner that LocalDatabase builds against a real SQLite file in a temp
 * folder. It covers a fresh run, an upgrade from a hand-built database that holds only the first
 * three patches, and a refusal when the history lists a version the program lacks. Each test reads
 * its results back through the small helpers below. Every helper opens and disposes its own
 * connection from db.ConnectionString, so no connection stays open across Migrate.
 */
using System.Data.SQLite;
using MireDex.Database.Migration.Exceptions;
using Xunit;

namespace OMS.Tests.Data;

public class DbMigrationTests
{
    [Fact]
    public void Migrate_CreatesAFreshDatabaseAndRegistersEveryPatch()
    {
        using var db = new LocalDatabase();

        db.Migrate();

        Assert.Equal(LocalDatabase.PatchVersions, Versions(db));
        Assert.True(HasColumn(db, "SaleOrders", "TemporaryOrder"));
        Assert.True(HasTable(db, "NotificationHistory"));
    }

    [Fact]
    public void Migrate_UpgradesAnOlderDatabaseThroughTheMissingPatches()
    {
        using var db = new LocalDatabase();
        // Execute opens the file before Migrate has created the Database folder. SQLite cannot
        // create a file inside a missing folder, so the folder is made here first.
        Directory.CreateDirectory(Path.GetDirectoryName(db.FilePath));
        // Older database: the first three patches applied.
        Execute(db, @"
CREATE TABLE [MigrationHistory] ([Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, [Version] NVARCHAR(255),
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE), [UpdateDate] DATETIME NULL, [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc')));
INSERT INTO [MigrationHistory] ([Version]) VALUES ('20230324_1103'), ('20230331_1231'), ('20230405_1113');
CREATE TABLE [Customers] ([Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, [MainPhone] NVARCHAR(255) NULL);
CREATE TABLE [SaleOrders] ([Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, [SaveDraft] BOOLEAN NOT NULL DEFAULT(FALSE));
CREATE TABLE [SellingItems] ([Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT);");

        db.Migrate();

        // Sorting keeps the check from depending on the Id order in which the runner records the
        // six missing patches. The fixed-width version strings sort ordinally into PatchVersions
        // order.
        Assert.Equal(LocalDatabase.PatchVersions, Versions(db).OrderBy(x => x, StringComparer.Ordinal));
        Assert.True(HasColumn(db, "SellingItems", "IsMisc"));
        Assert.True(HasColumn(db, "SaleOrders", "TemporaryOrder"));
        Assert.True(HasTable(db, "NotificationHistory"));
    }

    [Fact]
    public void Migrate_RefusesADatabaseNewerThanTheProgram()
    {
        using var db = new LocalDatabase();
        db.Migrate();
        // The extra row sorts after every PatchVersions entry, so the history holds a patch this
        // program does not know about, and the second Migrate throws.
        Execute(db, "INSERT INTO [MigrationHistory] ([Version]) VALUES ('99991231_2359');");

        Assert.Throws<MigratorException>(() => db.Migrate());
    }

    private static List<string> Versions(LocalDatabase db)
    {
        using var connection = Open(db);
        using var command = new SQLiteCommand("SELECT [Version] FROM [MigrationHistory] ORDER BY [Id]", connection);
        using var reader = command.ExecuteReader();
        var versions = new List<string>();
        while (reader.Read())
        {
            versions.Add(reader.GetString(0));
        }

        return versions;
    }

    private static bool HasTable(LocalDatabase db, string table)
    {
        using var connection = Open(db);
        using var command = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name", connection);
        command.Parameters.AddWithValue("@name", table);
        return Convert.ToInt32(command.ExecuteScalar()) == 1;
    }

    private static bool HasColumn(LocalDatabase db, string table, string column)
    {
        using var connection = Open(db);
        using var command = new SQLiteCommand("SELECT COUNT(*) FROM pragma_table_info(@table) WHERE name = @column", connection);
        command.Parameters.AddWithValue("@table", table);
        command.Parameters.AddWithValue("@column", column);
        return Convert.ToInt32(command.ExecuteScalar()) == 1;
    }

    private static void Execute(LocalDatabase db, string sql)
    {
        using var connection = Open(db);
        using var command = new SQLiteCommand(sql, connection);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// The caller owns the opened connection and disposes it with using.
    /// </summary>
    private static SQLiteConnection Open(LocalDatabase db)
    {
        var connection = new SQLiteConnection(db.ConnectionString);
        connection.Open();
        return connection;
    }
}
