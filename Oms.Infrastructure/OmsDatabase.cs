using Microsoft.Data.Sqlite;

namespace Oms.Infrastructure;

public sealed class OmsDatabase(string path)
{
    /// <summary>
    /// Must equal the last user_version that Initialize writes; a file above it is refused rather
    /// than used with an older schema.
    /// </summary>
    public const int CurrentVersion = 6;
    /// <summary>
    /// Resolved once against the working directory at construction, so the location stays fixed and
    /// Backup can compare full paths.
    /// </summary>
    public string Path { get; } = System.IO.Path.GetFullPath(path);
    public SqliteConnection Open()
    {
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path)!);
        // Pooling is off so that disposing a connection really closes the file. ForeignKeys turns
        // on the REFERENCES and ON DELETE CASCADE rules, which SQLite otherwise leaves off for
        // each connection.
        var builder = new SqliteConnectionStringBuilder{
            DataSource = Path, ForeignKeys = true, DefaultTimeout = 5,
            Pooling = false};
        var c = new SqliteConnection(builder.ToString());
        // If opening fails, the connection is disposed before the exception is rethrown, so
        // callers only ever receive open connections that they must dispose.
        try { c.Open(); return c; } catch { c.Dispose(); throw; }
    }
    public void Initialize()
    {
        // Read on a short-lived connection that is closed before Backup opens its own; 0 means a
        // new, empty file, which is not backed up.
        var existing = 0; using (var c = Open()) using (var q = c.CreateCommand()) { q.CommandText = "PRAGMA user_version;"; existing = Convert.ToInt32(q.ExecuteScalar()); }
        if (existing > CurrentVersion) throw new InvalidOperationException("Database is newer than this app. Use the newer app version.");
        // Keep rollback data before any schema DDL.
        if (existing > 0 && existing < CurrentVersion) Backup(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path)!, "Backups", $"oms-before-v{CurrentVersion}-{DateTime.Now:yyyyMMdd-HHmmss}-{Guid.NewGuid():N}.db"));
        using var con = Open();
        // Set before the transaction begins because SQLite cannot switch journal mode inside one;
        // WAL is stored in the file, so later connections keep using it.
        using(var p = con.CreateCommand()) { p.CommandText = "PRAGMA journal_mode=WAL;"; p.ExecuteScalar(); }
        using var t = con.BeginTransaction(); using var cmd = con.CreateCommand(); cmd.Transaction=t;
        // Read again under the transaction so the steps below follow what this connection sees,
        // not the earlier read.
        cmd.CommandText = "PRAGMA user_version;"; var v=Convert.ToInt32(cmd.ExecuteScalar());
        if(v>CurrentVersion)throw new InvalidOperationException("Database is newer than this app. Use the newer app version.");
        // Each step runs only when the stored version is below its number: a new file runs all
        // six, and a v=3 file runs steps 4, 5 and 6 in order. All steps share one transaction, so
        // if any statement throws, Commit is skipped and disposal rolls the file back to its old
        // version.
        if(v==0){cmd.CommandText="CREATE TABLE Products (\n"
            + "    Id TEXT PRIMARY KEY NOT NULL,\n"
            + "    Sku TEXT NOT NULL COLLATE NOCASE UNIQUE CHECK(length(Sku) BETWEEN 1 AND 64),\n"
            + "    Name TEXT NOT NULL CHECK(length(trim(Name)) BETWEEN 1 AND 200),\n"
            + "    PriceMinor INTEGER NOT NULL CHECK(PriceMinor >= 0)\n"
            + ");\n"
            + "PRAGMA user_version=1;";cmd.ExecuteNonQuery();}
        if(v<2){cmd.CommandText="CREATE TABLE Accounts(Id TEXT PRIMARY KEY, Marketplace TEXT NOT NULL, Name TEXT NOT NULL, UNIQUE(Marketplace,Name));\n"
            + "CREATE TABLE Orders(Id TEXT PRIMARY KEY, AccountId TEXT NOT NULL REFERENCES Accounts(Id), OrderId TEXT NOT NULL,\n"
            + "    LineId TEXT NOT NULL, Sku TEXT NOT NULL, Quantity INTEGER NOT NULL CHECK(Quantity>0), Courier TEXT NOT NULL,\n"
            + "    RemoteStatus TEXT NOT NULL, LocalStatus TEXT NOT NULL DEFAULT 'New', OrderDate TEXT NOT NULL,\n"
            + "    UNIQUE(AccountId,OrderId,LineId,Sku));\n"
            + "CREATE TABLE Documents(Id TEXT PRIMARY KEY, AccountId TEXT NOT NULL REFERENCES Accounts(Id), Hash TEXT NOT NULL, FileName TEXT NOT NULL, FilePath TEXT NOT NULL, UNIQUE(AccountId,Hash));\n"
            + "CREATE TABLE LabelPages(DocumentId TEXT NOT NULL REFERENCES Documents(Id), Page INTEGER NOT NULL CHECK(Page>0), OrderId TEXT NOT NULL DEFAULT '', Sku TEXT NOT NULL DEFAULT '', Courier TEXT NOT NULL DEFAULT '', PRIMARY KEY(DocumentId,Page));\n"
            + "CREATE TABLE Settings(AccountId TEXT NOT NULL REFERENCES Accounts(Id), Name TEXT NOT NULL, Json TEXT NOT NULL, PRIMARY KEY(AccountId,Name));\n"
            + "CREATE TABLE History(Id TEXT PRIMARY KEY, AccountId TEXT NOT NULL REFERENCES Accounts(Id), Time TEXT NOT NULL, Action TEXT NOT NULL, Pages INTEGER NOT NULL, Details TEXT NOT NULL);\n"
            + "CREATE INDEX IX_Orders_Account ON Orders(AccountId);\nPRAGMA user_version=2;";cmd.ExecuteNonQuery();}
        // Existing products get PhysicalOnHand 0 from the default. Reservation SKUs must exist in
        // Products, whose Sku is UNIQUE and so is a valid parent key.
        if(v<3){cmd.CommandText="ALTER TABLE Products ADD COLUMN PhysicalOnHand INTEGER NOT NULL DEFAULT 0 CHECK(PhysicalOnHand >= 0);\n"
            + "CREATE TABLE StockReservations (\n"
            + "    AccountId TEXT NOT NULL REFERENCES Accounts(Id), OrderId TEXT NOT NULL,\n"
            + "    Sku TEXT NOT NULL COLLATE NOCASE REFERENCES Products(Sku), Quantity INTEGER NOT NULL CHECK(Quantity > 0),\n"
            + "    CreatedAt TEXT NOT NULL, PRIMARY KEY(AccountId, OrderId, Sku)\n"
            + ");\n"
            + "CREATE INDEX IX_StockReservations_Sku ON StockReservations(Sku);\n"
            + "PRAGMA user_version=3;";cmd.ExecuteNonQuery();}
        if(v<4){cmd.CommandText="ALTER TABLE Products ADD COLUMN ImagePath TEXT; PRAGMA user_version=4;";cmd.ExecuteNonQuery();}
        // Also copies existing order lines of accounts whose Marketplace is 'Meesho' into
        // MarketplaceSuborders, with LineId as SuborderId. Lines with an empty LineId are skipped,
        // and INSERT OR IGNORE keeps the first of any lines that share an account and LineId.
        // ReadyObservedAt is stamped only when RemoteStatus is 'ready to ship' in any letter case.
        if(v<5){cmd.CommandText="CREATE TABLE ProductPhotos(AccountId TEXT NOT NULL REFERENCES Accounts(Id) ON DELETE CASCADE,Sku TEXT NOT NULL COLLATE NOCASE,Png BLOB NOT NULL,SourceUrl TEXT NOT NULL,SavedAt TEXT NOT NULL,PRIMARY KEY(AccountId,Sku));\n"
            + "CREATE TABLE MarketplaceSuborders(AccountId TEXT NOT NULL REFERENCES Accounts(Id) ON DELETE CASCADE,SuborderId TEXT NOT NULL,OrderId TEXT NOT NULL,Sku TEXT NOT NULL,Size TEXT NOT NULL DEFAULT '',DispatchText TEXT NOT NULL DEFAULT '',SlaStatus TEXT NOT NULL DEFAULT '',DispatchDate TEXT,OrderPlacedAt TEXT,FirstSeenAt TEXT NOT NULL,LastSeenAt TEXT NOT NULL,ReadyObservedAt TEXT,AcceptedAt TEXT,AcceptedBatchId TEXT NOT NULL DEFAULT '',LabelDownloadedAt TEXT,PrintSubmittedAt TEXT,PrintSubmissions INTEGER NOT NULL DEFAULT 0,PdfExportedAt TEXT,PRIMARY KEY(AccountId,SuborderId));\n"
            + "CREATE TABLE LabelOutputEvents(Id TEXT PRIMARY KEY,AccountId TEXT NOT NULL REFERENCES Accounts(Id) ON DELETE CASCADE,SuborderId TEXT NOT NULL DEFAULT '',DocumentId TEXT NOT NULL,Page INTEGER NOT NULL,Action TEXT NOT NULL,Time TEXT NOT NULL,JobId TEXT NOT NULL,Copies INTEGER NOT NULL,Details TEXT NOT NULL);\n"
            + "CREATE INDEX IX_LabelOutput_AccountPage ON LabelOutputEvents(AccountId,DocumentId,Page);\n"
            + "INSERT OR IGNORE INTO MarketplaceSuborders(AccountId,SuborderId,OrderId,Sku,FirstSeenAt,LastSeenAt,ReadyObservedAt)\n"
            + "  SELECT AccountId,LineId,OrderId,Sku,strftime('%Y-%m-%dT%H:%M:%fZ','now'),strftime('%Y-%m-%dT%H:%M:%fZ','now'),CASE WHEN lower(RemoteStatus)='ready to ship' THEN strftime('%Y-%m-%dT%H:%M:%fZ','now') ELSE NULL END FROM Orders\n"
            + "  WHERE AccountId IN(SELECT Id FROM Accounts WHERE Marketplace='Meesho') AND length(LineId)>0;\n"
            + "PRAGMA user_version=5;";cmd.ExecuteNonQuery();}
        if(v<6){cmd.CommandText="CREATE TABLE PagePrintSettings(AccountId TEXT NOT NULL REFERENCES Accounts(Id) ON DELETE CASCADE,DocumentId TEXT NOT NULL REFERENCES Documents(Id) ON DELETE CASCADE,Page INTEGER NOT NULL,Rotation INTEGER NOT NULL DEFAULT 0,CropJson TEXT,PRIMARY KEY(AccountId,DocumentId,Page));\n"
            + "CREATE TABLE PortalConnections(AccountId TEXT PRIMARY KEY REFERENCES Accounts(Id) ON DELETE CASCADE,OrdersUrl TEXT NOT NULL,LastSync TEXT,LastMessage TEXT NOT NULL DEFAULT '',Enabled INTEGER NOT NULL DEFAULT 1);\n"
            + "CREATE TABLE OrderLifecycle(AccountId TEXT NOT NULL REFERENCES Accounts(Id) ON DELETE CASCADE,Identity TEXT NOT NULL,Status TEXT NOT NULL,ObservedAt TEXT NOT NULL,SourceUrl TEXT NOT NULL,PRIMARY KEY(AccountId,Identity));\n"
            + "PRAGMA user_version=6;";cmd.ExecuteNonQuery();}
        // Runs on every Initialize whatever the version: IF NOT EXISTS makes the creation
        // repeatable, and the DELETE drops photos whose ExpiresAt, in Unix seconds, is now or
        // earlier.
        cmd.CommandText="CREATE TABLE IF NOT EXISTS MeeshoLabelSkus (\n"
            + "    AccountId TEXT NOT NULL REFERENCES Accounts(Id) ON DELETE CASCADE,\n"
            + "    Sku TEXT NOT NULL COLLATE NOCASE, PRIMARY KEY(AccountId,Sku));\n"
            + "CREATE TABLE IF NOT EXISTS MeeshoSelectedPhotos (\n"
            + "    AccountId TEXT NOT NULL REFERENCES Accounts(Id) ON DELETE CASCADE,\n"
            + "    Sku TEXT NOT NULL COLLATE NOCASE, Png BLOB, ExpiresAt INTEGER NOT NULL,\n"
            + "    PRIMARY KEY(AccountId,Sku));\n"
            + "DELETE FROM MeeshoSelectedPhotos WHERE ExpiresAt <= unixepoch();";cmd.ExecuteNonQuery();
        t.Commit();
    }
    // SQLite backup API copies a live, committed database snapshot without exposing a torn file.
    public void Backup(string destination)
    {
        destination=System.IO.Path.GetFullPath(destination);
        // Full paths are compared ignoring case, so the live file cannot be chosen as its own
        // destination under a relative or differently cased name.
        if(string.Equals(destination,Path,StringComparison.OrdinalIgnoreCase))throw new ArgumentException("Choose a different backup file.");
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destination)!);
        // CreateNew throws if the file already exists, so no earlier backup is overwritten; the
        // empty file is closed at once so SQLite can fill it.
        using(new FileStream(destination,FileMode.CreateNew,FileAccess.Write)){}
        using var source = Open();
        var target=new SqliteConnectionStringBuilder{DataSource=destination,Pooling=false}.ToString();
        using var backup = new SqliteConnection(target); backup.Open();
        source.BackupDatabase(backup);
    }
}
