/*
 * Handles the window's order and label import, export and processing actions: choosing orders for
 * a local physical-stock check, writing visible order lines to a new CSV, importing order sheets
 * and label PDFs by button or drag and drop, and matching label pages to orders. Label imports run
 * on a background task. DiscoverSkus then fills missing SKU, courier and order IDs for only the
 * new documents, before the selection switches to them. MatchClick and SavePages share the
 * in-memory pages collection: grid edits are written to the store first, so the background match
 * reads current values. Handlers that import, process or match call RefreshWorkspace after the
 * store changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Oms.Application;
using Oms.Domain;
using Oms.Infrastructure;

namespace Oms.Desktop;
public partial class MarketplaceWindow
{
    /// <summary>
    /// Asks whether to process every eligible order or only the whole orders behind the selected
    /// grid rows, then hands the chosen IDs to the store's stock check. Eligible means a local
    /// status of exactly "New" or "On Hold - Stock Out" among all loaded orders; selected IDs get
    /// no status filter here. IDs are de-duplicated ordinally, so three selected lines of one order
    /// count as one order.
    /// </summary>
    private void ProcessOrdersClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        var account = RequireAccount();
        var selectedOrderIds = SelectedOrderLines().Select(o => o.OrderId).Distinct(StringComparer.Ordinal).ToArray();
        var eligibleOrderIds = orders.Where(o => o.LocalStatus is "New" or "On Hold - Stock Out")
            .Select(o => o.OrderId).Distinct(StringComparer.Ordinal).ToArray();
        var dialog = new Window
        {
            Title = "Choose orders to process",
            Owner = this,
            Width = 560,
            Height = 310,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize
        };
        var panel = new StackPanel { Margin = new Thickness(24) };
        panel.Children.Add(new TextBlock
        {
            Text = $"{account.Marketplace} / {account.Name}", FontSize = 20, FontWeight = FontWeights.SemiBold
        });
        panel.Children.Add(new TextBlock
        {
            Text = "Marketplace ‘In Stock’ does not confirm physical stock. Choose whole orders; then OMS checks and reserves physical stock from Product master.",
            TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 12, 0, 18)
        });
        panel.Children.Add(new TextBlock
        {
            Text = $"All eligible orders: {eligibleOrderIds.Length}   •   Manually selected whole orders: {selectedOrderIds.Length}",
            Margin = new Thickness(0, 0, 0, 16)
        });
        var actions = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
        var processAll = new Button { Content = "Process all", Padding = new Thickness(16, 9, 16, 9), Margin = new Thickness(4) };
        // The selected option is disabled when no rows are selected, so "selected" can only be
        // chosen with at least one ID.
        var processSelected = new Button { Content = "Process selected", Padding = new Thickness(16, 9, 16, 9), Margin = new Thickness(4), IsEnabled = selectedOrderIds.Length > 0 };
        var cancel = new Button { Content = "Cancel", Padding = new Thickness(16, 9, 16, 9), Margin = new Thickness(4) };
        // choice stays null unless a process button was clicked; Cancel and the window's close
        // button both leave it null, and the check below then returns without touching the store.
        string? choice = null;
        processAll.Click += (_, _) => { choice = "all"; dialog.DialogResult = true; };
        processSelected.Click += (_, _) => { choice = "selected"; dialog.DialogResult = true; };
        cancel.Click += (_, _) => dialog.DialogResult = false;
        actions.Children.Add(processAll);
        actions.Children.Add(processSelected);
        actions.Children.Add(cancel);
        panel.Children.Add(actions);
        dialog.Content = panel;
        if (dialog.ShowDialog() != true || choice is null)
            return;
        var requestedOrderIds = choice == "all" ? eligibleOrderIds : selectedOrderIds;
        // An empty list can still occur with "all" when no order is New or on stock hold; the
        // exception stops before ProcessOrders is called.
        if (requestedOrderIds.Length == 0)
            throw new ArgumentException(choice == "all" ? "There are no new or stock-hold orders to process." : "Select one or more order rows first.");
        // ProcessOrders returns the count of whole orders reserved, the count put on hold, and
        // warning texts; the workspace is refreshed before reporting.
        var (ready, onHold, warnings) = store.ProcessOrders(account.Id, requestedOrderIds);
        RefreshWorkspace();
        // At most 12 warnings are appended, one per line; with none, the suffix is empty.
        var suffix = warnings.Count == 0 ? "" : Environment.NewLine + string.Join(Environment.NewLine, warnings.Take(12));
        Say($"Physical stock check complete: {ready} whole order(s) are locally reserved and ready for you to accept in the seller portal; {onHold} on hold. No marketplace action was sent.{suffix}");
        // The history entry counts ready plus on-hold orders, e.g. 5 ready and 2 on hold record 7.
        store.AddHistory(account.Id, "Local stock check", ready + onHold, $"Ready {ready}; on hold {onHold}");
    });

    /// <summary>
    /// Writes rows as comma-separated lines with a UTF-8 byte order mark. FileMode.CreateNew makes
    /// opening fail with an IOException when the file already exists, so an existing file is never
    /// replaced.
    /// </summary>
    private static void WriteCsv(string path, IEnumerable<string[]> rows)
    {
        using var writer = new StreamWriter(new FileStream(path, FileMode.CreateNew), new UTF8Encoding(true));
        // A value starting with =, +, -, @, tab or carriage return gets an apostrophe prefix
        // before OrderImport.Csv formats it, so spreadsheet programs show it as text instead of
        // reading a formula; -5 is passed on as '-5.
        foreach (var row in rows)
            writer.WriteLine(string.Join(",", row.Select(value =>
                OrderImport.Csv(value.Length > 0 && "=+-@\t\r".Contains(value[0]) ? "'" + value : value))));
    }

    /// <summary>
    /// Filter and default name come from the extension and Market, e.g. "csv" gives the filter "CSV
    /// file|*.csv" and a name ending in a yyyyMMdd-HHmmss timestamp and ".csv"; cancelling returns
    /// null.
    /// </summary>
    private string? ExportPath(string title, string extension)
    {
        var save = new SaveFileDialog
        {
            Title = title,
            Filter = extension.ToUpperInvariant() + " file|*." + extension,
            FileName = $"{Market}-{DateTime.Now:yyyyMMdd-HHmmss}.{extension}",
            OverwritePrompt = true
        };
        return save.ShowDialog(this) == true ? save.FileName : null;
    }

    /// <summary>
    /// Exports only the lines VisibleOrderLines returns, under a fixed header row; quantity uses
    /// the invariant culture so its text does not depend on the user's locale.
    /// </summary>
    private void ExportOrdersClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        RequireAccount();
        var path = ExportPath("Export filtered orders to a NEW file", "csv");
        if (path is null) return;
        var visible = VisibleOrderLines();
        WriteCsv(path, new[] { new[] { "Order ID", "Sub-order / Line ID", "SKU", "Quantity", "Courier", "Marketplace Status", "Local Status", "Order Date" } }
            .Concat(visible.Select(o => new[] { o.OrderId, o.LineId, o.Sku, o.Quantity.ToString(System.Globalization.CultureInfo.InvariantCulture), o.Courier, o.RemoteStatus, o.LocalStatus, o.OrderDate })));
        Say($"Exported {visible.Length} lines: {path}");
    });

    private void PickingClick(object sender, RoutedEventArgs e) => Guard(CreatePickList);

    /// <summary>
    /// Maps the selected tab to the module name used as a key into DropFileExtensions; any other
    /// tab gives an empty string.
    /// </summary>
    private string ActiveDropModule() => ReferenceEquals(Tabs.SelectedItem, LabelsTab) ? "Labels" : ReferenceEquals(Tabs.SelectedItem, OrdersTab) ? "Orders" : "";

    /// <summary>
    /// Keeps only dropped paths that exist as files, so folders fall out, and removes duplicates
    /// ignoring case; data without a file-drop format gives an empty array.
    /// </summary>
    private static string[] DroppedPaths(IDataObject data) => data.GetDataPresent(DataFormats.FileDrop)
        ? ((data.GetData(DataFormats.FileDrop) as string[] ?? Array.Empty<string>()).Where(File.Exists).Distinct(StringComparer.OrdinalIgnoreCase).ToArray())
        : Array.Empty<string>();

    /// <summary>
    /// Shows the copy effect only when no work is running, an account is selected, the active tab
    /// has an extension list, and every dropped file's extension is in it, ignoring case; one
    /// unsupported file among several makes the whole drag show no effect.
    /// </summary>
    private void GlobalFileDragOver(object sender, System.Windows.DragEventArgs e)
    {
        string module = ActiveDropModule();
        var paths = DroppedPaths(e.Data);
        e.Effects = !busy && Account is not null && DropFileExtensions.TryGetValue(module, out var allowed) && paths.Length > 0 && paths.All(p => allowed.Contains(Path.GetExtension(p), StringComparer.OrdinalIgnoreCase))
            ? System.Windows.DragDropEffects.Copy : System.Windows.DragDropEffects.None;
        e.Handled = true;
    }

    private void GlobalFileDragLeave(object sender, System.Windows.DragEventArgs e) { }

    /// <summary>
    /// Checks the drop in a fixed order (work running, no files, no account, unsupported tab),
    /// warns about files with unlisted extensions and imports the rest. Handled is set first so it
    /// applies even on the early returns.
    /// </summary>
    private async void GlobalFileDrop(object sender, System.Windows.DragEventArgs e)
    {
        e.Handled = true;
        if (busy) return;
        string module = ActiveDropModule();
        var paths = DroppedPaths(e.Data);
        if (paths.Length == 0) { Say("Drop one or more files from Windows Explorer (folders are not supported yet)."); return; }
        if (Account is null) { Say("Select a seller account before dropping files."); return; }
        if (!DropFileExtensions.TryGetValue(module, out var extensions)) { Say("Open a supported import module before dropping files."); return; }
        var accepted = paths.Where(p => extensions.Contains(Path.GetExtension(p), StringComparer.OrdinalIgnoreCase)).ToArray();
        var rejected = paths.Except(accepted, StringComparer.OrdinalIgnoreCase).ToArray();
        // Only the first 10 rejected names are listed, though the count covers all of them.
        if (rejected.Length > 0) MessageBox.Show(this, $"{rejected.Length} unsupported file(s) for {module}:\n" + string.Join("\n", rejected.Take(10).Select(Path.GetFileName)), "Unsupported file type", MessageBoxButton.OK, MessageBoxImage.Warning);
        if (accepted.Length == 0) return;
        // Label files go through Work and ImportLabelFilesAsync together; order files are handled
        // one at a time on this thread because each needs its own mapping dialog.
        if (module == "Labels")
            await Work(() => ImportLabelFilesAsync(accepted));
        else if (module == "Orders")
            foreach (var path in accepted)
            {
                // Stops the remaining files if work has started since the loop began.
                if (busy) break;
                // An exception while reading, mapping or importing one file is reported with its
                // file name, and the loop moves on to the next file.
                try
                {
                    var account = RequireAccount();
                    var table = OrderImport.Read(path);
                    var mapping = new ImportMappingWindow(table) { Owner = this };
                    // Cancelling the mapping dialog skips only this file.
                    if (mapping.ShowDialog() != true) continue;
                    // Rows with a blank marketplace status take the fallback status chosen in the
                    // mapping dialog; non-blank statuses are kept.
                    var lines = OrderImport.ConvertRows(table, mapping.Mapping)
                        .Select(o => string.IsNullOrWhiteSpace(o.RemoteStatus) ? o with { RemoteStatus = mapping.FallbackStatus } : o).ToArray();
                    var count = store.ImportOrders(account.Id, lines);
                    store.AddHistory(account.Id, "Orders imported", count, Path.GetFileName(path));
                    RefreshWorkspace();
                    Say($"Imported {count} order lines from {Path.GetFileName(path)}.");
                }
                catch (Exception ex) { Say(Path.GetFileName(path) + ": " + ex.Message); }
            }
    }


    /// <summary>
    /// Lets the user pick several label PDFs, starting in the downloads folder, and imports them
    /// through the same method as dropped label files.
    /// </summary>
    private async void ImportPdfClick(object sender, RoutedEventArgs e) => await Work(async () =>
    {
        var account = RequireAccount();
        var dialog = new OpenFileDialog
        {
            Title = "Choose one or more label PDFs for this print source",
            Filter = "PDF documents|*.pdf",
            Multiselect = true,
            InitialDirectory = DownloadsFolder.Path
        };
        if (dialog.ShowDialog(this) != true) return;
        await ImportLabelFilesAsync(dialog.FileNames);
    });

    /// <summary>
    /// Imports label PDFs on a background task, then selects the new documents once the await
    /// resumes. Each file is opened, checked by ValidateLabelMarketplace against the account's
    /// marketplace and added as a document; files with a warning or an IO, invalid-data or access
    /// error are skipped and listed. Other exception types are not caught here.
    /// </summary>
    private async Task ImportLabelFilesAsync(IReadOnlyList<string> paths)
    {
        var account = RequireAccount();
        var (selectedIds, imported, warnings) = await Task.Run(() =>
        {
            var warningList = new List<string>();
            var importedNames = new List<string>();
            var selected = new HashSet<string>(StringComparer.Ordinal);
            var beforeLabelCount = store.Labels(account.Id).Count;
            foreach (var path in paths)
                try
                {
                    using var reader = new PdfEngine(path);
                    var warning = ValidateLabelMarketplace(path, reader, account.Marketplace, true);
                    if (!string.IsNullOrEmpty(warning)) { warningList.Add(warning); continue; }
                    // AddDocument's returned ID goes into the set; the last argument records
                    // whether the file lies inside the downloads folder.
                    selected.Add(store.AddDocument(account.Id, path, reader.PageCount, DownloadsFolder.Contains(path)));
                    importedNames.Add(Path.GetFileName(path));
                }
                catch (Exception ex) when (ex is IOException or InvalidDataException or UnauthorizedAccessException)
                { warningList.Add($"{Path.GetFileName(path)}: {ex.Message}"); }
            // DiscoverSkus is limited to the documents just added, so earlier labels are not
            // rescanned.
            if (selected.Count > 0) DiscoverSkus(account.Id, documentIds: selected);
            // The before/after difference lets history record only added pages, e.g. 40 before and
            // 52 after record 12; Math.Max keeps it at zero if the count shrank.
            var newLabelCount = Math.Max(0, store.Labels(account.Id).Count - beforeLabelCount);
            if (newLabelCount > 0)
                store.AddHistory(account.Id, "Label PDFs imported", newLabelCount, string.Join(", ", importedNames));
            return (selected, importedNames.Count, warningList);
        });
        if (selectedIds.Count > 0)
        {
            // The imported documents replace the previous selection, the today-only filter is
            // cleared, and the account is recorded in skuScannedAccounts.
            todayLabelsOnly = false; selectedDocumentIds.Clear(); selectedDocumentIds.UnionWith(selectedIds); skuScannedAccounts.Add(account.Id);
            RefreshWorkspace(); Say($"Selected {imported} PDF(s) for {account.Marketplace}.");
        }
        if (warnings.Count > 0)
        {
            string message = $"{account.Marketplace} workspace: {imported} PDF(s) selected, {warnings.Count} skipped.";
            Say(message);
            // Unlike the status message, the message box lists every skipped file's warning.
            MessageBox.Show(this, message + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, warnings), "PDF marketplace warning", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }


    /// <summary>
    /// Assigns order IDs to label pages that have none by searching each page's PDF text for known
    /// IDs. Meesho accounts match on line ID, other marketplaces on order ID. SavePages runs first
    /// so unsaved grid edits, including manually typed order IDs, are in the store and the snapshot
    /// before matching.
    /// </summary>
    private async void MatchClick(object sender, RoutedEventArgs e) => await Work(async () =>
    {
        var account = RequireAccount(); SavePages();
        // Pages and orders are copied to arrays before Task.Run so the background work reads fixed
        // snapshots, not the live collections.
        var labelSnapshot = pages.Select(p => p.Value).ToArray();
        var orderSnapshot = store.Orders(account.Id).ToArray();
        var matched = await Task.Run(() =>
        {
            int result = 0;
            // Grouping by document opens each PDF once; the first page's FilePath stands for the
            // whole group.
            foreach (var labelGroup in labelSnapshot.GroupBy(p => p.DocumentId))
            {
                using var reader = new PdfEngine(labelGroup.First().FilePath);
                foreach (var label in labelGroup)
                {
                    // Pages that already carry an order ID are never changed.
                    if (!string.IsNullOrWhiteSpace(label.OrderId)) continue;
                    string? id = LabelPlanner.MatchOrder(reader.Text(label.Page),
                        orderSnapshot.Select(o => account.Marketplace == Marketplace.Meesho ? o.LineId : o.OrderId));
                    if (id is null) continue;
                    // Every order line sharing the matched key is collected, so a multi-line order
                    // gives its distinct SKUs joined with " + ".
                    var matchedLines = orderSnapshot.Where(o => (account.Marketplace == Marketplace.Meesho ? o.LineId : o.OrderId) == id).ToArray();
                    // SKU and courier already set on the page are kept; they are copied from the
                    // matched order lines only when the page has none.
                    var couriers = matchedLines.Select(o => o.Courier).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
                    // A courier is copied only when all matched lines agree on one courier
                    // ignoring case; two different couriers leave it blank.
                    store.AssignPage(account.Id, label with
                    {
                        OrderId = id,
                        Sku = string.IsNullOrWhiteSpace(label.Sku) ? string.Join(" + ", matchedLines.Select(o => o.Sku).Distinct()) : label.Sku,
                        Courier = string.IsNullOrWhiteSpace(label.Courier) ? (couriers.Length == 1 ? couriers[0] : "") : label.Courier
                    });
                    result++;
                }
            }
            return result;
        });
        RefreshWorkspace();
        // matched counts only pages given an order ID in this run, not pages skipped for already
        // having one.
        Say($"Matched {matched} pages by exact order ID. Existing page details were preserved. Scanned / ambiguous pages need manual details.");
    });

    /// <summary>
    /// Commits the grid's pending cell edit, then its row edit, so typed values reach the page
    /// objects, then writes every page back for the loaded account. With no loaded account nothing
    /// is saved.
    /// </summary>
    private void SavePages()
    {
        if (loadedAccountId is null) return;
        LabelsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
        LabelsGrid.CommitEdit(DataGridEditingUnit.Row, true);
        foreach (var page in pages) store.AssignPage(loadedAccountId, page.Value);
    }

    /// <summary>Fills missing SKU, courier and order details of imported labels from their PDF text,
    /// using OCR when allowed. The returned pair is detected-count, unrecognized-count-needing-manual-entry.</summary>
    private (int detected, int manual) DiscoverSkus(string accountId, bool allowOcr = true, IReadOnlySet<string>? documentIds = null)
    {
        // Known SKUs come from every account's orders, the product master and this account's
        // product photos; SkuDetector.Extract searches the text for these.
        var known = store.Accounts().SelectMany(a => store.Orders(a.Id)).Select(o => o.Sku)
            .Concat(new SqliteProductRepository(database).List().Select(p => p.Sku)).Concat(store.ProductPhotoSkus(accountId)).ToArray();
        // marketplace is null when no account has this ID, which also turns order-ID detection
        // off.
        var marketplace = store.Accounts().Where(a => a.Id == accountId).Select(a => (Marketplace?)a.Marketplace).FirstOrDefault();
        bool detectOrderId = marketplace is Marketplace.Amazon or Marketplace.Meesho;
        var labels = store.Labels(accountId).Where(p => documentIds is null || documentIds.Contains(p.DocumentId)).ToArray();
        // detected starts with labels that already have a non-placeholder SKU, so the returned
        // count covers existing and newly found SKUs.
        int detected = labels.Count(p => !string.IsNullOrWhiteSpace(p.Sku) &&
            !System.Text.RegularExpressions.Regex.IsMatch(p.Sku, @"^FMP[A-Z0-9]{8,}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
        int manual = 0;
        // Documents are opened one at a time.
        foreach (var documentLabels in labels.Where(p =>
            string.IsNullOrWhiteSpace(p.Sku) || string.IsNullOrWhiteSpace(p.Courier) ||
            (detectOrderId && string.IsNullOrWhiteSpace(p.OrderId)) ||
            System.Text.RegularExpressions.Regex.IsMatch(p.Sku, @"^FMP[A-Z0-9]{8,}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase)).GroupBy(p => p.DocumentId))
        {
            // Only labels missing a SKU, a courier or, for Amazon and Meesho, an order ID, or
            // holding an FMP placeholder SKU, are read here.
            using var reader = new PdfEngine(documentLabels.First().FilePath);
            foreach (var label in documentLabels)
            {
                // The PDF's own text is tried first; OCR runs only when that text is blank and
                // allowOcr is set.
                string text = reader.Text(label.Page);
                string sku = label.Sku;
                string courier = label.Courier;
                // Amazon.in pages with a known barcode pair skip OCR.
                if (allowOcr && string.IsNullOrWhiteSpace(text)
                    && !(marketplace == Marketplace.Amazon && AmazonDocumentPairs(label.FilePath).ContainsKey(label.Page)))
                    text = LocalPdfOcr.Read(reader, label.Page);
                // Only an empty SKU or an FMP placeholder code is replaced.
                if (string.IsNullOrWhiteSpace(sku) || System.Text.RegularExpressions.Regex.IsMatch(sku, @"^FMP[A-Z0-9]{8,}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    // Several matches are joined with " + ". With none the SKU becomes empty and
                    // counts as manual; a placeholder such as FMPAB12CD34 with no known SKU in the
                    // text is cleared and manual rises by one.
                    var matches = SkuDetector.Extract(text, known);
                    sku = string.Join(" + ", matches);
                    if (matches.Count > 0) detected++; else manual++;
                }
                if (string.IsNullOrWhiteSpace(courier)) courier = LabelMetadataDetector.Courier(text);
                string orderId = label.OrderId;
                // detectOrderId is true only for Amazon and Meesho, so the Amazon fallback for a
                // null marketplace is never reached.
                if (detectOrderId && string.IsNullOrWhiteSpace(orderId)) orderId = LabelMetadataDetector.OrderId(marketplace ?? Marketplace.Amazon, text);
                // For Amazon.in, the barcode pair's order ID is used only when the text gave no
                // order ID.
                if (marketplace == Marketplace.Amazon && string.IsNullOrWhiteSpace(orderId) && AmazonDocumentPairs(label.FilePath).TryGetValue(label.Page, out var pair))
                    orderId = pair.OrderId;
                // The store is written only when SKU, courier or order ID changed.
                if (sku != label.Sku || courier != label.Courier || orderId != label.OrderId) store.AssignPage(accountId, label with { Sku = sku, Courier = courier, OrderId = orderId });
            }
        }
        // E.g. 30 labels with existing SKUs, 8 newly found and 2 not found return (38, 2).
        return (detected, manual);
    }


}
