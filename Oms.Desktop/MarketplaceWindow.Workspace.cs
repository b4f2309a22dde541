/*
 * Rebuilds the window's working state for the selected seller account and lets the user choose
 * which saved label PDFs feed printing. RefreshWorkspace reloads orders, suborders and saved label
 * pages whose files still exist, then rebuilds the page rows, their print ticks and the preset
 * list. The PDF selection helpers fill selectedDocumentIds, with todayLabelsOnly switching on a
 * today-only filter, and SourcePages reads both. Those helpers read pages and fileDays, so they
 * must run after RefreshWorkspace, as the click handlers do. The add and remove account handlers
 * and a per-account inbox folder watcher complete the workflow.
 */
using Microsoft.Win32;
using Oms.Domain;
using Oms.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Security.Cryptography;
using System.Text.Json;

namespace Oms.Desktop;

public partial class MarketplaceWindow : Window
{
    private void RefreshWorkspace()
    {
        // Snapshot of the old rows keyed by Key(p.Source), taken before pages is replaced so each
        // page's Include tick can carry over; on duplicate keys the first row wins.
        var previousRows = pages.GroupBy(p => Key(p.Source), StringComparer.Ordinal).ToDictionary(g => g.Key, g => g.First(), StringComparer.Ordinal);
        var previousPresetName = PresetName.Text; var nextAccountId = Account?.Id; var accountChanged = loadedAccountId != nextAccountId;
        if (accountChanged)
        {
            // Saving runs before loadedAccountId is updated below, so it happens while the old
            // account is still the loaded one.
            SaveWorkspaceSessionSelection();
            RestoreWorkspaceSessionSelection(nextAccountId);
        }
        loadedAccountId = nextAccountId;
        // Crop overrides and Amazon page types belong to one account, so they are cleared only
        // when the account actually changes.
        if (accountChanged) { overrides.Clear(); amazonPageTypes.Clear(); }
        // Orders and suborders are read only while the Orders tab is visible; otherwise both stay
        // empty and the counts below show zero.
        orders = OrdersTab.Visibility == Visibility.Visible && Account is not null
            ? store.Orders(Account.Id)
            : Array.Empty<OrderLine>();
        trackedSuborders = OrdersTab.Visibility == Visibility.Visible && Account is not null
            ? store.Suborders(Account.Id)
            : new Dictionary<string, SuborderState>();
        // A document is kept only while its file still exists; a missing file drops every page of
        // that document.
        var savedOutputSource = (Account is null ? Array.Empty<LabelPage>() : store.Labels(Account.Id).ToArray())
            .GroupBy(p => p.DocumentId, StringComparer.Ordinal)
            .Where(g => File.Exists(g.First().FilePath))
            .SelectMany(g => g).ToArray();
        // fileDays is rebuilt from scratch with one entry per distinct file path
        // (case-insensitive), holding the date part of its last write time.
        fileDays.Clear();
        foreach (var file in savedOutputSource.Select(p => p.FilePath).Distinct(StringComparer.OrdinalIgnoreCase))
            fileDays[file] = SafeFileDate(file).Date;
        productImagePaths = new(StringComparer.OrdinalIgnoreCase);
        // SKUs come from order lines and from label SKUs split by SkuDetector; only SKUs with a
        // non-empty image path get an entry.
        if (Account is not null)
            foreach (var sku in orders.Select(o => o.Sku).Concat(savedOutputSource.SelectMany(p => Oms.Application.SkuDetector.Split(p.Sku))).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                var imagePath = MarketplaceImageCache.Find(store, Account, sku);
                if (imagePath.Length > 0) productImagePaths[sku] = imagePath;
            }
        var outputs = Account is null
            ? new Dictionary<string, LabelOutputState>()
            : store.LabelOutputs(Account.Id, savedOutputSource);
        SaveLabelIndex();
        var thumbnails = new Dictionary<string, BitmapImage>(StringComparer.OrdinalIgnoreCase);
        // After an account change the rows take the print ticks kept for that account.
        var savedIncluded = accountChanged && nextAccountId is not null && workspaceSessionSelections.TryGetValue(nextAccountId, out var savedSelection) ? savedSelection.IncludedPages : null;
        // Include rule: with saved ticks, a page missing from them is ticked and a listed page
        // takes its saved value; without them, a page not in the previous rows is ticked and an
        // existing one keeps its tick. So a newly imported page always starts ticked.
        pages = savedOutputSource.Select(p => new PageRow
        {
            Source = p,
            OrderId = p.OrderId, Sku = p.Sku, Courier = p.Courier,
            Output = outputs.TryGetValue(Key(p), out var state) ? state : null,
            Include = savedIncluded is not null
                ? !savedIncluded.TryGetValue(Key(p), out var included) || included
                : !previousRows.TryGetValue(Key(p), out var previousRow) || previousRow.Include,
            ProductImagePath = productImagePaths.GetValueOrDefault(p.Sku, ""),
            ProductImage = LoadProductThumbnail(productImagePaths.GetValueOrDefault(p.Sku, ""))
        }).ToList();
        var currentPdfIds = pages.Select(p => p.Source.DocumentId).ToHashSet(StringComparer.Ordinal);
        // In today-only mode, or with nothing selected, selection is recomputed from today's
        // files. Otherwise ids whose documents vanished are dropped, and if none survive it falls
        // back to today's files.
        if (todayLabelsOnly || selectedDocumentIds.Count == 0)
            SelectTodayPdfSource();
        else
        {
            selectedDocumentIds.IntersectWith(currentPdfIds);
            if (selectedDocumentIds.Count == 0) SelectTodayPdfSource();
        }
        RemoveAccountButton.IsEnabled = Account is not null;
        ApplyOrderFilter();
        ApplyLabelFilter();

        var presets = Account is null ? Array.Empty<PrintPreset>() : store.Presets(Account.Id).ToArray();
        // ready is cleared while the preset list is swapped and restored in finally, even if
        // setting the selection throws.
        var previous = ready; ready = false;
        // Keeps the preset with the same name as before, else the first preset, else null when the
        // account has none.
        try { PresetBox.ItemsSource = presets; PresetBox.SelectedItem = presets.FirstOrDefault(p => p.Name == previousPresetName) ?? presets.FirstOrDefault(); }
        finally { ready = previous; }
        if (accountChanged)
        {
            var preset = PresetBox.SelectedItem as PrintPreset;
            // On an account switch a preset is loaded even when none exists, using a new default
            // PrintPreset.
            LoadPreset(preset ?? new PrintPreset());
            RestorePageSettings();
            if (Market == Marketplace.Amazon)
            {
                // For Amazon, an account switch resets the global crop to the 0,0,1,1 area and
                // drops per-page and auto crops before redrawing.
                globalCrop = new CropArea(0, 0, 1, 1);
                sharedCropDraft = globalCrop;
                overrides.Clear();
                autoCroppedPages.Clear();
                SetCrop(globalCrop);
                DrawCrop(globalCrop);
            }
        }
        // Orders are counted by distinct OrderIdentity while report lines count every line; three
        // lines for two orders show 2 and 3.
        var orderCount = orders.Select(OrderIdentity).Distinct(StringComparer.Ordinal).Count();
        Counts.Text = $"Imported orders: {orderCount}  •  Report lines: {orders.Count}";
        LabelsTab.Header = $"Labels & printing ({SourcePages().Count} selected PDF pages)";
        // Statuses are grouped case-insensitively, with blank ones under "No status", and sorted
        // by name.
        ReportSummary.Text = orders.Count == 0 ? "No order report imported. PDF pages are not an order count." :
            "Saved statuses — " + string.Join("  |  ", orders.GroupBy(o => string.IsNullOrWhiteSpace(o.RemoteStatus) ? "No status" : o.RemoteStatus, StringComparer.OrdinalIgnoreCase)
                .OrderBy(g => g.Key, StringComparer.OrdinalIgnoreCase).Select(g => $"{g.Key} {g.Count()}"));
        // Besides the hint, the preview panel and its caches are cleared here and recovery is
        // queued, so previews rebuild for the new page set.
        ReportHint.Text = orders.Count == 0
            ? "Open Seller portal and sign in for live order/status sync, or import an order report. Label PDFs remain separate."
            : "These are imported records, not live marketplace totals. Import the latest reports for Pending, On Hold and Ready to Ship. Refresh reloads local data."; PreviewPagesPanel.Children.Clear(); previewSurfaces.Clear(); sheetPreviewImages.Clear(); sheetPreviewSignature = ""; QueuePreviewRecovery();
        Say(Account is null
            ? "Add a seller account to start. No marketplace connection or sample data is assumed."
            : $"{Account.Marketplace} / {Account.Name} • Ready. Local status changes stay on this computer.");
        UpdateWorkspaceChrome();
        Dispatcher.BeginInvoke(() => { });
    }
    /// <summary>
    /// Tries the path as given first; if it is missing or malformed, looks for the same file name
    /// in a ProductImages folder beside the database. Returns "" when neither exists.
    /// </summary>
    string ResolveProductImagePath(string path)
    {
        if (string.IsNullOrWhiteSpace(path)) return "";
        try { var full = Path.GetFullPath(path); if (File.Exists(full)) return full; }
        catch (ArgumentException) { }
        catch (NotSupportedException) { }
        try
        {
            var canonical = Path.Combine(Path.GetDirectoryName(database.Path)!, "ProductImages", Path.GetFileName(path));
            return File.Exists(canonical) ? canonical : "";
        }
        catch (ArgumentException) { return ""; }
    }
    /// <summary>
    /// Decodes at 120 pixels wide with OnLoad caching, so the file is read during EndInit, and
    /// freezes the image; any failure yields null and the row shows no thumbnail.
    /// </summary>
    BitmapImage? LoadProductThumbnail(string path)
    {
        var resolved = ResolveProductImagePath(path!); if (resolved.Length == 0) return null;
        try
        {
            var image = new BitmapImage(); image.BeginInit(); image.CacheOption = BitmapCacheOption.OnLoad;
            image.DecodePixelWidth = 120;
            image.UriSource = new Uri(resolved, UriKind.Absolute); image.EndInit(); image.Freeze(); return image;
        }
        catch { return null; }
    }

