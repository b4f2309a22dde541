/*
 * Imports label PDFs for the selected seller account from a per-account inbox folder and,
 * optionally, from today's files in Downloads, then filters and sorts the order and label grids of
 * the window. ImportNewLabelPdfsCore gathers candidate PDFs, waits for each to stop changing size,
 * checks it against the current marketplace and adds it to the store. SyncDownloadedLabelsAsync
 * runs that import inside Work and refreshes the grids when pages were added. ApplyOrderFilter and
 * ApplyLabelFilter rebuild each grid's ItemsSource from the in-memory orders and pages, and the
 * change handlers call them only once ready is set. Order import and local status changes write to
 * the store, add a history entry and refresh the workspace.
 */
using System.Collections;
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using Oms.Domain;
using Oms.Infrastructure;
namespace Oms.Desktop;
public partial class MarketplaceWindow : Window
{
    (int Added, int Files, string[] ImportedDocuments) ImportNewLabelPdfsCore(string accountId, Marketplace market, bool includeTodayDownloads)
    {
        // The count is taken before any file is read, so the number returned as added covers the
        // new pages from every file in this pass.
        int initialCount = store.Labels(accountId).Count;
        // The case-insensitive set keeps a path that is found again with different casing from
        // being imported twice.
        var candidates = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        string inbox = Path.Combine(store.DataRoot, "Inbox", accountId);   // OMS-managed drop folder per seller
        if (Directory.Exists(inbox))
            foreach (var pdf in Directory.EnumerateFiles(inbox, "*.pdf", SearchOption.TopDirectoryOnly))
                candidates.Add(pdf);
        if (includeTodayDownloads)
        {
            string downloads = DownloadsFolder.Path;
            if (Directory.Exists(downloads))
                foreach (var pdf in Directory.EnumerateFiles(downloads, "*.pdf", SearchOption.TopDirectoryOnly))
                {
                    string name = Path.GetFileName(pdf);
                    // A Downloads file is taken only if it was written today and its name contains
                    // "label" or "sub_order". For example, "Label_17.pdf" saved yesterday is
                    // ignored.
                    if (File.GetLastWriteTime(pdf).Date == DateTime.Today &&
                        (name.Contains("label", StringComparison.OrdinalIgnoreCase)
                         || name.Contains("sub_order", StringComparison.OrdinalIgnoreCase)))
                        candidates.Add(pdf);
                }
        }
        int importedFiles = 0;
        var imported = new HashSet<string>(StringComparer.Ordinal);
        // Files are processed oldest write time first, so documents are added in the order they
        // were downloaded.
        foreach (var file in candidates.OrderBy(File.GetLastWriteTime))
        {
            if (!WaitForStablePdf(file)) continue;   // a browser may still be writing it
            try
            {
                using var engine = new PdfEngine(file);
                // A non-empty result from ValidateLabelMarketplace rejects the file, and it is
                // skipped without a message.
                if (ValidateLabelMarketplace(file, engine, market, true) != "") continue;
                // A file counts as imported only if AddDocument makes the label count grow.
                // Otherwise its document id is left out of the returned array.
                int before = store.Labels(accountId).Count;
                string documentId = store.AddDocument(accountId, file, engine.PageCount, true);
                if (store.Labels(accountId).Count > before) { importedFiles++; imported.Add(documentId); }
            }
            // Skip files a browser is still writing/holding; they appear on the next entry.
            catch (IOException) { continue; }
            catch (InvalidDataException) { continue; }
        }
        // Math.Max keeps the reported page count from going below zero.
        int added = Math.Max(0, store.Labels(accountId).Count - initialCount);
        // SKU discovery runs only when at least one file produced new pages.
        if (importedFiles > 0) DiscoverSkus(accountId, false, null);
        if (added > 0) store.AddHistory(accountId, "Label PDFs imported", added, $"{importedFiles} new PDF file(s) from Downloads / OMS Inbox");
        return (added, importedFiles, imported.ToArray());
    }

