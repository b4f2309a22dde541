/*
 * Persists a multi-account order and label workspace in SQLite through the injected OmsDatabase.
 * It holds seller accounts, order lines and stock reservations, label PDFs with their pages, print
 * presets and history, portal sync state, marketplace sub-order milestones and product photos.
 * Each public method opens and disposes its own connection, and multi-step writes run inside one
 * transaction so they commit or roll back together. Orders move from ImportOrders or
 * ApplyPortalRows into Orders, ProcessOrders reserves stock for whole orders, and SetStatus with
 * "Dispatched" turns those reservations into stock decrements. Label pages are linked to
 * sub-orders by ResolveSuborder, which both RecordLabelOutput and LabelOutputs use.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Oms.Domain;

namespace Oms.Infrastructure;

/// <summary>
/// Keeps no state of its own beyond the database handle, so calls can come in any order; anything
/// shared between calls lives in the database file and in the Documents and Backups folders under
/// DataRoot.
/// </summary>
public sealed class WorkspaceStore
{
    /// <summary>
    /// Assigned once by the constructor and used by every method to open a fresh connection or take
    /// a backup.
    /// </summary>
    private OmsDatabase database;
    public WorkspaceStore(OmsDatabase database) => this.database = database;
    /// <summary>
    /// The folder that holds the database file, which is the root for per-account document copies
    /// and backups; the null-forgiving operator assumes the database path includes a directory.
    /// </summary>
    public string DataRoot => Path.GetDirectoryName(database.Path)!;

    /// <summary>
    /// Adds each pair as a named parameter, so every name must match a placeholder in the SQL text,
    /// "$" included; callers pass DBNull.Value where SQL NULL is wanted.
    /// </summary>
    private static void Bind(SqliteCommand command, params (string name, object value)[] values)
    {
        foreach (var pair in values)
            command.Parameters.AddWithValue(pair.name, pair.value);
    }

    /// <summary>
    /// Reads every account, not one account's rows; Enum.Parse throws if a stored marketplace text
    /// does not match a Marketplace member.
    /// </summary>
    public IReadOnlyList<SellerAccount> Accounts()
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT Id, Marketplace, Name FROM Accounts ORDER BY Marketplace,Name";
        using var reader = command.ExecuteReader();
        var values = new List<SellerAccount>();
        while (reader.Read()) values.Add(new SellerAccount(reader.GetString(0), Enum.Parse<Marketplace>(reader.GetString(1)), reader.GetString(2)));
        return values;
    }
    public SellerAccount AddAccount(Marketplace marketplace, string name)
    {
        // Trimming before the length check means a name made only of spaces becomes empty and is
        // rejected; for example " Shop " is stored as "Shop", 4 characters.
        name = name.Trim();
        if (name.Length is < 1 or > 100) throw new ArgumentException("Enter a seller account name (1–100 characters).");
        // The ID is a new GUID in "N" format, 32 hex digits with no hyphens, and it is the key
        // every other table uses for this account.
        var account = new SellerAccount(Guid.NewGuid().ToString("N"), marketplace, name);
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        // The positional INSERT depends on the Accounts column order being Id, Marketplace, Name.
        command.CommandText = "INSERT INTO Accounts VALUES ($id,$market,$name)";
        Bind(command, ("$id", account.Id), ("$market", marketplace.ToString()), ("$name", name));
        // SQLite code 19 is a constraint violation; any such failure is reported as a duplicate
        // name, while other SQLite errors propagate unchanged.
        try { command.ExecuteNonQuery(); }
        catch (SqliteException error) when (error.SqliteErrorCode == 19)
        { throw new ArgumentException("This seller account name already exists for this marketplace."); }
        return account;
    }

    // Deletes only the selected seller account and its rows. Account names may repeat, so names must never drive deletion.
    public int DeleteAccount(string accountId)
    {
        // Owned file paths are gathered inside the transaction but deleted only after commit, so a
        // rollback never leaves rows pointing at missing files.
        var ownedPdfs = new List<string>();
        using (var connection = database.Open())
        using (var transaction = connection.BeginTransaction())
        {
            // Verify the selected row, then delete only by stable account ID inside this one transaction.
            using (var verify = connection.CreateCommand())
            {
                // Microsoft.Data.Sqlite requires a command on a connection with an open
                // transaction to be enlisted in it, otherwise execution throws.
                verify.Transaction = transaction;
                verify.CommandText = "SELECT 1 FROM Accounts WHERE Id=$a";
                Bind(verify, ("$a", accountId));
                // With no matching row the method throws before anything is deleted, and the
                // undisposed-but-uncommitted transaction rolls back.
                if (verify.ExecuteScalar() is null)
                    throw new ArgumentException("Seller account no longer exists. Refresh the workspace and try again.");
            }

            using (var documents = connection.CreateCommand())
            {
                documents.Transaction = transaction;
                documents.CommandText = "SELECT FilePath FROM Documents WHERE AccountId=$a";
                Bind(documents, ("$a", accountId));
                using var reader = documents.ExecuteReader();
                while (reader.Read())
                {
                    var stored = reader.GetString(0);
                    // Rows marked with the "@external:" prefix point at the user's own files, so
                    // they are left out of the deletion list entirely.
                    if (stored.StartsWith("@external:", StringComparison.Ordinal)) continue;
                    // Comparing full paths normalises relative segments, so a stored path that
                    // resolves outside the account folder is not collected.
                    var filePath = Path.GetFullPath(stored);
                    // The trailing separator stops a prefix match on a sibling folder; for example
                    // "Documents/abc/" does not match a file in "Documents/abcd".
                    var accountDirectory = Path.GetFullPath(Path.Combine(DataRoot, "Documents", accountId)) + Path.DirectorySeparatorChar;
                    if (filePath.StartsWith(accountDirectory, StringComparison.OrdinalIgnoreCase)) ownedPdfs.Add(filePath);
                }
            }

            using (var delete = connection.CreateCommand())
            {
                delete.Transaction = transaction;
                // LabelPages is cleared before Documents because its subquery finds pages through
                // the account's Documents rows; in the reverse order that subquery would return
                // nothing and the pages would stay.
                delete.CommandText = """
                    DELETE FROM StockReservations WHERE AccountId=$a;
                    DELETE FROM Orders WHERE AccountId=$a;
                    DELETE FROM Settings WHERE AccountId=$a;
                    DELETE FROM History WHERE AccountId=$a;
                    DELETE FROM LabelPages WHERE DocumentId IN (SELECT Id FROM Documents WHERE AccountId=$a);
                    DELETE FROM Documents WHERE AccountId=$a;
                    DELETE FROM Accounts WHERE Id=$a;
                    """;
                Bind(delete, ("$a", accountId));
                delete.ExecuteNonQuery();
            }
            transaction.Commit();
        }

        // Files are removed after the row is really gone. External absolute paths are never deleted.
        var failed = 0;
        // Case-insensitive de-duplication means the same file stored twice under different casing
        // is deleted once.
        foreach (var file in ownedPdfs.Distinct(StringComparer.OrdinalIgnoreCase))
        {
            // File errors are counted instead of thrown because the database rows are already
            // committed; a missing file is not a failure.
            try { if (File.Exists(file)) File.Delete(file); }
            catch (IOException) { failed++; }
            catch (UnauthorizedAccessException) { failed++; }
        }

        var account = Path.Combine(DataRoot, "Documents", accountId);
        // The account folder is removed only when empty, so a file that could not be deleted, or
        // any unrelated file, keeps the folder in place.
        try { if (Directory.Exists(account) && !Directory.EnumerateFileSystemEntries(account).Any()) Directory.Delete(account); }
        catch (IOException) { failed++; }
        catch (UnauthorizedAccessException) { failed++; }
        // Returns the number of file or folder removals that failed; zero means the disk cleanup
        // finished.
        return failed;
    }

    /// <summary>
    /// Returns every line of one account, newest OrderDate text first, then by order ID and SKU;
    /// each text column is read with GetString, so NULLs in those columns would throw.
    /// </summary>
    public IReadOnlyList<OrderLine> Orders(string accountId)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText =
            "SELECT Id,OrderId,LineId,Sku,Quantity,Courier,RemoteStatus,LocalStatus,OrderDate " +
            "FROM Orders WHERE AccountId=$account ORDER BY OrderDate DESC,OrderId,Sku";
        Bind(command, ("$account", accountId));
        using var reader = command.ExecuteReader();
        var values = new List<OrderLine>();
        while (reader.Read())
            values.Add(new OrderLine(
                reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetString(3),
                reader.GetInt32(4), reader.GetString(5), reader.GetString(6), reader.GetString(7),
                reader.GetString(8)));
        return values;
    }

    // Brings stored Meesho line IDs to the plain "order_line" form, after a database backup.
    public int NormalizeMeeshoSuborderIds(string accountId)
    {
        // Changes are collected on a read-only pass first so that the backup is taken only when
        // something will actually be rewritten.
        var changes = new List<(string id, string orderId, string sku, string line, string oldLine)>();
        using (var connection = database.Open())
        {
            using (var market = connection.CreateCommand())
            {
                market.CommandText = "SELECT Marketplace FROM Accounts WHERE Id=$a";
                Bind(market, ("$a", accountId));
                // A missing account yields null here, so it also returns 0 without touching
                // anything.
                if (market.ExecuteScalar() as string != "Meesho") return 0;
            }
            using var command = connection.CreateCommand();
            command.CommandText = "SELECT Id,OrderId,Sku,LineId FROM Orders WHERE AccountId=$a";
            Bind(command, ("$a", accountId));
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var stored = reader.GetString(3);
                // Accepts 8 or more digits, an underscore with optional spaces around it, more
                // digits and an optional trailing "Ad order" in any case; for example "123456789 _
                // 2 Ad order" becomes "123456789_2".
                var match = Regex.Match(stored, @"^(\d{8,})\s*_\s*(\d+)\s*(?:Ad\s*order)?$", RegexOptions.IgnoreCase);
                if (!match.Success) continue;
                var line = match.Groups[1].Value + "_" + match.Groups[2].Value;
                // An already normal value such as "123456789_2" matches the pattern but equals its
                // rebuilt form, so it is not queued.
                if (line != stored)
                    changes.Add((reader.GetString(0), reader.GetString(1), reader.GetString(2), line, stored));
            }
        }
        // With nothing to change no backup file is written.
        if (changes.Count == 0) return 0;
        // The backup name combines a local timestamp with a GUID, so two runs within the same
        // second still get distinct files.
        database.Backup(Path.Combine(DataRoot, "Backups",
            $"oms-before-suborder-ids-{DateTime.Now:yyyyMMdd-HHmmss}-{Guid.NewGuid():N}.db"));
        using var write = database.Open();
        using var transaction = write.BeginTransaction();
        var updated = 0;
        foreach (var change in changes)
        {
            using var order = write.CreateCommand();
            order.Transaction = transaction;
            // The NOT EXISTS guard skips a row when another line of the same order and SKU already
            // carries the target line ID, which keeps the AccountId, OrderId, LineId, Sku key used
            // by ImportOrders unique; a skipped row keeps its old value and is not counted.
            order.CommandText =
                "UPDATE Orders SET LineId=$line WHERE Id=$id AND AccountId=$a AND NOT EXISTS(" +
                "SELECT 1 FROM Orders WHERE AccountId=$a AND OrderId=$o AND Sku=$s AND LineId=$line AND Id<>$id)";
            Bind(order, ("$id", change.id), ("$a", accountId), ("$o", change.orderId), ("$s", change.sku), ("$line", change.line));
            updated += order.ExecuteNonQuery();
            using var suborder = write.CreateCommand();
            suborder.Transaction = transaction;
            // The matching sub-order row is renamed in the same transaction unless the new ID
            // already exists for this account; this runs even when the Orders update above was
            // skipped.
            suborder.CommandText =
                "UPDATE MarketplaceSuborders SET SuborderId=$line WHERE AccountId=$a AND SuborderId=$old AND NOT EXISTS(" +
                "SELECT 1 FROM MarketplaceSuborders WHERE AccountId=$a AND SuborderId=$line)";
            Bind(suborder, ("$a", accountId), ("$old", change.oldLine), ("$line", change.line));
            suborder.ExecuteNonQuery();
        }
        transaction.Commit();
        // The count covers only Orders rows changed, not MarketplaceSuborders rows.
        return updated;
    }

    /// <summary>
    /// Upserts each incoming line inside one transaction and returns how many input lines were
    /// processed, counting updates and repeated lines each time.
    /// </summary>
    public int ImportOrders(string accountId, IEnumerable<OrderLine> orders)
    {
        using var connection = database.Open();
        using var transaction = connection.BeginTransaction();
        var count = 0;
        foreach (var order in orders)
        {
            var changedQuantity = true;
            using (var audit = connection.CreateCommand())
            {
                audit.Transaction = transaction;
                audit.CommandText = "SELECT Quantity FROM Orders WHERE AccountId=$account AND OrderId=$order AND LineId=$line AND Sku=$sku";
                Bind(audit, ("$account", accountId), ("$order", order.OrderId), ("$line", order.LineId), ("$sku", order.Sku));
                // ExecuteScalar gives null for a line not seen before and an Int64 for an existing
                // one, hence Convert.ToInt32 rather than a cast.
                var previous = audit.ExecuteScalar();
                // A new line or a changed quantity invalidates any reservation; for example stored
                // 2 and incoming 3 releases it, while incoming 2 leaves the order's status alone.
                changedQuantity = previous is null || Convert.ToInt32(previous) != order.Quantity;
            }
            if (changedQuantity)
            {
                using var release = connection.CreateCommand();
                release.Transaction = transaction;
                // Reservations are held per whole order, so the release clears them for the whole
                // order and resets every line of it to New, forcing ProcessOrders to run again.
                release.CommandText =
                    "DELETE FROM StockReservations WHERE AccountId=$account AND OrderId=$order; " +
                    "UPDATE Orders SET LocalStatus='New' WHERE AccountId=$account AND OrderId=$order;";
                Bind(release, ("$account", accountId), ("$order", order.OrderId));
                release.ExecuteNonQuery();
            }
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText =
                "INSERT INTO Orders VALUES($id,$account,$order,$line,$sku,$qty,$courier,$remote,'New',$date)\n" +
                "ON CONFLICT(AccountId,OrderId,LineId,Sku) DO UPDATE SET Quantity=excluded.Quantity,Courier=excluded.Courier,RemoteStatus=excluded.RemoteStatus,OrderDate=CASE WHEN excluded.OrderDate<>'' THEN excluded.OrderDate ELSE Orders.OrderDate END";
            // A fresh GUID is bound on every call but is used only when the line is inserted.
            Bind(command,
                ("$id", Guid.NewGuid().ToString("N")),
                ("$account", accountId), ("$order", order.OrderId), ("$line", order.LineId), ("$sku", order.Sku),
                ("$qty", order.Quantity), ("$courier", order.Courier), ("$remote", order.RemoteStatus),
                ("$date", order.OrderDate));
            command.ExecuteNonQuery();
            count++;
        }
        transaction.Commit();
        return count;
    }
    /// <summary>
    /// The IDs are Orders row IDs; each is mapped to its parent order so the status is applied to
    /// every line of those orders, and IDs not found for this account are ignored.
    /// </summary>
    public void SetStatus(string accountId, IEnumerable<string> ids, string status)
    {
        // Only these four local statuses can be set here; the hold and "Stock Ready" statuses are
        // written by ProcessOrders.
        if (status is not ("New" or "Ready" or "Packed" or "Dispatched")) throw new ArgumentException("Unknown local status.");
        using var connection = database.Open();
        using var transaction = connection.BeginTransaction();
        var selectedIds = ids.Distinct(StringComparer.Ordinal).ToArray();
        var orderIds = new HashSet<string>(StringComparer.Ordinal);
        foreach (var id in selectedIds)
        {
            using var find = connection.CreateCommand();
            find.Transaction = transaction;
            find.CommandText = "SELECT OrderId FROM Orders WHERE AccountId=$a AND Id=$id";
            Bind(find, ("$a", accountId), ("$id", id));
            if (find.ExecuteScalar() is string orderId) orderIds.Add(orderId);
        }
        // Dispatching consumes reservations: each reserved SKU's PhysicalOnHand drops by the
        // reserved quantity and the reservations are deleted, so a second dispatch call finds none
        // and does not decrement again.
        if (status == "Dispatched")
            foreach (var orderId in orderIds)
            {
                using (var decrement = connection.CreateCommand())
                {
                    decrement.Transaction = transaction;
                    // For example a reservation of 3 for a SKU with 10 on hand leaves 7; an order
                    // without reservations matches no Products rows and leaves stock unchanged.
                    decrement.CommandText =
                        "UPDATE Products SET PhysicalOnHand=PhysicalOnHand-" +
                        "(SELECT Quantity FROM StockReservations WHERE AccountId=$a AND OrderId=$o AND Sku=Products.Sku) " +
                        "WHERE Sku IN (SELECT Sku FROM StockReservations WHERE AccountId=$a AND OrderId=$o)";
                    Bind(decrement, ("$a", accountId), ("$o", orderId));
                    decrement.ExecuteNonQuery();
                }
                using var clear = connection.CreateCommand();
                clear.Transaction = transaction;
                clear.CommandText = "DELETE FROM StockReservations WHERE AccountId=$a AND OrderId=$o";
                Bind(clear, ("$a", accountId), ("$o", orderId));
                clear.ExecuteNonQuery();
            }
        // The status update runs after any stock movement, within the same transaction, so both
        // commit together.
        foreach (var orderId in orderIds)
        {
            using var update = connection.CreateCommand();
            update.Transaction = transaction;
            update.CommandText = "UPDATE Orders SET LocalStatus=$status WHERE AccountId=$a AND OrderId=$id";
            Bind(update, ("$status", status), ("$a", accountId), ("$id", orderId));
            update.ExecuteNonQuery();
        }
        transaction.Commit();
    }

    // Stock is reserved only for an entire order and only if all SKU quantities are available together.
    public (int reserved, int deficient, IReadOnlyList<string> notes) ProcessOrders(string accountId, IEnumerable<string> orderIds)
    {
        // Duplicate order IDs are dropped so one order is never checked or reserved twice in a
        // single call.
        var ids = orderIds.Distinct(StringComparer.Ordinal).ToArray();
        if (ids.Length == 0) throw new ArgumentException("Select at least one whole order.");
        using var connection = database.Open();
        using var transaction = connection.BeginTransaction();
        var reserved = 0; var deficient = 0; var notes = new List<string>();
        foreach (var orderId in ids)
        {
            var needed = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            using (var load = connection.CreateCommand())
            {
                load.Transaction = transaction;
                // Quantities are summed per SKU across the order's lines; for example two lines of
                // the same SKU with 1 and 2 need 3.
                load.CommandText = "SELECT Sku,SUM(Quantity) FROM Orders WHERE AccountId=$a AND OrderId=$o GROUP BY Sku";
                Bind(load, ("$a", accountId), ("$o", orderId));
                using var reader = load.ExecuteReader();
                while (reader.Read()) needed[reader.GetString(0)] = reader.GetInt32(1);
            }
            // An order with no lines for this account is skipped and counted neither as reserved
            // nor as deficient.
            if (needed.Count == 0) continue;
            var shortages = new List<string>();
            foreach (var (sku, quantity) in needed)
            {
                using var stock = connection.CreateCommand();
                stock.Transaction = transaction;
                // Reads on-hand stock, the total reserved for that SKU across all accounts and
                // orders, and this order's own reservation.
                stock.CommandText =
                    "SELECT p.PhysicalOnHand,COALESCE((SELECT SUM(Quantity) FROM StockReservations WHERE Sku=p.Sku),0)," +
                    "COALESCE((SELECT Quantity FROM StockReservations WHERE AccountId=$a AND OrderId=$o AND Sku=p.Sku),0) " +
                    "FROM Products p WHERE p.Sku=$s";
                Bind(stock, ("$a", accountId), ("$o", orderId), ("$s", sku));
                using var reader = stock.ExecuteReader();
                // A SKU missing from Products counts as a shortage, so the whole order goes on
                // hold.
                if (!reader.Read()) { shortages.Add($"{sku} (not in product master)"); continue; }
                // Adding back the order's own reservation stops a re-processed order competing
                // with itself; for example 10 on hand, 8 reserved of which 3 by this order, gives
                // 10 - 8 + 3 = 5.
                var available = reader.GetInt32(0) - reader.GetInt32(1) + reader.GetInt32(2);
                // Math.Max only keeps the note from showing a negative amount when stock is
                // already over-reserved.
                if (available < quantity) shortages.Add($"{sku} (needs {quantity}, available {Math.Max(0, available)})");
            }
            // Any single shortage releases the order's existing reservations and puts all its
            // lines on hold, so an order is never partly reserved.
            if (shortages.Count > 0)
            {
                using var releaseNow = connection.CreateCommand();
                releaseNow.Transaction = transaction;
                releaseNow.CommandText = "DELETE FROM StockReservations WHERE AccountId=$a AND OrderId=$o";
                Bind(releaseNow, ("$a", accountId), ("$o", orderId));
                releaseNow.ExecuteNonQuery();
                using var mark = connection.CreateCommand();
                mark.Transaction = transaction;
                mark.CommandText = "UPDATE Orders SET LocalStatus='On Hold - Stock Out' WHERE AccountId=$a AND OrderId=$o";
                Bind(mark, ("$a", accountId), ("$o", orderId));
                mark.ExecuteNonQuery();
                notes.Add(orderId + ": " + string.Join(", ", shortages));
                deficient++; continue;
            }
            // Reservations written here are visible to later orders in the same loop, so orders
            // listed earlier in the call get stock first.
            foreach (var (sku, quantity) in needed)
            {
                using var save = connection.CreateCommand();
                save.Transaction = transaction;
                // The upsert replaces rather than adds to an earlier quantity, so re-processing an
                // order sets its reservation to the current need.
                save.CommandText =
                    "INSERT INTO StockReservations(AccountId,OrderId,Sku,Quantity,CreatedAt) VALUES($a,$o,$s,$q,$t) " +
                    "ON CONFLICT(AccountId,OrderId,Sku) DO UPDATE SET Quantity=excluded.Quantity,CreatedAt=excluded.CreatedAt";
                Bind(save, ("$a", accountId), ("$o", orderId), ("$s", sku), ("$q", quantity),
                    ("$t", DateTimeOffset.Now.ToString("O")));
                save.ExecuteNonQuery();
            }
            using var ready = connection.CreateCommand();
            ready.Transaction = transaction;
            ready.CommandText = "UPDATE Orders SET LocalStatus='Stock Ready' WHERE AccountId=$a AND OrderId=$o";
            Bind(ready, ("$a", accountId), ("$o", orderId));
            ready.ExecuteNonQuery();
            reserved++;
        }
        transaction.Commit();
        return (reserved, deficient, notes);
    }
    /// <summary>
    /// Returns a document ID; identical content already stored for the account is detected by hash
    /// and reused instead of stored twice.
    /// </summary>
    public string AddDocument(string accountId, string source, int pages, bool useOriginalLocation = false)
    {
        if (pages is < 1 or > 5000) throw new ArgumentException("PDF must have 1–5000 pages.");
        using var input = File.OpenRead(source);
        // SHA-256 over the file bytes, as uppercase hex, is the duplicate key per account; reading
        // it leaves the stream at the end.
        var hash = Convert.ToHexString(SHA256.HashData(input));
        using var connection = database.Open();
        string? existing = null; string? existingPath = null;
        using (var find = connection.CreateCommand())
        {
            find.CommandText = "SELECT Id,FilePath FROM Documents WHERE AccountId=$a AND Hash=$h";
            Bind(find, ("$a", accountId), ("$h", hash));
            using var reader = find.ExecuteReader();
            if (reader.Read()) { existing = reader.GetString(0); existingPath = reader.GetString(1); }
        }
        // For a known hash no new row or copy is made; the record is only repointed at this source
        // when the original location is requested or the record is already external.
        if (existing is not null)
        {
            // Successful copy-folder reverse flow is an explicit user decision. Upgrade the existing
            // safety-copy record only; never duplicate or move the PDF again.
            if (useOriginalLocation || existingPath?.StartsWith("@external:", StringComparison.Ordinal) == true)
            {
                using var update = connection.CreateCommand();
                update.CommandText = "UPDATE Documents SET FilePath=$p WHERE Id=$id";
                Bind(update, ("$p", "@external:" + Path.GetFullPath(source)), ("$id", existing));
                update.ExecuteNonQuery();
            }
            return existing;
        }
        var id = Guid.NewGuid().ToString("N");
        var folder = Path.Combine(DataRoot, "Documents", accountId);
        // A copied file is named after the new document ID, which is the path Labels rebuilds
        // later.
        var target = useOriginalLocation ? Path.GetFullPath(source) : Path.Combine(folder, id + ".pdf");
        if (!useOriginalLocation)
        {
            // The stream is rewound after hashing, and CreateNew throws instead of overwriting if
            // the target file already exists.
            Directory.CreateDirectory(folder); input.Position = 0;
            using var output = new FileStream(target, FileMode.CreateNew);
            input.CopyTo(output);
        }
        // If any insert fails the transaction is rolled back on disposal and a freshly copied file
        // is deleted so no orphan copy remains; an external source is never deleted, and the error
        // is rethrown.
        try
        {
            using var transaction = connection.BeginTransaction();
            using (var add = connection.CreateCommand())
            {
                add.Transaction = transaction;
                add.CommandText = "INSERT INTO Documents VALUES($id,$a,$h,$name,$path)";
                Bind(add, ("$id", id), ("$a", accountId), ("$h", hash), ("$name", Path.GetFileName(source)),
                    ("$path", useOriginalLocation ? "@external:" + target : target));
                add.ExecuteNonQuery();
                // One LabelPages row per page, numbered from 1, so a 3-page PDF gets pages 1, 2
                // and 3 with metadata left for AssignPage.
                for (var page = 1; page <= pages; page++)
                {
                    using var label = connection.CreateCommand();
                    label.Transaction = transaction;
                    label.CommandText = "INSERT INTO LabelPages(DocumentId,Page) VALUES($id,$p)";
                    Bind(label, ("$id", id), ("$p", page));
                    label.ExecuteNonQuery();
                }
                transaction.Commit();
                return id;
            }
        }
        catch { if (!useOriginalLocation) File.Delete(target); throw; }
    }
    /// <summary>
    /// Lists every page of the account's documents, newest document first by rowid and pages in
    /// order within each document.
    /// </summary>
    public IReadOnlyList<LabelPage> Labels(string accountId)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText =
            "SELECT d.Id,p.Page,d.FilePath,d.FileName,p.OrderId,p.Sku,p.Courier " +
            "FROM Documents d JOIN LabelPages p ON p.DocumentId=d.Id " +
            "WHERE d.AccountId=$a ORDER BY d.rowid DESC,p.Page";
        Bind(command, ("$a", accountId));
        using var reader = command.ExecuteReader();
        var values = new List<LabelPage>();
        // External paths drop the 10-character "@external:" prefix; copied files are located by
        // rebuilding DataRoot/Documents/account/ID.pdf rather than by the stored path.
        while (reader.Read()) values.Add(new(reader.GetString(0), reader.GetInt32(1),
            reader.GetString(2).StartsWith("@external:", StringComparison.Ordinal) ? reader.GetString(2)[10..] : Path.Combine(DataRoot, "Documents", accountId, reader.GetString(0) + ".pdf"),
            reader.GetString(3), reader.GetString(4), reader.GetString(5), reader.GetString(6)));
        return values;
    }
    /// <summary>
    /// Spans all accounts and returns each external file path with its prefix removed.
    /// </summary>
    public IReadOnlyList<(string accountId, string documentId, string path)> ExternalDocuments()
    {
        using var connection = database.Open(); using var command = connection.CreateCommand();
        command.CommandText = "SELECT AccountId,Id,FilePath FROM Documents WHERE " + "substr(FilePath,1,10)='@external:'";
        using var reader = command.ExecuteReader(); var values = new List<(string, string, string)>();
        while (reader.Read()) values.Add((reader.GetString(0), reader.GetString(1), reader.GetString(2)[10..]));
        return values;
    }

    /// <summary>
    /// Length limits are checked before trimming, and the EXISTS clause keeps the update to pages
    /// of documents owned by this account; an unmatched page changes nothing and raises no error.
    /// </summary>
    public void AssignPage(string accountId, LabelPage page)
    {
        if (page.OrderId.Length > 200 || page.Sku.Length > 500 || page.Courier.Length > 200)
            throw new ArgumentException("Page metadata is too long.");
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText =
            "UPDATE LabelPages SET OrderId=$o,Sku=$s,Courier=$c " +
            "WHERE DocumentId=$d AND Page=$p AND EXISTS(SELECT 1 FROM Documents WHERE Id=$d AND AccountId=$a)";
        Bind(command, ("$o", page.OrderId.Trim()), ("$s", page.Sku.Trim()), ("$c", page.Courier.Trim()),
            ("$d", page.DocumentId), ("$p", page.Page), ("$a", accountId));
        command.ExecuteNonQuery();
    }
    /// <summary>
    /// Each stored JSON value is deserialized into a preset, ordered by preset name.
    /// </summary>
    public IReadOnlyList<PrintPreset> Presets(string accountId)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT Json FROM Settings WHERE AccountId=$a ORDER BY Name";
        Bind(command, ("$a", accountId));
        using var reader = command.ExecuteReader();
        var values = new List<PrintPreset>();
        while (reader.Read()) values.Add(JsonSerializer.Deserialize<PrintPreset>(reader.GetString(0))!);
        return values;
    }
    /// <summary>
    /// Validate runs before any write; the upsert keyed on account and name means saving an
    /// existing name overwrites its JSON.
    /// </summary>
    public void SavePreset(string accountId, PrintPreset preset)
    {
        preset.Validate();
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "INSERT INTO Settings VALUES($a,$n,$j) ON CONFLICT(AccountId,Name) DO UPDATE SET Json=excluded.Json";
        Bind(command, ("$a", accountId), ("$n", preset.Name), ("$j", JsonSerializer.Serialize(preset)));
        command.ExecuteNonQuery();
    }
    /// <summary>
    /// The time is local time with its offset in round-trip "O" format.
    /// </summary>
    public void AddHistory(string accountId, string action, int pages, string details)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "INSERT INTO History VALUES($id,$a,$t,$action,$p,$d)";
        Bind(command, ("$id", Guid.NewGuid().ToString("N")), ("$a", accountId), ("$t", DateTimeOffset.Now.ToString("O")),
            ("$action", action), ("$p", pages), ("$d", details));
        command.ExecuteNonQuery();
    }
    /// <summary>
    /// Returns at most 1,000 entries, newest first by the stored time text, each joined with its
    /// account's marketplace and name.
    /// </summary>
    public IReadOnlyList<PrintHistory> History(string accountId)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT h.Time,a.Marketplace,a.Name,h.Action,h.Pages,h.Details FROM History h JOIN Accounts a ON a.Id=h.AccountId " +
            "WHERE AccountId=$a ORDER BY h.Time DESC LIMIT 1000";
        Bind(command, ("$a", accountId));
        using var reader = command.ExecuteReader();
        var values = new List<PrintHistory>();
        while (reader.Read()) values.Add(new(reader.GetString(0), reader.GetString(1), reader.GetString(2),
            reader.GetString(3), reader.GetInt32(4), reader.GetString(5)));
        return values;
    }

    // Supplier identity alone must work on newly downloaded labels. Photos remain separate and time-limited.
    public void RememberMeeshoSelectedSku(string accountId, string sku, string sourceUrl, byte[]? png)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        // All four statements run as one command in one transaction, so the SKU record and both
        // photo writes commit together.
        using var transaction = connection.BeginTransaction();
        command.Transaction = transaction;
        // Expired temporary photos are purged first; the SKU is recorded once; the temporary photo
        // expires a day after each call and keeps its earlier image when no new one is passed; the
        // permanent ProductPhotos row is written only when an image is given and none exists yet.
        command.CommandText =
            "DELETE FROM MeeshoSelectedPhotos WHERE ExpiresAt <= unixepoch();\n" +
            "INSERT OR IGNORE INTO MeeshoLabelSkus(AccountId,Sku) VALUES($account,$sku);\n" +
            "INSERT INTO MeeshoSelectedPhotos(AccountId,Sku,Png,ExpiresAt)\n" +
            "VALUES($account,$sku,$png,unixepoch()+86400)\n" +
            "ON CONFLICT(AccountId,Sku) DO UPDATE SET\n" +
            "    Png=COALESCE(excluded.Png,MeeshoSelectedPhotos.Png), ExpiresAt=excluded.ExpiresAt;\n" +
            "INSERT OR IGNORE INTO ProductPhotos(AccountId,Sku,Png,SourceUrl,SavedAt)\n" +
            "SELECT $account,$sku,$png,$url,$now WHERE $png IS NOT NULL;";
        // A null image is bound as DBNull so the SQL "$png IS NOT NULL" test and the COALESCE
        // fallback see a real NULL.
        Bind(command, ("$account", accountId), ("$sku", sku.Trim()),
             ("$png", png is null ? DBNull.Value : png), ("$url", sourceUrl),
             ("$now", DateTimeOffset.UtcNow.ToString("O")));
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// A NULL CropJson becomes a null crop, meaning the page prints uncropped.
    /// </summary>
    public IReadOnlyList<PagePrintSetting> PageSettings(string accountId)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT DocumentId,Page,Rotation,CropJson FROM PagePrintSettings WHERE AccountId=$a";
        Bind(command, ("$a", accountId));
        using var reader = command.ExecuteReader();
        var values = new List<PagePrintSetting>();
        while (reader.Read()) values.Add(new(reader.GetString(0), reader.GetInt32(1), reader.GetInt32(2),
            reader.IsDBNull(3) ? null : JsonSerializer.Deserialize<CropArea>(reader.GetString(3))));
        return values;
    }

    public void SavePageSettings(string accountId, PagePrintSetting setting)
    {
        // Only quarter turns are accepted, and a crop is validated only when present.
        if (setting.Rotation is not (0 or 90 or 180 or 270)) throw new ArgumentException("Rotation must be 0, 90, 180 or 270.");
        setting.Crop?.Validate();
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        // Saving with no crop writes NULL, which clears any crop stored earlier for that page.
        command.CommandText = "INSERT INTO PagePrintSettings VALUES($a,$d,$page,$rotation,$crop) ON CONFLICT(AccountId,DocumentId,Page) DO UPDATE SET Rotation=excluded.Rotation,CropJson=excluded.CropJson";
        Bind(command, ("$a", accountId), ("$d", setting.DocumentId), ("$page", setting.Page), ("$rotation", setting.Rotation),
            ("$crop", setting.Crop is null ? DBNull.Value : JsonSerializer.Serialize(setting.Crop)));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Reads all accounts' connections; a NULL LastSync means no successful sync has been recorded.
    /// </summary>
    public IReadOnlyList<PortalConnection> Connections()
    {
        using var connection = database.Open(); using var command = connection.CreateCommand();
        command.CommandText = "SELECT AccountId,OrdersUrl,LastSync,LastMessage,Enabled FROM PortalConnections";
        using var reader = command.ExecuteReader(); var values = new List<PortalConnection>();
        while (reader.Read()) values.Add(new(reader.GetString(0), reader.GetString(1),
            reader.IsDBNull(2) ? null : DateTimeOffset.Parse(reader.GetString(2), CultureInfo.InvariantCulture),
            reader.GetString(3), reader.GetBoolean(4)));
        return values;
    }
    public void SaveConnection(string accountId, string ordersUrl)
    {
        // The address must be absolute and use the https scheme; anything else is rejected before
        // touching the database.
        if (!Uri.TryCreate(ordersUrl, UriKind.Absolute, out var uri) || uri.Scheme != "https")
            throw new ArgumentException("A signed-in HTTPS order page is required.");
        using var connection = database.Open(); using var command = connection.CreateCommand();
        // Re-saving changes only the URL, keeping the stored sync time, message and enabled flag.
        command.CommandText = "INSERT INTO PortalConnections(AccountId,OrdersUrl) VALUES($a,$u) ON CONFLICT(AccountId) DO UPDATE SET OrdersUrl=excluded.OrdersUrl";
        Bind(command, ("$a", accountId), ("$u", ordersUrl)); command.ExecuteNonQuery();
    }
    public void RecordSync(string accountId, string message, bool success)
    {
        using var connection = database.Open(); using var command = connection.CreateCommand();
        // The message is always replaced, but LastSync moves only on success, so a failure keeps
        // the previous successful time; an account without a connection row is left unchanged.
        command.CommandText = "UPDATE PortalConnections SET LastMessage=$m,LastSync=CASE WHEN $ok=1 THEN $now ELSE LastSync END WHERE AccountId=$a";
        Bind(command, ("$a", accountId), ("$m", message), ("$ok", success ? 1 : 0), ("$now", DateTimeOffset.UtcNow.ToString("O")),
             ("$now_unused", ""));
        command.Parameters.RemoveAt("$now_unused"); command.ExecuteNonQuery();
    }
    /// <summary>
    /// Returns how many order lines were inserted plus how many existing lines had a remote status
    /// or courier change.
    /// </summary>
    public int ApplyPortalRows(string accountId, IEnumerable<PortalOrderRow> rows, string sourceUrl)
    {
        var observed = 0; var now = DateTimeOffset.UtcNow.ToString("O");
        using var connection = database.Open();
        using var transaction = connection.BeginTransaction();

        bool meesho;
        using (var market = connection.CreateCommand())
        {
            market.Transaction = transaction;
            market.CommandText = "SELECT Marketplace FROM Accounts WHERE Id=$a";
            Bind(market, ("$a", accountId));
            // A missing account or any marketplace other than "Meesho" leaves meesho false, so
            // this call then only updates existing rows.
            meesho = market.ExecuteScalar() as string == "Meesho";
        }

        // Only Meesho rows in Pending / Ready to Ship status create orders. Other rows only update status.
        bool CreatableOperationalRow(PortalOrderRow row) =>
            meesho &&
            row.Quantity is > 0 and <= 10_000 && !string.IsNullOrWhiteSpace(row.Sku) && !string.IsNullOrWhiteSpace(row.OrderId) &&
            row.Status is "Pending" or "Ready to Ship";

        // Rows repeating an identity keep the first occurrence only.
        foreach (var row in rows.DistinctBy(r => r.Identity, StringComparer.Ordinal))
        {
            if (string.IsNullOrWhiteSpace(row.Identity) || string.IsNullOrWhiteSpace(row.Status)) continue;
            if (CreatableOperationalRow(row))
            {
                using var insert = connection.CreateCommand();
                insert.Transaction = transaction;
                // A new line is created only when no order line of this account already uses the
                // identity as its line ID; quantity must be 1 to 10,000 and OrderDate starts
                // empty.
                insert.CommandText =
                    "INSERT INTO Orders(Id,AccountId,OrderId,LineId,Sku,Quantity,Courier,RemoteStatus,LocalStatus,OrderDate) " +
                    "SELECT $key,$a,$order,$line,$sku,$qty,$courier,$status,'New','' WHERE NOT EXISTS(" +
                    "SELECT 1 FROM Orders WHERE AccountId=$a AND LineId=$line)";
                Bind(insert, ("$key", Guid.NewGuid().ToString("N")), ("$a", accountId), ("$order", row.OrderId),
                    ("$line", row.Identity), ("$sku", row.Sku), ("$qty", row.Quantity), ("$courier", row.Courier),
                    ("$status", row.Status));
                observed += insert.ExecuteNonQuery();
            }

            using (var life = connection.CreateCommand())
            {
                life.Transaction = transaction;
                // Every usable row records its latest status, time and source address, whether or
                // not it matched an order.
                life.CommandText = "INSERT INTO OrderLifecycle VALUES($a,$id,$status,$now,$url) ON CONFLICT(AccountId,Identity) DO UPDATE SET Status=excluded.Status,ObservedAt=excluded.ObservedAt,SourceUrl=excluded.SourceUrl";
                Bind(life, ("$a", accountId), ("$id", row.Identity), ("$status", row.Status), ("$now", now), ("$url", sourceUrl));
                life.ExecuteNonQuery();
            }
            using var remote = connection.CreateCommand();
            remote.Transaction = transaction;
            // The identity may be a line ID or an order ID, and rows change only when status
            // differs or a non-empty courier differs; a line inserted just above already holds
            // both values, so it is not counted twice.
            remote.CommandText = "UPDATE Orders SET RemoteStatus=$status,Courier=CASE WHEN $courier<>'' THEN $courier ELSE Courier END WHERE AccountId=$a AND (LineId=$id OR OrderId=$id) AND (RemoteStatus<>$status OR ($courier<>'' AND Courier<>$courier))";
            Bind(remote, ("$a", accountId), ("$id", row.Identity), ("$status", row.Status), ("$courier", row.Courier));
            observed += remote.ExecuteNonQuery();
        }
        transaction.Commit();
        return observed;
    }

    /// <summary>
    /// Turns a NULL column into null and otherwise parses the stored ISO text with the invariant
    /// culture.
    /// </summary>
    private static DateTimeOffset? Stamp(SqliteDataReader reader, int column) =>
        reader.IsDBNull(column)
            ? null
            : DateTimeOffset.Parse(reader.GetString(column), CultureInfo.InvariantCulture);

    /// <summary>
    /// Stores timestamps as UTC round-trip text, or SQL NULL when absent, which is the form Stamp
    /// reads back.
    /// </summary>
    private static object DbTime(DateTimeOffset? value) =>
        value is { } time
            ? time.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture)
            : DBNull.Value;

    /// <summary>
    /// Returns the account's sub-orders keyed by sub-order ID with ordinal comparison; DispatchDate
    /// is stored as "yyyy-MM-dd", and FirstSeenAt and LastSeenAt must be non-null or the Value
    /// access throws.
    /// </summary>
    public IReadOnlyDictionary<string, SuborderState> Suborders(string accountId)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText =
            "SELECT SuborderId,OrderId,Sku,Size,DispatchText,SlaStatus,DispatchDate,OrderPlacedAt,FirstSeenAt," +
            "LastSeenAt,ReadyObservedAt,AcceptedAt,AcceptedBatchId,LabelDownloadedAt,PrintSubmittedAt," +
            "PrintSubmissions,PdfExportedAt FROM MarketplaceSuborders WHERE AccountId=$a";
        Bind(command, ("$a", accountId));
        using var reader = command.ExecuteReader();
        var values = new Dictionary<string, SuborderState>(StringComparer.Ordinal);
        while (reader.Read())
        {
            values[reader.GetString(0)] = new SuborderState(
                reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetString(3),
                reader.GetString(4), reader.GetString(5),
                reader.IsDBNull(6)
                    ? null
                    : DateOnly.ParseExact(reader.GetString(6), "yyyy-MM-dd", CultureInfo.InvariantCulture),
                // Lifecycle milestones are newer than the original suborder inventory; older rows
                // cannot invent hours that the observed portal never reported.
                Stamp(reader, 7),
                Stamp(reader, 8)!.Value, Stamp(reader, 9)!.Value, Stamp(reader, 10), Stamp(reader, 11),
                reader.GetString(12), Stamp(reader, 13),
                Stamp(reader, 14), reader.GetInt32(15),
                Stamp(reader, 16));
        }
        return values;
    }

    // The first observation is immutable.
    public void ObserveSuborders(string accountId, IEnumerable<MarketplaceOrderSnapshot> incoming, bool readyToShip)
    {
        // One timestamp is shared by every row in the call, so a batch records identical seen
        // times.
        var now = DateTimeOffset.UtcNow.ToString("O", CultureInfo.InvariantCulture);
        using var connection = database.Open();
        using var transaction = connection.BeginTransaction();
        // Rows are grouped by sub-order ID and only the last of each group is written.
        foreach (var row in incoming.GroupBy(r => r.SuborderId, StringComparer.Ordinal).Select(g => g.Last()))
        {
            // A blank ID throws inside the transaction, so none of the call's rows are saved.
            if (string.IsNullOrWhiteSpace(row.SuborderId)) throw new ArgumentException("Sub-order ID is required.");
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            // FirstSeenAt is written only on insert; empty size or dispatch text keeps the stored
            // value, SlaStatus follows DispatchText, dates prefer the new value when present, and
            // ReadyObservedAt keeps the earliest time ever recorded.
            command.CommandText =
                "INSERT INTO MarketplaceSuborders(AccountId,SuborderId,OrderId,Sku,Size,DispatchText,SlaStatus,DispatchDate,OrderPlacedAt,FirstSeenAt,LastSeenAt,ReadyObservedAt)\n" +
                "VALUES($a,$id,$o,$s,$size,$dispatch,$sla,$due,$placed,$now,$now,$ready)\n" +
                "ON CONFLICT(AccountId,SuborderId) DO UPDATE SET OrderId=excluded.OrderId,Sku=excluded.Sku,\n" +
                "Size=CASE WHEN excluded.Size<>'' THEN excluded.Size ELSE MarketplaceSuborders.Size END,\n" +
                "DispatchText=CASE WHEN excluded.DispatchText<>'' THEN excluded.DispatchText ELSE MarketplaceSuborders.DispatchText END,\n" +
                "SlaStatus=CASE WHEN excluded.DispatchText<>'' THEN excluded.SlaStatus ELSE MarketplaceSuborders.SlaStatus END,\n" +
                "DispatchDate=COALESCE(excluded.DispatchDate,MarketplaceSuborders.DispatchDate),\n" +
                "OrderPlacedAt=COALESCE(excluded.OrderPlacedAt,MarketplaceSuborders.OrderPlacedAt),LastSeenAt=excluded.LastSeenAt,\n" +
                "ReadyObservedAt=COALESCE(MarketplaceSuborders.ReadyObservedAt,excluded.ReadyObservedAt)";
            Bind(command, ("$a", accountId), ("$id", row.SuborderId), ("$o", row.OrderId), ("$s", row.Sku),
                ("$size", row.Size), ("$dispatch", row.DispatchText), ("$sla", row.SlaStatus),
                ("$due", row.DispatchDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? (object)DBNull.Value),
                ("$placed", DbTime(row.OrderPlacedAt)),
                ("$now", now), ("$ready", readyToShip ? now : DBNull.Value));
            command.ExecuteNonQuery();
        }
        transaction.Commit();
    }

    public void MarkAccepted(string accountId, IEnumerable<string> suborderIds, string batchId)
    {
        // The first acceptance wins: batch ID and AcceptedAt are set only while AcceptedAt is
        // still NULL, and ReadyObservedAt is filled if missing.
        if (string.IsNullOrWhiteSpace(batchId)) throw new ArgumentException("Acceptance batch is required.");
        var now = DateTimeOffset.UtcNow.ToString("O", CultureInfo.InvariantCulture);
        using var connection = database.Open();
        using var transaction = connection.BeginTransaction();
        foreach (var suborderId in suborderIds.Distinct(StringComparer.Ordinal))
        {
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText =
                "UPDATE MarketplaceSuborders SET AcceptedBatchId=CASE WHEN AcceptedAt IS NULL THEN $batch ELSE AcceptedBatchId END,AcceptedAt=COALESCE(AcceptedAt,$now),ReadyObservedAt=COALESCE(ReadyObservedAt,$now) WHERE AccountId=$a AND SuborderId=$id";
            Bind(command, ("$a", accountId), ("$id", suborderId), ("$batch", batchId), ("$now", now));
            // An ID with no local row throws, rolling back the whole batch; an already accepted
            // row still matches, so re-accepting it does not throw.
            if (command.ExecuteNonQuery() != 1)
                throw new ArgumentException("The accepted Sub-order ID was not saved locally: " + suborderId);
        }
        transaction.Commit();
    }

    /// <summary>
    /// Returns the batch of the most recent acceptance, or an empty string when none exists.
    /// </summary>
    public string LatestAcceptedBatch(string accountId)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT AcceptedBatchId FROM MarketplaceSuborders WHERE AccountId=$a AND AcceptedBatchId<>'' ORDER BY AcceptedAt DESC LIMIT 1";
        Bind(command, ("$a", accountId));
        return command.ExecuteScalar() as string ?? "";
    }

    /// <summary>
    /// Each call overwrites the download time with the latest one; unknown IDs are ignored.
    /// </summary>
    public void MarkLabelsDownloaded(string accountId, IEnumerable<string> ids)
    {
        using var connection = database.Open();
        using var transaction = connection.BeginTransaction();
        var now = DateTimeOffset.UtcNow.ToString("O", CultureInfo.InvariantCulture);
        foreach (var id in ids.Distinct(StringComparer.Ordinal))
        {
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = "UPDATE MarketplaceSuborders SET LabelDownloadedAt=$now WHERE AccountId=$a AND SuborderId=$id";
            Bind(command, ("$a", accountId), ("$id", id), ("$now", now));
            command.ExecuteNonQuery();
        }
        transaction.Commit();
    }

    /// <summary>
    /// Returns the SKUs of the permanent product photos stored for the account.
    /// </summary>
    public IReadOnlyList<string> ProductPhotoSkus(string accountId)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT Sku FROM ProductPhotos WHERE AccountId=$a";
        Bind(command, ("$a", accountId));
        var values = new List<string>();
        using var reader = command.ExecuteReader();
        while (reader.Read()) values.Add(reader.GetString(0));
        return values;
    }

    /// <summary>
    /// The SKU is trimmed the same way it was when saved; the PNG blob is read back as a byte
    /// array, and null is returned when no photo exists.
    /// </summary>
    public StoredProductPhoto? ProductPhoto(string accountId, string sku)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT Png,SourceUrl,SavedAt FROM ProductPhotos WHERE AccountId=$a AND Sku=$s";
        Bind(command, ("$a", accountId), ("$s", sku.Trim()));
        using var reader = command.ExecuteReader();
        return reader.Read()
            ? new StoredProductPhoto((byte[])reader.GetValue(0), reader.GetString(1),
                DateTimeOffset.Parse(reader.GetString(2), CultureInfo.InvariantCulture))
            : null;
    }

    public void SaveProductPhoto(string accountId, string sku, string sourceUrl, byte[] png)
    {
        // Accepts 8 to 8,388,608 bytes whose first eight bytes equal the fixed sequence below; the
        // SKU must not be blank.
        if (string.IsNullOrWhiteSpace(sku) || png.Length is < 8 or > 8_388_608 ||
            !png.AsSpan(0, 8).SequenceEqual(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }))
            throw new ArgumentException("A PNG product photo up to 8 MB is required.");
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        // Unlike RememberMeeshoSelectedSku, this upsert replaces an existing photo, its source and
        // its saved time.
        command.CommandText =
            "INSERT INTO ProductPhotos(AccountId,Sku,Png,SourceUrl,SavedAt) VALUES($a,$s,$png,$url,$now) " +
            "ON CONFLICT(AccountId,Sku) DO UPDATE SET Png=excluded.Png,SourceUrl=excluded.SourceUrl,SavedAt=excluded.SavedAt";
        Bind(command, ("$a", accountId), ("$s", sku.Trim()), ("$png", png), ("$url", sourceUrl),
            ("$now", DateTimeOffset.UtcNow.ToString("O", CultureInfo.InvariantCulture)));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// A known sub-order key is used directly, and an unknown one in digits_digits form is still
    /// used as is; otherwise the page's order ID is treated as a parent order and resolves only
    /// when exactly one sub-order belongs to it, so zero or two or more give "".
    /// </summary>
    private static string ResolveSuborder(LabelPage page,
        IReadOnlyDictionary<string, SuborderState> states)
    {
        if (states.ContainsKey(page.OrderId)) return page.OrderId;
        if (Regex.IsMatch(page.OrderId, @"^\d{8,}_\d+$")) return page.OrderId;
        var candidates = states.Values.Where(s => s.OrderId == page.OrderId).Take(2).ToArray();
        return candidates.Length == 1 ? candidates[0].SuborderId : "";
    }

    /// <summary>
    /// Records one output event per unique page and updates each resolved sub-order's milestones,
    /// all in one transaction.
    /// </summary>
    public void RecordLabelOutput(string accountId, IEnumerable<LabelPage> labels,
        string action, int copies, string details)
    {
        if (action is not ("Print submitted" or "PDF exported"))
            throw new ArgumentException("Only a submitted print job or completed PDF export can be recorded.");
        // Copies are limited to 1 to 99, and a call with no pages records nothing.
        if (copies is < 1 or > 99) throw new ArgumentException("Copies must be 1–99.");
        var unique = labels.DistinctBy(p => (p.DocumentId, p.Page)).ToArray();
        if (unique.Length == 0) return;
        // The sub-order snapshot is read on its own connection before the write transaction opens,
        // and it drives every page's resolution in this call.
        var states = Suborders(accountId);
        var now = DateTimeOffset.UtcNow.ToString("O", CultureInfo.InvariantCulture);
        // Every page in the call shares one job ID, which LabelOutputs counts as a single print
        // submission.
        var jobId = Guid.NewGuid().ToString("N");
        using var connection = database.Open();
        using var transaction = connection.BeginTransaction();
        var touched = new HashSet<string>(StringComparer.Ordinal);
        foreach (var page in unique)
        {
            var suborderId = ResolveSuborder(page, states);
            using (var command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                // An event is stored for every page, even when no sub-order resolves and the
                // sub-order column stays empty.
                command.CommandText = "INSERT INTO LabelOutputEvents VALUES($id,$a,$sub,$doc,$page,$action,$now,$job,$copies,$details)";
                Bind(command, ("$id", Guid.NewGuid().ToString("N")), ("$a", accountId), ("$sub", suborderId),
                    ("$doc", page.DocumentId), ("$page", page.Page), ("$action", action), ("$now", now),
                    ("$job", jobId), ("$copies", copies), ("$details", details));
                command.ExecuteNonQuery();
            }

            // Some supplier labels can print before their order-detail key is indexed. Preserve
            // the output evidence against a prefix-compatible key.
            if (suborderId.Length > 0 && touched.Add(suborderId))
            {
                using var command = connection.CreateCommand();
                command.Transaction = transaction;
                // An unknown sub-order gets a minimal row first; for example "123456789_1" gets
                // parent "123456789", the text before the first underscore.
                command.CommandText =
                    "INSERT OR IGNORE INTO MarketplaceSuborders(AccountId,SuborderId,OrderId,Sku,FirstSeenAt,LastSeenAt) VALUES($a,$sub,$parent,$s,$now,$now);\n" +
                    "UPDATE MarketplaceSuborders SET PrintSubmittedAt=CASE WHEN $action='Print submitted' THEN $now ELSE PrintSubmittedAt END,\n" +
                    "PrintSubmissions=PrintSubmissions+CASE WHEN $action='Print submitted' THEN 1 ELSE 0 END,\n" +
                    "PdfExportedAt=CASE WHEN $action='PDF exported' THEN $now ELSE PdfExportedAt END WHERE AccountId=$a AND SuborderId=$sub;";
                Bind(command, ("$a", accountId), ("$sub", suborderId),
                    ("$parent", states.GetValueOrDefault(suborderId)?.OrderId ?? suborderId.Split('_')[0]),
                    ("$s", page.Sku), ("$now", now), ("$action", action));
                command.ExecuteNonQuery();
            }
        }
        transaction.Commit();
    }

    /// <summary>
    /// Returns output state keyed "documentId:page" for every requested label, pages without
    /// evidence giving null times and zero submissions.
    /// </summary>
    public IReadOnlyDictionary<string, LabelOutputState> LabelOutputs(
        string accountId, IEnumerable<LabelPage> labels)
    {
        var states = Suborders(accountId);
        var durable = new Dictionary<string, LabelOutputState>(StringComparer.Ordinal);
        using (var connection = database.Open())
        using (var command = connection.CreateCommand())
        {
            command.CommandText =
                "SELECT DocumentId,Page,MAX(CASE WHEN Action='Print submitted' THEN Time END)," +
                "COUNT(DISTINCT CASE WHEN Action='Print submitted' THEN JobId END)," +
                "MAX(CASE WHEN Action='PDF exported' THEN Time END) FROM LabelOutputEvents " +
                "WHERE AccountId=$a GROUP BY DocumentId,Page";
            Bind(command, ("$a", accountId));
            using var reader = command.ExecuteReader();
            while (reader.Read())
                durable[reader.GetString(0) + ":" + reader.GetInt32(1)] =
                    new LabelOutputState(Stamp(reader, 2), reader.GetInt32(3), Stamp(reader, 4));
        }

        // Null-tolerant maximum: a null side yields the other side, otherwise the later time.
        DateTimeOffset? Later(DateTimeOffset? a, DateTimeOffset? b) =>
            a is null ? b : b is null || a > b ? a : b;
        var output = new Dictionary<string, LabelOutputState>(StringComparer.Ordinal);
        foreach (var label in labels)
        {
            var key = label.DocumentId + ":" + label.Page;
            var evidence = durable.GetValueOrDefault(key);
            var suborder = states.GetValueOrDefault(ResolveSuborder(label, states));
            output[key] = new LabelOutputState(
                Later(evidence?.PrintSubmittedAt, suborder?.PrintSubmittedAt),
                Math.Max(evidence?.PrintSubmissions ?? 0, suborder?.PrintSubmissions ?? 0),
                Later(evidence?.PdfExportedAt, suborder?.PdfExportedAt));
        }
        return output;
    }
}