    /// <summary>
    /// Pages from selected documents within the date scope, minus pages whose key
    /// DuplicateOrderPages reports and pages whose Amazon type is not allowed.
    /// </summary>
    List<PageRow> SourcePages()
    {
        var selectedPages = pages.Where(p => selectedDocumentIds.Contains(p.Source.DocumentId) && IsLabelInDateScope(p)).ToList();
        var duplicates = DuplicateOrderPages(selectedPages);
        return selectedPages.Where(p => !duplicates.Contains(Key(p.Source)) && AmazonTypeAllowed(p)).ToList();
    }
    static bool IsDownloadedToday(string path)
        => SafeFileDate(path).Date == DateTime.Today;
    /// <summary>
    /// With today-only on, a page whose file has no fileDays entry gets the default date, which
    /// never equals today, so it is excluded.
    /// </summary>
    bool IsLabelInDateScope(PageRow page) => !todayLabelsOnly ||
        fileDays.GetValueOrDefault(page.Source.FilePath) == DateTime.Today;
    int SelectedDocumentCount() => selectedDocumentIds.Count;
    /// <summary>
    /// Selects every document whose first page's file was written today; this can leave the
    /// selection empty while today-only stays on.
    /// </summary>
    void SelectTodayPdfSource()
    {
        selectedDocumentIds.Clear();
        todayLabelsOnly = true;
        foreach (var group in pages.GroupBy(page => page.Source.DocumentId))
            if (fileDays.GetValueOrDefault(group.First().Source.FilePath) == DateTime.Today)
                selectedDocumentIds.Add(group.Key);
    }
    /// <summary>
    /// Takes the newest write time, then selects every document written on that calendar day; files
    /// at 09:00 and 17:30 on the same day are both selected.
    /// </summary>
    void SelectLatestPdfSource()
    {
        todayLabelsOnly = false;
        selectedDocumentIds.Clear();
        if (pages.Count == 0) return;
        var documents = pages.GroupBy(p => p.Source.DocumentId)
            .Select(g => new
            {
                Id = g.Key,
                File = g.First().Source.FilePath,
                Date = SafeFileDate(g.First().Source.FilePath)
            })
            .ToArray();
        var latest = documents.Max(d => d.Date);
        foreach (var document in documents.Where(d => d.Date.Date == latest.Date))
            selectedDocumentIds.Add(document.Id);
    }
    /// <summary>
    /// Any exception gives DateTime.MinValue, so an unreadable file never counts as today or as the
    /// latest date.
    /// </summary>
    static DateTime SafeFileDate(string path)
    {
        try { return File.GetLastWriteTime(path); }
        catch { return DateTime.MinValue; }
    }
    /// <summary>
    /// Replaces the selection with the given ids, turns off today-only, and clears the search so no
    /// filter hides the chosen pages.
    /// </summary>
    void SetPdfSource(IEnumerable<string> documentIds, string message)
    {
        todayLabelsOnly = false;
        selectedDocumentIds.Clear();
        foreach (var id in documentIds.Distinct(StringComparer.Ordinal))
            selectedDocumentIds.Add(id);
        LabelSearch.Text = "";
        ApplyLabelFilter();
        Say(message);
    }
    /// <summary>
    /// includeHistory is set before the refresh, and the latest-date selection is applied after it,
    /// because the refresh rebuilds pages and may reset the selection.
    /// </summary>
    void LatestPdfSourceClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        RequireAccount();
        includeHistory = true;
        RefreshWorkspace();
        SelectLatestPdfSource();
        LabelSearch.Text = "";
        ApplyLabelFilter();
        Say("Selected all PDFs from the latest download date. Use Choose PDFs to select a different multi-file batch.");
    });
    void AllPdfSourceClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        RequireAccount();
        includeHistory = true;
        RefreshWorkspace();
        SetPdfSource(pages.Select(p => p.Source.DocumentId), "All saved PDFs for this seller account are selected.");
    });

    /// <summary>
    /// Cancelling the prompt returns null and adds nothing; the list is reloaded for the current
    /// marketplace and the new account selected.
    /// </summary>
    void AddAccountClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        var name = Ask("Add seller account", $"Account name for {Market}");
        if (name is null) return;
        var account = store.AddAccount(Market, name);
        AccountBox.ItemsSource = store.Accounts().Where(a => a.Marketplace == Market).ToArray();
        AccountBox.SelectedItem = account;
    });
    /// <summary>
    /// Background status work is cancelled first, and removal is refused while this account's
    /// portal window is open.
    /// </summary>
    void RemoveAccountClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        backgroundStatusCancellation?.Cancel();
        var account = RequireAccount();
        if (activePortal is { IsVisible: true } && activePortalAccountId == account.Id)
            throw new ArgumentException("Close this seller account's portal window before removing the account.");
        // Pages are saved before the counts are read, so the confirmation shows the stored totals;
        // the dialog defaults to No.
        SavePages();

        int orderRows = store.Orders(account.Id).Count;
        int labelPdfs = store.Labels(account.Id).Select(p => p.DocumentId).Distinct(StringComparer.Ordinal).Count();
        int presets = store.Presets(account.Id).Count;
        int history = store.History(account.Id).Count;

        string detail =
            $"Remove {account.Marketplace} seller account ‘{account.Name}’?\n\n" +
            $"This will delete {orderRows} imported order line(s), {labelPdfs} label PDF record(s), {presets} print profile(s), and {history} history item(s) from this OMS. Its local portal sign-in will also be removed.\n\n" +
            "Original PDFs in Downloads and Product master stock counts will be kept. This cannot be undone.";

        if (MessageBox.Show(this, detail, "Remove seller account", MessageBoxButton.YesNo,
            MessageBoxImage.Warning, MessageBoxResult.No) != MessageBoxResult.Yes) return;

        var browserProfile = Path.Combine(store.DataRoot, "BrowserProfiles", account.Id);

        // The failure count adds the store's failed file deletes to a failed browser profile
        // delete.
        int failedFileDeletes = store.DeleteAccount(account.Id);
        try { if (Directory.Exists(browserProfile)) Directory.Delete(browserProfile, true); }
        catch (IOException) { failedFileDeletes++; }
        catch (UnauthorizedAccessException) { failedFileDeletes++; }

        // In-memory state for the removed account is dropped and the first remaining account is
        // selected; with none left, the workspace is refreshed directly.
        skuScannedAccounts.Remove(account.Id);
        workspaceSessionSelections.Remove(account.Id);
        selectedDocumentIds.Clear();
        var accounts = store.Accounts().Where(a => a.Marketplace == Market).ToArray();
        AccountBox.ItemsSource = accounts;
        AccountBox.SelectedIndex = accounts.Length > 0 ? 0 : -1;
        if (accounts.Length == 0) RefreshWorkspace();
        ConfigureInboxWatcher();
        RemoveAccountButton.IsEnabled = Account is not null;
        Say(failedFileDeletes == 0
            ? $"Removed {account.Name}. Original marketplace files and Product master stock were kept."
            : $"Removed {account.Name}; {failedFileDeletes} local file(s) could not be cleared. Check the account data folder.");
    });
    /// <summary>
    /// Modal prompt: Save is the default button, so Enter confirms. It returns the typed text,
    /// possibly empty, capped at 100 characters, or null when closed any other way.
    /// </summary>
    public static string? Ask(string title, string prompt)
    {
        var window = new Window { Title = title, Width = 440, Height = 200, WindowStartupLocation = WindowStartupLocation.CenterOwner, ResizeMode = ResizeMode.NoResize };
        var panel = new StackPanel { Margin = new Thickness(20) };
        var input = new TextBox { Margin = new Thickness(0, 12, 0, 12), Padding = new Thickness(7), MaxLength = 100 };
        var ok = new Button { Content = "Save", Padding = new Thickness(20, 7, 20, 7), IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right };
        panel.Children.Add(new TextBlock { Text = prompt }); panel.Children.Add(input); panel.Children.Add(ok);
        window.Content = panel;
        ok.Click += (_, _) => { window.DialogResult = true; };
        window.Loaded += (_, _) => input.Focus();
        return window.ShowDialog() == true ? input.Text : null;
    }
    /// <summary>
    /// The sync runs outside Guard; only saving pages and refreshing afterwards run inside it.
    /// </summary>
    async void RefreshClick(object sender, RoutedEventArgs e)
    {
        await SyncDownloadedLabelsAsync(showStatus: true, includeTodayDownloads: true);
        Guard(() => { SavePages(); RefreshWorkspace(); });
    }
    async void SyncDownloadsClick(object sender, RoutedEventArgs e)
        => await SyncDownloadedLabelsAsync(showStatus: true, includeTodayDownloads: true);
    /// <summary>
    /// Replaces any previous watcher with one on this account's Inbox folder, created if missing,
    /// watching top-level PDFs only. Watcher events arrive off the UI thread, so each is marshalled
    /// to the dispatcher and restarts the debounce timer, turning a burst of changes into one later
    /// sync.
    /// </summary>
    void ConfigureInboxWatcher()
    {
        inboxWatcher?.Dispose();
        inboxWatcher = null;
        var account = Account;
        if (account is null) return;
        var folder = Path.Combine(store.DataRoot, "Inbox", account.Id);
        Directory.CreateDirectory(folder);
        inboxWatcher = new FileSystemWatcher(folder, "*.pdf")
        {
            NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite,
            IncludeSubdirectories = false,
            EnableRaisingEvents = true
        };
        FileSystemEventHandler queue = (_, _) => Dispatcher.BeginInvoke(() =>
        {
            inboxSyncDebounce.Stop();
            inboxSyncDebounce.Start();
        });
        RenamedEventHandler renamed = (_, _) => Dispatcher.BeginInvoke(() =>
        {
            inboxSyncDebounce.Stop();
            inboxSyncDebounce.Start();
        });
        inboxWatcher.Created += queue; inboxWatcher.Changed += queue; inboxWatcher.Renamed += renamed;
    }
}