    // Confirm the file is fully downloaded (size non-positive/unstable = still in flight).
    static bool WaitForStablePdf(string file)
    {
        // Starting at -1 means the first pass can never match. Two equal non-zero sizes 250 ms
        // apart are needed before the file is opened.
        long previous = -1;
        for (int i = 0; i < 10; i++)
        {
            try
            {
                var info = new FileInfo(file);
                // A missing or empty file fails at once and is not retried.
                if (!info.Exists || info.Length == 0) return false;
                if (info.Length == previous)
                {
                    // Opening with FileShare.None succeeds only if no other handle holds the file.
                    // An IOException here is swallowed and the size check repeats.
                    using var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None);
                    return stream.Length > 0;     // stable size and readable
                }
                previous = info.Length;
            }
            catch (IOException) { }
            // Ten tries at 250 ms give about 2.5 seconds before the file is given up for this
            // pass.
            Thread.Sleep(250);
        }
        return false;
    }

    async Task SyncDownloadedLabelsAsync(bool showStatus, bool includeTodayDownloads)
    {
        // While another operation is busy, the sync is dropped silently, even when showStatus is
        // set.
        if (busy) return;
        var account = Account;
        if (account is null) { if (showStatus) Say("Select a seller account before syncing label PDFs."); return; }
        await Work(async () =>
        {
            (int added, int importedFiles, string[] imported) = ImportNewLabelPdfsCore(account.Id, Market, includeTodayDownloads);
            // The grids are rebuilt only when pages were actually added.
            if (added > 0)
            {
                RefreshWorkspace();
                ApplyLabelFilter();
            }
            if (showStatus)
                Say(added == 0
                 ? $"Synced label folders; no new PDFs found. {pages.Count} pages are in the library."
                 : $"Synced Downloads/Inbox; added {added} pages from {importedFiles} new PDF file(s).");
        });
    }

    void ApplyOrderFilter()
    {
        if (OrdersTab.Visibility != Visibility.Visible) return;          // skip rework when off-tab
        // Meesho lists sub-orders, so both ID headers are renamed, the line column is hidden and
        // PrimaryId takes LineId instead of OrderId.
        OrderIdentityColumn.Header = LabelOrderColumn.Header = Market == Marketplace.Meesho ? "Sub-order ID" : "Order ID";
        OrderLineColumn.Visibility = Market == Marketplace.Meesho ? Visibility.Collapsed : Visibility.Visible;
        string search = OrderSearch.Text.Trim();
        // Orders with a terminal remote status are hidden unless ShowArchivedOrders is checked.
        // The search is a substring match over the joined fields, so an empty search keeps every
        // row.
        OrdersGrid.ItemsSource = orders
            .Where(o => ShowArchivedOrders.IsChecked == true || !Oms.Domain.OrderLifecycle.IsTerminal(o.RemoteStatus))
            .Where(o => string.Join(" ", o.OrderId, o.LineId, o.Sku, o.Courier, o.RemoteStatus, o.LocalStatus).Contains(search, StringComparison.OrdinalIgnoreCase))
            .Select(o =>
            {
                // A SKU with no stored image gets an empty path. Tracking state is looked up by
                // LineId and stays at its default when absent.
                string imagePath = productImagePaths.GetValueOrDefault(o.Sku, "");
                return new OrderRow
                {
                    Source = o,
                    PrimaryId = Market == Marketplace.Meesho ? o.LineId : o.OrderId,
                    ProductImagePath = imagePath,
                    ProductImage = LoadProductThumbnail(imagePath),
                    State = trackedSuborders.GetValueOrDefault(o.LineId)
                };
            })
            .ToArray();
    }
    OrderLine[] SelectedOrderLines() => OrdersGrid.SelectedItems.Cast<OrderRow>().Select(r => r.Source).ToArray();
    /// <summary>
    /// Unlike the selection, this returns every row currently left in the grid after filtering.
    /// </summary>
    OrderLine[] VisibleOrderLines() => OrdersGrid.Items.Cast<OrderRow>().Select(r => r.Source).ToArray();

    void OrderProductImageClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        // The preview opens only when the clicked row's image file exists on disk.
        if (sender is Button { DataContext: OrderRow { ProductImagePath: var path, Sku: var sku } } && File.Exists(path))
            new ProductImagePreviewWindow(path, sku) { Owner = this }.ShowDialog();
    });

    /// <summary>
    /// The ready checks keep these handlers from filtering while the window is still initializing.
    /// </summary>
    void OrderFilterChanged(object sender, TextChangedEventArgs e) { if (ready) ApplyOrderFilter(); }
    void LabelFilterChanged(object sender, TextChangedEventArgs e) { if (ready) ApplyLabelFilter(); }
    void SortChanged(object sender, SelectionChangedEventArgs e) { if (ready) Guard(ApplyLabelFilter); }
    void PrintRecordFilterChanged(object sender, SelectionChangedEventArgs e)
    { if (ready) Guard(ApplyLabelFilter); }

    void RefreshOutputTracking()
    {
        var account = Account;
        if (account is null) return;
        // Sub-order tracking is reloaded only while the Orders tab is shown. Page outputs are
        // refreshed every time.
        if (OrdersTab.Visibility == Visibility.Visible)
            trackedSuborders = store.Suborders(account.Id);
        var outputs = store.LabelOutputs(account.Id, pages.Select(p => p.Value));
        // A page with no stored output is set back to the dictionary default rather than keeping a
        // stale value.
        foreach (var page in pages) page.Output = outputs.GetValueOrDefault(Key(page.Source));
        ApplyOrderFilter(); ApplyLabelFilter();
    }

    // Size the page list column so the grid's columns fit with no horizontal scrollbar.
    void FitPageListWidth()
    {
        // The splitter and visibility handlers are attached once. After the user drags the
        // splitter, pageListUserSized stops all later auto-fitting.
        if (!pageListHooked)
        {
            pageListHooked = true;
            PageListSplitter.DragCompleted += (_, _) => { pageListUserSized = true; pageListWidth = PageListColumn.ActualWidth; };
            LabelsGrid.IsVisibleChanged += (_, _) => Dispatcher.BeginInvoke(FitPageListWidth);
        }
        if (pageListUserSized || PageListToggle.IsChecked != true || !LabelsGrid.IsVisible) return;
        LabelsGrid.UpdateLayout();
        double columns = LabelsGrid.Columns.Where(c => c.Visibility == Visibility.Visible).Sum(c => c.ActualWidth);
        if (columns <= 0) return;
        // For example, visible columns totalling 420 with a 17-pixel scrollbar give ceil(420 + 17
        // + 16) = 453.
        double fit = Math.Ceiling(columns + SystemParameters.VerticalScrollBarWidth + 16);
        // The width is clamped between 300 and 55% of the window. In a 700-wide window the upper
        // bound is 385, so 453 becomes 385.
        double w = Math.Clamp(fit, 300, Math.Max(300, ActualWidth * 0.55));
        // A change under 2 pixels is ignored and ends any pending refit.
        if (Math.Abs(w - PageListColumn.ActualWidth) < 2) { pageListRefit = false; return; }
        pageListWidth = w; PageListColumn.Width = new GridLength(w);
        // One extra pass after the new width lands, so the last column fits too.
        Dispatcher.BeginInvoke(UpdatePreviewSize);
        // pageListRefit flips on each change, so at most one follow-up pass is queued at idle
        // priority.
        if (!pageListRefit) { pageListRefit = true; Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, FitPageListWidth); }
        else pageListRefit = false;
    }

    /// <summary>
    /// Pages are grouped by trimmed order ID, ignoring case. For Amazon the key also includes the
    /// page type, and pages of type "Unknown" are excluded. Each group keeps one page, preferring
    /// one with print submissions, and the keys of the rest are returned. For example, with three
    /// pages for "A1" and one of them printed, the other two are returned. Pages with a blank order
    /// ID never count as duplicates.
    /// </summary>
    HashSet<string> DuplicateOrderPages(IEnumerable<PageRow> scope) =>
        new(scope.Where(p => !string.IsNullOrWhiteSpace(p.OrderId)
                             && (Market != Marketplace.Amazon || AmazonPageType(p.Source) != "Unknown"))
                    .GroupBy(p => Market == Marketplace.Amazon ? $"{p.OrderId.Trim()}|{AmazonPageType(p.Source)}" : p.OrderId.Trim(),
                             StringComparer.OrdinalIgnoreCase)
                    .Where(g => g.Count() > 1)
                    .SelectMany(g => g.OrderByDescending(p => p.Output?.PrintSubmissions > 0).Skip(1))
                    .Select(p => Key(p.Source)), StringComparer.Ordinal);

    void ApplyLabelFilter()
    {
        string search = LabelSearch.Text.Trim();
        // byKey maps sorted results back to their rows, so each page key must be unique.
        var byKey = pages.ToDictionary(p => Key(p.Source));
        // The statistics below come from this scoped set, before duplicates, search and
        // print-record filters are applied.
        var scoped = pages.Where(p => selectedDocumentIds.Contains(p.Source.DocumentId) && IsLabelInDateScope(p)).ToArray();
        var duplicatePages = DuplicateOrderPages(scoped);
        hiddenDuplicatePages = duplicatePages.Count;
        uniqueOrderIds = scoped.Where(p => !string.IsNullOrWhiteSpace(p.OrderId)).Select(p => p.OrderId.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).Count();
        pagesWithoutOrderId = scoped.Count(p => string.IsNullOrWhiteSpace(p.OrderId));
        var filteredPages = scoped
            .Where(p => !duplicatePages.Contains(Key(p.Source)) && AmazonTypeAllowed(p)
                    && string.Join(" ", p.OrderId, p.Sku, p.Courier, p.FileName, Market == Marketplace.Amazon ? AmazonPageType(p.Source) : "")
                       .Contains(search, StringComparison.OrdinalIgnoreCase));
        // With nothing selected, "All labels" applies. Any value other than the two tested strings
        // leaves the pages unfiltered.
        string printRecord = PrintRecordFilter.SelectedItem?.ToString() ?? "All labels";
        if (printRecord == "No OMS print record")
            filteredPages = filteredPages.Where(p => (p.Output?.PrintSubmissions ?? 0) == 0);
        if (printRecord == "Print submitted before")
            filteredPages = filteredPages.Where(p => p.Output?.PrintSubmissions > 0);
        var previousPage = LabelsGrid.SelectedItem as PageRow;
        var sorted = SortPrintPages(filteredPages.Select(p => p.Value), SortBox.SelectedItem?.ToString() ?? "")
            .Select(p => byKey[Key(p)]).ToArray();
        LabelsGrid.ItemsSource = sorted;
        // Selection is restored to the previous page if it survived filtering, otherwise set to
        // the first page. This happens only on the Labels tab and when not busy.
        if (ready && !busy && Tabs.SelectedItem == LabelsTab && sorted.Length > 0)
            LabelsGrid.SelectedItem = previousPage is not null && sorted.Contains(previousPage) ? previousPage : sorted[0];
        UpdatePrintSelection();
        // The width fit is queued at Loaded priority so that column widths are measured after the
        // new rows lay out.
        Dispatcher.BeginInvoke(DispatcherPriority.Loaded, FitPageListWidth);
        if (ready && Tabs.SelectedItem == LabelsTab) QueuePreviewRecovery();
    }

    void ImportOrdersClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        var account = RequireAccount();
        var dialog = new OpenFileDialog { Filter = "Order reports|*.csv;*.tsv;*.txt;*.xlsx" };
        // Cancelling either the file dialog or the mapping dialog ends the import without changes.
        if (dialog.ShowDialog(this) != true) return;
        var table = OrderImport.Read(dialog.FileName);
        var mapping = new ImportMappingWindow(table) { Owner = this };
        if (mapping.ShowDialog() != true) return;
        // Rows that have no remote status take the fallback status chosen in the mapping dialog.
        var lines = OrderImport.ConvertRows(table, mapping.Mapping)
            .Select(o => string.IsNullOrWhiteSpace(o.RemoteStatus) ? o with { RemoteStatus = mapping.FallbackStatus } : o).ToArray();
        int lineCount = store.ImportOrders(account.Id, lines);
        // The order count comes from distinct order IDs in the file, while the line count is what
        // the store reports.
        int orderCount = lines.Select(o => o.OrderId).Distinct(StringComparer.Ordinal).Count();
        store.AddHistory(account.Id, "Orders imported", lineCount, Path.GetFileName(dialog.FileName));
        RefreshWorkspace();
        Say($"Imported / updated {orderCount} distinct orders ({lineCount} lines). Changed order quantities/lines require a fresh stock check. Marketplace totals update here only when reports are imported.");
    });

    void SetStatusClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        var account = RequireAccount();
        var selected = SelectedOrderLines();
        // An empty selection throws before anything is written.
        if (selected.Length == 0) throw new ArgumentException("Select order rows first (Ctrl / Shift selects multiple).");
        string status = LocalStatus.SelectedItem?.ToString() ?? "New";
        var affectedOrderIds = selected.Select(o => o.OrderId).Distinct(StringComparer.Ordinal).ToArray();
        var lineIds = selected.Select(o => o.Id).ToArray();
        store.SetStatus(account.Id, lineIds, status);
        // History records the number of distinct order IDs among the selected lines, not the
        // number of lines.
        store.AddHistory(account.Id, "Local status", affectedOrderIds.Length, $"{status}: " + string.Join(", ", affectedOrderIds));
        RefreshWorkspace();
        Say($"{affectedOrderIds.Length} whole order(s) marked {status} locally. Marketplace status was not changed.");
    });
}
