using Microsoft.Data.Sqlite;
using Oms.Domain;
using Oms.Infrastructure;
using Xunit;

namespace OMS.Tests.Desktop;

public class DesktopDatabaseTests
{
    [Fact]
    public void Initialize_CreatesAFreshDatabaseAtTheCurrentVersion()
    {
        using var workspace = new DesktopWorkspace();

        workspace.Database.Initialize();

        Assert.Equal(OmsDatabase.CurrentVersion, UserVersion(workspace.Database));
        var store = new WorkspaceStore(workspace.Database);
        var account = store.AddAccount(Marketplace.Meesho, "Main");
        store.SaveConnection(account.Id, "https://supplier.meesho.com/orders");
        Assert.Single(store.Connections());
        // A new file has nothing to roll back, so no backup is taken.
        Assert.False(Directory.Exists(workspace.File("Backups")));
    }

    [Fact]
    public void Initialize_UpgradesAVersion1DatabaseKeepingItsProductsAndBackingItUpFirst()
    {
        using var workspace = new DesktopWorkspace();
        using (var connection = workspace.Database.Open())
        using (var command = connection.CreateCommand())
        {
            // The version 1 schema, as the first upgrade step creates it.
            command.CommandText = "CREATE TABLE Products (Id TEXT PRIMARY KEY NOT NULL, Sku TEXT NOT NULL COLLATE NOCASE UNIQUE, " +
                                  "Name TEXT NOT NULL, PriceMinor INTEGER NOT NULL); PRAGMA user_version=1;" +
                                  "INSERT INTO Products (Id, Sku, Name, PriceMinor) VALUES ($id, $sku, $name, $price);";
            // The single command runs three statements, and the $ parameters bind only in the
            // INSERT, which stores one product row at version 1.
            command.Parameters.AddWithValue("$id", Guid.NewGuid().ToString());
            command.Parameters.AddWithValue("$sku", "TEE-RED");
            command.Parameters.AddWithValue("$name", "Red tee");
            command.Parameters.AddWithValue("$price", 12550);
            command.ExecuteNonQuery();
        }

        workspace.Database.Initialize();

        Assert.Equal(OmsDatabase.CurrentVersion, UserVersion(workspace.Database));
        var product = Assert.Single(new SqliteProductRepository(workspace.Database).List());
        // The existing row keeps its Sku and PriceMinor, and the columns added by later steps read
        // as 0 and an empty string for it.
        Assert.Equal(("TEE-RED", 12550L, 0, ""), (product.Sku, product.PriceMinor, product.PhysicalOnHand, product.ImagePath));
        // Exactly one backup file matching the pattern is written into the Backups folder next to
        // the database.
        var backup = Assert.Single(Directory.GetFiles(workspace.File("Backups"), "oms-before-v6-*.db"));
        // The backup still reports user_version 1, so it was copied before any upgrade step ran.
        Assert.Equal(1, UserVersion(new OmsDatabase(backup)));
    }

    [Fact]
    public void Initialize_RefusesADatabaseFromANewerApp()
    {
        using var workspace = new DesktopWorkspace();
        using (var connection = workspace.Database.Open())
        using (var command = connection.CreateCommand())
        {
            // The file has no tables, only a user_version one above CurrentVersion.
            command.CommandText = $"PRAGMA user_version={OmsDatabase.CurrentVersion + 1};";
            command.ExecuteNonQuery();
        }

        var error = Assert.Throws<InvalidOperationException>(workspace.Database.Initialize);
        Assert.Contains("newer", error.Message);
    }

    [Fact]
    public void Backup_CopiesAReadableDatabaseAndNeverOverwrites()
    {
        using var workspace = new DesktopWorkspace();
        workspace.Database.Initialize();
        var account = new WorkspaceStore(workspace.Database).AddAccount(Marketplace.Flipkart, "Store A");
        var destination = workspace.File("copies/backup.db");

        // The copies folder of the destination does not exist yet, so Backup has to create it.
        workspace.Database.Backup(destination);

        var copy = new OmsDatabase(destination);
        Assert.Equal(OmsDatabase.CurrentVersion, UserVersion(copy));
        Assert.Equal(account, Assert.Single(new WorkspaceStore(copy).Accounts()));
        // A second backup to an existing destination throws IOException instead of replacing the
        // file.
        Assert.Throws<IOException>(() => workspace.Database.Backup(destination));
        // Passing the live database's own path as the destination is rejected as an argument
        // error.
        Assert.Throws<ArgumentException>(() => workspace.Database.Backup(workspace.Database.Path));
    }

    private static int UserVersion(OmsDatabase database)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "PRAGMA user_version;";
        return Convert.ToInt32(command.ExecuteScalar());
    }
}
