/*
 * Keeps a per-file cache of label metadata (file date, detected marketplace, conflict flag, scan
 * day) and persists it as JSON. It uses that cache to check label PDFs against the selected
 * marketplace. It also remembers per-account workspace selections, drives the label preview's
 * zoom, sizing and page navigation, and reacts to marketplace and account changes.
 * `ReadLabelMetadata` sets a dirty flag that `SaveLabelIndex` clears when it writes. `Guard` and
 * `Work` route every failure into the status text, and `Work` also blocks re-entry through the
 * shared `busy` flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Oms.Domain;

namespace Oms.Desktop;
public partial class MarketplaceWindow : Window
{
    string LabelIndexPath => System.IO.Path.Combine(store.DataRoot, "LabelIndex-v1.json");
    /// <summary>
    /// A missing file, I/O error, access error or bad JSON leaves the in-memory cache untouched;
    /// loaded entries overwrite cached entries with the same path.
    /// </summary>
    void LoadLabelIndex() { try { if (!System.IO.File.Exists(LabelIndexPath)) return;
            var saved = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, (DateTime, Marketplace?, bool, DateTime, HashSet<int>)>>(System.IO.File.ReadAllText(LabelIndexPath), LabelIndexOptions);
            if (saved is null) return; foreach (var r in saved) labelMetadata[r.Key] = r.Value; } catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException or System.Text.Json.JsonException) { } }
    void SaveLabelIndex()
    {
        // The atomic exchange clears the dirty flag and reads its old value at once, so a clean
        // cache causes no write.
        if (System.Threading.Interlocked.Exchange(ref labelIndexDirty, 0) == 0) return;
        // The JSON goes to a uniquely named temp file first, then is moved over the index with
        // overwrite, so a failed write never truncates the existing index.
        var temporary = LabelIndexPath + "." + Guid.NewGuid().ToString("N") + ".tmp";
        try { System.IO.File.WriteAllText(temporary, System.Text.Json.JsonSerializer.Serialize(labelMetadata, LabelIndexOptions)); System.IO.File.Move(temporary, LabelIndexPath, true); }
        catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException) { System.Threading.Interlocked.Exchange(ref labelIndexDirty, 1); }
        finally { try { System.IO.File.Delete(temporary); } catch (System.IO.IOException) { } catch (UnauthorizedAccessException) { } }
    }
    (DateTime DocumentDate, Marketplace? Marketplace, bool Conflict, DateTime LastScan, HashSet<int> AmazonAdditionalProductPages) ReadLabelMetadata(string path, PdfEngine pdf)
    {
        var modified = SafeFileDate(path);
        // A cache entry is reused only while its stored date equals the current value from
        // `SafeFileDate`; otherwise every page is scanned again.
        if (labelMetadata.TryGetValue(path, out var cached) && cached.DocumentDate == modified) return cached;
        var marketplaces = new HashSet<Marketplace>(); var amazonExtraPages = new HashSet<int>();
        for (var page = 1; page <= pdf.PageCount; page++)
        {
            var text = pdf.Text(page); var detected = Oms.Application.LabelMetadataDetector.MarketplaceOf(text); if (detected is { } marketplace) marketplaces.Add(marketplace);
        }
        // Exactly one distinct marketplace across pages gives that marketplace with no conflict.
        // Two or more give null with `Conflict` true, and none gives null with no conflict. The
        // extra-pages set is returned empty.
        var result = (modified, marketplaces.Count == 1 ? (Marketplace?)marketplaces.Single() : null, marketplaces.Count > 1, DateTime.Today, amazonExtraPages);
        // Flagging the cache dirty makes the next `SaveLabelIndex` persist this entry.
        labelMetadata[path] = result; System.Threading.Interlocked.Exchange(ref labelIndexDirty, 1); return result;
    }
    /// <summary>
    /// Returns an empty string when the file passes; otherwise the first failing check, in order:
    /// mixed marketplaces, a different marketplace, then unidentified (only when
    /// `requireIdentified` is set).
    /// </summary>
    string ValidateLabelMarketplace(string path, PdfEngine pdf, Marketplace expected, bool requireIdentified)
    {
        var meta = ReadLabelMetadata(path, pdf); if (meta.Conflict) return $"{System.IO.Path.GetFileName(path)} contains labels from multiple marketplaces.";
        if (meta.Marketplace is { } detected && detected != expected) return $"{System.IO.Path.GetFileName(path)} belongs to {detected}. Select its marketplace before importing.";
        if (requireIdentified && meta.Marketplace is null) return $"Cannot verify that {System.IO.Path.GetFileName(path)} belongs to {expected}."; return "";
    }
    bool IsWorkspaceLabel(string path, Marketplace expected) { try {
            // The PDF is opened only when no current cache entry exists, and it is disposed right
            // after the read.
            if (!labelMetadata.TryGetValue(path, out var meta) || meta.DocumentDate != SafeFileDate(path)) using (var pdf = new PdfEngine(path)) meta = ReadLabelMetadata(path, pdf);
            // Unidentified files are accepted, while conflicting files are always rejected.
            // Unreadable or inaccessible files count as not belonging.
            return (!meta.Conflict) && (meta.Marketplace is null || meta.Marketplace == expected); } catch (Exception ex) when (ex is System.IO.IOException or System.IO.InvalidDataException or UnauthorizedAccessException) { return false; } }
    void SaveWorkspaceSessionSelection() { if (string.IsNullOrWhiteSpace(loadedAccountId)) return;
        // Page inclusion is keyed by `Key(p.Source)` with ordinal comparison; nothing is saved
        // without a loaded account.
        workspaceSessionSelections[loadedAccountId] = new(selectedDocumentIds.ToArray(), todayLabelsOnly, includeHistory, pages.ToDictionary(p => Key(p.Source), p => p.Include, StringComparer.Ordinal)); }
    /// <summary>
    /// Defaults are applied first, so an account with no saved entry starts with today-only on and
    /// history off.
    /// </summary>
    void RestoreWorkspaceSessionSelection(string? accountId) { selectedDocumentIds.Clear(); todayLabelsOnly = true; includeHistory = false;
        if (accountId is null || !workspaceSessionSelections.TryGetValue(accountId, out var saved)) return;
        selectedDocumentIds.UnionWith(saved.DocumentIds); todayLabelsOnly = saved.TodayOnly; includeHistory = saved.IncludeHistory; }

    private void PreviewWheelZoom(object sender, MouseWheelEventArgs e)
    {
        if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
        {
            StepPreviewZoom(e.Delta > 0 ? 1 : -1);
            // Marking the event handled stops the scroll viewer from also scrolling on Ctrl+wheel.
            e.Handled = true;
        }
    }

    private void ZoomInClick(object sender, RoutedEventArgs e) => StepPreviewZoom(1);
    private void ZoomOutClick(object sender, RoutedEventArgs e) => StepPreviewZoom(-1);
    private void FitHeightClick(object sender, RoutedEventArgs e) => PreviewZoomBox.SelectedItem = "Fit height";

    private void StepPreviewZoom(int direction)
    {
        int[] values = { 50, 75, 100, 125, 150, 200, 300 };
        var current = (PreviewZoomBox.SelectedItem?.ToString() ?? "Fit width");
        // Non-percent modes such as "Fit width" count as 100, so one step up gives 125 and one
        // step down gives 75.
        var currentValue = current.EndsWith('%') && int.TryParse(current.TrimEnd('%'), out var parsed) ? parsed : 100;
        // The steps clamp at the ends: from 300 upward stays at 300, and from 50 downward stays at
        // 50.
        var next = direction > 0
            ? values.FirstOrDefault(x => x > currentValue, 300)
            : values.LastOrDefault(x => x < currentValue, 50);
        PreviewZoomBox.SelectedItem = $"{next}%";
    }

    private void UpdatePreviewSize()
    {
        if (SheetPreviewToggle?.IsChecked == true) { ResizeSheetPreview(); return; }
        if (PreviewScroll is null || PreviewSurfacesEmpty()) return;
        // Fixed margins are subtracted from the viewport, but neither dimension drops below 180.
        var availableWidth = Math.Max(180, PreviewScroll.ActualWidth - 42);
        var availableHeight = Math.Max(180, PreviewScroll.ActualHeight - 48);
        var mode = PreviewZoomBox.SelectedItem?.ToString() ?? "50%";
        foreach (var item in previewSurfaces)
        {
            if (item.Image.Source is not System.Windows.Media.Imaging.BitmapSource bitmap) continue;
            var ratio = (double)bitmap.PixelHeight / bitmap.PixelWidth;
            // For an 800×1200 image in a 600×700 area, the ratio is 1.5 and "Fit page" gives
            // min(600, 466.7) = 466.7 wide. A percent mode scales pixel width by 96/DpiX, so 800
            // px at 96 DPI and 150% gives 1200.
            var width = mode == "Fit page" ? Math.Min(availableWidth, availableHeight / ratio)
                : mode == "Fit width" ? availableWidth
                : mode == "Fit height" ? availableHeight / ratio
                : bitmap.PixelWidth * 96.0 / bitmap.DpiX * double.Parse(mode.TrimEnd('%'), System.Globalization.CultureInfo.InvariantCulture) / 100;
            item.Surface.Width = width; item.Surface.Height = width * ratio; item.Card.Width = width + 16;
        }
        // The crop overlay is redrawn at the new size. An invalid crop is ignored so the resize
        // still completes.
        try { DrawCrop(ReadCrop()); } catch (ArgumentException) { }
    }
    bool PreviewSurfacesEmpty() => previewSurfaces.Count == 0;
    private void EnsureLabelPreview()
    {
        UpdateWorkspaceChrome();
        if (ReferenceEquals(Tabs.SelectedItem, LabelsTab) && LabelsGrid.Items.Count > 0)
        {
            // When no page row is selected, the first row is selected so the preview has something
            // to show.
            if (LabelsGrid.SelectedItem is not PageRow) LabelsGrid.SelectedIndex = 0;
            if (SheetPreviewToggle.IsChecked == true || previewSurfaces.Count == 0 || PreviewPagesPanel.Children.Count == 0) ShowSelectedLabel();
            UpdatePreviewSize();
        }
    }
    private void PreviousPreviewClick(object sender, RoutedEventArgs e) => Guard(() => MovePreview(-1));
    private void NextPreviewClick(object sender, RoutedEventArgs e) => Guard(() => MovePreview(1));
    private void MovePreview(int step)
    {
        // Navigation visits included pages and skips Amazon pages of unknown type. If that leaves
        // nothing, all rows are used.
        var rows = LabelsGrid.Items.Cast<PageRow>().Where(p => p.Include && !(Market == Marketplace.Amazon && AmazonPageType(p.Source) == "Unknown")).ToArray();
        if (rows.Length == 0) rows = LabelsGrid.Items.Cast<PageRow>().ToArray(); if (rows.Length == 0) return;
        // Movement clamps at both ends without wrapping. With no selection the index counts as 0,
        // so "next" lands on the second row.
        var index = Array.IndexOf(rows, LabelsGrid.SelectedItem as PageRow); var next = Math.Clamp((index < 0 ? 0 : index) + step, 0, rows.Length - 1);
        LabelsGrid.SelectedItem = rows[next]; LabelsGrid.ScrollIntoView(rows[next]);
    }
    private void FullPreviewClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        var rows = LabelsGrid.Items.Cast<PageRow>().Where(p => p.Include && !(Market == Marketplace.Amazon && AmazonPageType(p.Source) == "Unknown")).ToArray();
        // Guard turns this exception into the status message.
        if (rows.Length == 0) throw new ArgumentException("Tick one or more label pages to preview.");
        var rotation = (int)(RotationBox.SelectedItem ?? 0);
        if (SheetPreviewToggle.IsChecked == true)
        {
            ShowSheetPreview(true);
            // Sheet mode renders the sheet images first and then shows them in a dialog, one image
            // per sheet.
            var sheets = sheetPreviewImages.Select(i => (System.Windows.Media.Imaging.BitmapSource)i.Source).ToArray();
            new LabelPreviewWindow(sheets.Length, 0, i => sheets[i], i => $"Sheet {i + 1}") { Owner = this }.ShowDialog();
            return;
        }
        new BatchLabelPreviewWindow(rows, row =>
        {
            using var pdf = new PdfEngine(row.Source.FilePath);
            // Each row opens its own PDF. Its crop override wins over the shared draft, and its
            // own rotation wins over the box value.
            return pdf.Render(row.Page, 144, overrides.GetValueOrDefault(Key(row.Source), sharedCropDraft), pageRotations.GetValueOrDefault(Key(row.Source), rotation));
        }) { Owner = this }.ShowDialog();
    });

    private SellerAccount RequireAccount() => Account ?? throw new ArgumentException("Add or select a seller account first.");

    private void Say(string message) => StatusText.Text = message;

    private void Guard(Action action)
    {
        // While `Work` is running, UI actions are dropped rather than queued.
        if (busy) return;
        try { action(); }
        catch (Exception ex) { Say(ex.Message); }
    }

    private async Task Work(Func<Task> action)
    {
        if (busy) return;
        // The busy flag and the disabled root stop a second operation from starting before this
        // one finishes.
        busy = true;
        Root.IsEnabled = false;
        Cursor = Cursors.Wait;
        try { await action(); }
        catch (Exception ex) { Say(ex.Message); }
        finally
        {
            busy = false;
            Root.IsEnabled = true;
            Cursor = null;
            // Restoring the preview is queued on the dispatcher so it runs after the current
            // handler has returned.
            Dispatcher.BeginInvoke(new Action(() => Guard(EnsureLabelPreview)));
        }
    }

    private void MarketChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!ready) return;
        UpdateMarketplaceRailSelection();
        AmazonDocumentFilterPanel.Visibility = Market == Marketplace.Amazon ? Visibility.Visible : Visibility.Collapsed;
        Guard(() =>
        {
            // Runs before the market-dependent account list and workspace are replaced.
            SavePages();
            UpdateMarketplacePaperOptions();
            Heading.Text = $"{Market} workspace";
            var wasReady = ready;
            // Clearing `ready` stops the account list rebinding from firing `AccountChanged`, so
            // the workspace refreshes only once below. The finally block restores it even if
            // loading accounts throws.
            ready = false;
            try
            {
                AccountBox.ItemsSource = store.Accounts().Where(a => a.Marketplace == Market).ToArray();
                AccountBox.SelectedIndex = 0;
            }
            finally { ready = wasReady; }
            RefreshWorkspace();
            ConfigureInboxWatcher();
        });
    }

    private void AccountChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!ready) return;
        Guard(() =>
        {
            SavePages();
            // Removal is enabled only while an account is selected.
            RemoveAccountButton.IsEnabled = Account is not null;
            RefreshWorkspace();
            ConfigureInboxWatcher();
        });
    }
}
