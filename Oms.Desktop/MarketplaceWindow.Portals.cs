/*
 * Handles the seller-portal windows, automatic label printing, cropped PDF export and the
 * workspace ZIP backup for the marketplace window. CreatePortal builds one PortalWindow per
 * account and hands it callbacks. Finished downloads come back through PortalDownloaded, which
 * imports label PDFs. Non-Flipkart portals trigger AutoPrintForAccount directly, while Flipkart
 * only records a pending account id that PortalDownloaded consumes once the import finishes.
 * activePortal and activePortalAccountId track the current portal, and autoPrintGate queues print
 * requests one after another.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Win32;
using Oms.Application;
using Oms.Domain;
using Oms.Infrastructure;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using DrawingBrush = System.Drawing.Brush;
using DrawingFontStyle = System.Drawing.FontStyle;
using DrawingPen = System.Drawing.Pen;

namespace Oms.Desktop;

public partial class MarketplaceWindow : Window
{
    /// <summary>
    /// Each request waits its turn on autoPrintGate and then for busy to clear. It switches the
    /// marketplace and account if needed, with short delays so the selection handlers can run
    /// before printing. It holds the gate until the print work clears busy, so the next queued
    /// account cannot switch the selection mid-print.
    /// </summary>
    async void AutoPrintForAccount(SellerAccount account)
    {
        await autoPrintGate.WaitAsync();
        try
        {
            while (busy) await Task.Delay(100);
            // The list index is taken as the marketplace enum's integer value, so the list order
            // must match the enum order.
            if (Market != account.Marketplace) { MarketList.SelectedIndex = (int)account.Marketplace; await Task.Delay(50); }
            if (Account?.Id != account.Id)
            {
                // The account is looked up again by Id in store.Accounts(), so the selected item
                // comes from the current list; if the account no longer exists, null is selected.
                AccountBox.SelectedItem = store.Accounts().FirstOrDefault(a => a.Id == account.Id); RefreshWorkspace(); await Task.Delay(50);
            }
            PrintClick(this, new RoutedEventArgs());
            while (busy) await Task.Delay(100);
        }
        finally { autoPrintGate.Release(); }
    }
    async void ExportPdfClick(object sender, RoutedEventArgs e) => await Work(async () =>
    {
        // If the save dialog is cancelled, ExportPath returns null and nothing is exported or
        // recorded.
        SellerAccount account = RequireAccount(); var preset = ReadPreset(); var path = ExportPath("Export cropped / sorted print PDF", "pdf"); if (path is null) return;
        try
        {
            SavePages();
            // Only included rows go in, and Amazon pages of type "Unknown" are dropped. The result
            // is sorted by the preset and copied to an array, so the background export does not
            // read the grid.
            var snapshot = SortPrintPages(LabelsGrid.Items.Cast<PageRow>().Where(p => p.Include && (Market != Marketplace.Amazon || AmazonPageType(p.Source) != "Unknown")).Select(p => p.Value).ToArray(), preset.Sort).ToArray();
            // The crops and rotations are copied so that edits made in the UI during the
            // background export cannot change what is being rendered.
            var crops = new Dictionary<string, CropArea>(overrides); var rotations = new Dictionary<string, int>(pageRotations);
            await Task.Run(() => ExportCombinedPdf(snapshot, preset, path, rotations, crops));
            FileInfo output = new(path);
            // A missing or zero-byte file counts as a failure and falls to the catch below, so no
            // output or history is recorded for it.
            if (!output.Exists || output.Length == 0) throw new IOException("The export completed without creating a non-empty PDF at the selected path.");
            int sheets = PrintLayout.SheetCount(snapshot.Length, preset);
            // Produces text such as "3 sheets; 2x2; 51234 bytes; " followed by the path, stored
            // with both records below.
            string detail = $"{sheets} sheets; {preset.Columns}x{preset.Rows}; {output.Length} bytes; {path}";
            store.RecordLabelOutput(account.Id, snapshot, "PDF exported", preset.Copies, detail);
            store.AddHistory(account.Id, "PDF exported", snapshot.Length, detail);
            RefreshOutputTracking();
            Say($"PDF saved successfully ({output.Length} bytes): {path}");
        }
        catch (Exception ex)
        {
            string message = "Could not save the PDF to:\n" + path + "\n\n" + ex.Message;
            Say(message);
            MessageBox.Show(this, message, "PDF export failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    });
    /// <summary>
    /// A portal already open for this account is reused; if it was created hidden, it is made
    /// visible and shown in the taskbar first.
    /// </summary>
    void PortalClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        SellerAccount account = RequireAccount(); SavePages();
        if (activePortal is not null && activePortalAccountId == account.Id)
        {
            if (!activePortal.IsVisible) { activePortal.Opacity = 1; activePortal.ShowInTaskbar = true; activePortal.Show(); }
            activePortal.Activate(); return;
        }
        CreatePortal(account);
    });
    void CreatePortal(SellerAccount account, bool startHidden = false)
    {
        // Only a hidden portal for a different account is closed; a visible one stays open, but
        // tracking moves to the new portal.
        if (activePortal is not null && activePortalAccountId != account.Id && !activePortal.IsVisible) activePortal.Close();
        // Flipkart prints only after its PDF is imported, so its callback just marks the account
        // as pending; other marketplaces print right away.
        var flipkartAutoPrint = account.Marketplace == Marketplace.Flipkart ? (Action)(() => pendingFlipkartAutoPrintAccountId = account.Id) : () => AutoPrintForAccount(account);
        // The id callback turns off the today-only filter and replaces the selected document ids
        // with the ones the portal supplies.
        PortalWindow portal = new(account, store.DataRoot, (path, workflowOwnsPdf) => PortalDownloaded(account, path, workflowOwnsPdf), store, () => Guard(RefreshWorkspace), ids => { todayLabelsOnly = false; selectedDocumentIds.Clear(); selectedDocumentIds.UnionWith(ids); }, startHidden, flipkartAutoPrint);
        portal.ShowInTaskbar = true; activePortal = portal; activePortalAccountId = account.Id;
        // Tracking is cleared only if this portal is still the active one, so closing an older
        // portal does not forget a newer one.
        portal.Closed += (_, _) => { if (activePortal == portal) { activePortal = null; activePortalAccountId = null; } };
        portal.Show();
    }

    async void OnlineLabelsClick(object sender, RoutedEventArgs e)
    {
        if (Market != Marketplace.Meesho) { Say("Online Ready to Ship label sync is currently available for Meesho. For other marketplaces, choose their downloaded PDFs."); return; }
        SellerAccount? account = Account; if (account is null) { Say("Select the Meesho seller account first."); return; }
        // Without a visible portal for this same account, the click opens one and explains the
        // sign-in steps instead of downloading.
        if (activePortal is null || !activePortal.IsVisible || activePortalAccountId != account.Id)
        {
            PortalClick(sender, e); Say("Sign in in the OMS seller portal, open Meesho Ready to Ship, then click Meesho Online again. The online source reads the live total and downloads only the orders you select."); return;
        }
        await Work(async () =>
        {
            var result = await activePortal.DownloadReadyToShipLabelsAsync(CancellationToken.None);
            // A null result means the operator cancelled, and the current document selection is
            // left unchanged.
            if (result is null) { Say("Online label selection cancelled. Existing PDF source was kept."); return; }
            // An empty id list keeps the existing selection rather than clearing it.
            if (result.DocumentIds.Count > 0) { todayLabelsOnly = false; selectedDocumentIds.Clear(); selectedDocumentIds.UnionWith(result.DocumentIds); }
            RefreshWorkspace(); Say("Online Meesho source: " + result.Summary);
        });
    }

    async void PortalDownloaded(SellerAccount account, string path, bool workflowOwnsPdf)
    {
        // A history write failure is reported but does not stop the import.
        try { store.AddHistory(account.Id, "Downloaded", 0, Path.GetFileName(path)); }
        catch (Exception ex) { Say("Download completed, but history could not be saved: " + ex.Message); }
        if (!path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
        { Say("Downloaded " + Path.GetFileName(path) + ". Import the marketplace order report from the Orders tab to update order rows."); return; }
        // When the portal workflow owns the PDF, it imports the file itself after checking the
        // order ids, so nothing is imported here.
        if (workflowOwnsPdf)
        { Say($"Label PDF downloaded for {account.Marketplace}; verifying the selected order IDs before import."); return; }
        await Work(() => ImportPdfAsync(path));
        if (account.Marketplace == Marketplace.Flipkart && pendingFlipkartAutoPrintAccountId == account.Id)
        {
            // The pending id is cleared before printing, so one download triggers at most one
            // Flipkart auto-print.
            pendingFlipkartAutoPrintAccountId = null;
            // Background priority queues the print behind the UI updates from the import that just
            // finished.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => AutoPrintForAccount(account)));
        }
    }

    void InboxClick(object sender, RoutedEventArgs e) => Guard(() => { RequireAccount(); OpenFolder(DownloadsFolder.Path); });
    void DataFolderClick(object sender, RoutedEventArgs e) => Guard(() => OpenFolder(store.DataRoot));

    static void OpenFolder(string path)
    {
        // Creating the folder first means the shell open does not fail on a fresh data root.
        Directory.CreateDirectory(path);
        Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
    }

    void ProductsClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        // The products window gets its own repository and service over the same database instance.
        MainWindow window = new() { Owner = this, DataContext = new MainViewModel(new ProductService(new SqliteProductRepository(database)), database) };
        window.Show();
    });

    async void BackupClick(object sender, RoutedEventArgs e) => await Work(async () =>
    {
        string? path = ExportPath("Save workspace backup to a NEW ZIP file", "zip"); if (path is null) return;
        // Pending page edits are saved first so that the database copy includes them.
        SavePages();
        await Task.Run(() =>
        {
            // A unique temporary folder keeps parallel backups apart; the finally block deletes it
            // even if zipping fails.
            string work = Path.Combine(Path.GetTempPath(), "OmsBackup", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            try
            {
                string consistent = Path.Combine(work, "oms.db");
                database.Backup(consistent);
                // The backup is taken while the operator may still have external inboxes registered. The ZIP restores onto a
                // different machine/path, so it must not carry absolute source references that can later overwrite the data.
                // The source workspace remains unchanged; only the portable backup copy redacts machine-specific paths.
                var external = store.ExternalDocuments();
                using (SqliteConnection backupDb = new OmsDatabase(consistent).Open())
                {
                    using (SqliteCommand redact = backupDb.CreateCommand()) { redact.CommandText = "UPDATE Documents SET FilePath='' WHERE substr(FilePath,1,10)='@external:'"; redact.ExecuteNonQuery(); }
                    // The source database remains in WAL mode because the app is live. A plain file copy/zip entry would miss committed
                    // recent rows; create one consistent checkpointed database file for the portable backup package.
                    using (SqliteCommand checkpoint = backupDb.CreateCommand()) { checkpoint.CommandText = "PRAGMA wal_checkpoint(TRUNCATE)"; checkpoint.ExecuteNonQuery(); }
                }
                // Create mode makes a new archive and fails if the file already exists, so an
                // existing ZIP is never overwritten.
                using var archive = System.IO.Compression.ZipFile.Open(path, System.IO.Compression.ZipArchiveMode.Create);
                archive.CreateEntryFromFile(consistent, "oms.db");
                // External PDFs are stored under the same Documents/{account}/{document}.pdf
                // layout as internal ones.
                foreach (var document in external) archive.CreateEntryFromFile(document.path, $"Documents/{document.accountId}/{document.documentId}.pdf");
                // These names are skipped in the folder walk below, so a file with the same entry
                // name (compared case-insensitively) is not added twice.
                var internalProtected = external.Select(d => $"Documents/{d.accountId}/{d.documentId}.pdf").ToHashSet(StringComparer.OrdinalIgnoreCase);
                foreach (string folder in new[] { "Documents", "Inbox", "ProductImages", "MarketplaceImages" })
                {
                    string root = Path.Combine(store.DataRoot, folder);
                    if (!Directory.Exists(root)) continue;
                    foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
                    {
                        // The entry name is the path relative to the data root with forward
                        // slashes; for example, Documents\5\12.pdf becomes "Documents/5/12.pdf".
                        string entry = folder + "/" + Path.GetRelativePath(root, file).Replace('\\', '/');
                        if (!internalProtected.Contains(entry)) archive.CreateEntryFromFile(file, entry);
                    }
                }
            }
            finally { Directory.Delete(work, true); }
        });
        Say("Workspace database + documents backed up: " + path + ". Browser sign-in profiles excluded.");
    });
}
