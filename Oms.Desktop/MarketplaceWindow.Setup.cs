/*
 * Sets up the marketplace window and holds its shared state: caches for Amazon page
 * classification, crop overrides, preview bitmaps and the selected documents. The constructor
 * fills the option lists and sets the ready flag. It then selects the first marketplace and wires
 * the timers and window lifecycle events. Amazon pages are sorted into shipping labels and
 * invoices, first from a file-wide label/invoice pairing and otherwise from each page's text or
 * OCR. That result drives both the document filter and print order. The sidebar modes and pane
 * toggles are saved through SaveUiSettings each time they change.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Oms.Application;
using Oms.Domain;
using Oms.Infrastructure;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http.Json;
using System.Text.Json;
using WinForms = System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WpfPoint = System.Windows.Point;

namespace Oms.Desktop;

public partial class MarketplaceWindow
{
    private readonly Dictionary<string, int> pageRotations = [];
    private readonly List<Image> sheetPreviewImages = [];
    private string sheetPreviewSignature = "";
    private readonly DispatcherTimer backgroundStatusTimer = new() { Interval = TimeSpan.FromSeconds(60) };
    private readonly DispatcherTimer layoutPreviewTimer = new() { Interval = TimeSpan.FromMilliseconds(140) };
    private int sheetPreviewDpi = 96;
    private List<PageRow> pages = [];
    private IReadOnlyList<OrderLine> orders = [];
    private IReadOnlyDictionary<string, SuborderState> trackedSuborders = new Dictionary<string, SuborderState>();
    /// <summary>
    /// Casting the selected index to the enum, Math.Max turns -1 (nothing selected) into the enum's
    /// zero value, so Market always has a value.
    /// </summary>
    private Marketplace Market => (Marketplace)Math.Max(0, MarketList.SelectedIndex);
    private SellerAccount? Account => AccountBox.SelectedItem as SellerAccount;
    /// <summary>
    /// Meesho rows count by LineId and the others by OrderId; the order counts in
    /// UpdateWorkspaceChrome use this identity.
    /// </summary>
    private string OrderIdentity(OrderLine row) => Market != Marketplace.Meesho ? row.OrderId : row.LineId;
    /// <summary>
    /// Builds the cache key "document:page", e.g. document "abc" page 3 gives "abc:3";
    /// amazonPageTypes and the print grouping both use it.
    /// </summary>
    private static string Key(LabelPage page) => page.DocumentId + ":" + page.Page;
    private readonly Dictionary<string, CropArea> overrides = [];
    private readonly HashSet<string> autoCroppedPages = [];
    private CropArea cropAtDragStart = new(0, 0, 1, 1);
    private readonly List<PreviewSurfaceItem> previewSurfaces = [];
    private CropArea globalCrop = new(0, 0, 1, 1), sharedCropDraft = new(0, 0, 1, 1);
    private readonly HashSet<string> skuScannedAccounts = [];
    private readonly HashSet<string> selectedDocumentIds = [];
    private Dictionary<string, string> productImagePaths = new(StringComparer.OrdinalIgnoreCase);
    private readonly SemaphoreSlim autoPrintGate = new(1, 1);
    private readonly DispatcherTimer sidebarHideTimer = new() { Interval = TimeSpan.FromMilliseconds(450) };
    private readonly DispatcherTimer inboxSyncDebounce = new() { Interval = TimeSpan.FromMilliseconds(900) };
    private readonly Dictionary<string, string> amazonPageTypes = new(StringComparer.Ordinal);
    /// <summary>
    /// Keyed by file path, ignoring case, and maps page number to its detected type and order id; a
    /// file that fails the pairing test is stored as an empty map so it is not read again.
    /// </summary>
    private readonly Dictionary<string, Dictionary<int, (string Type, string OrderId)>> amazonPairs = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Treats a file as paired only when it has an even page count of at least 2, and every odd
    /// page has no extractable text. Each following even page must also read as an Invoice carrying
    /// an order id not seen earlier in the file. For example, four pages with orders A then B give
    /// 1 and 2 as label and invoice for A, and 3 and 4 for B. If page 3 had text, the whole map is
    /// cleared. The result is cached per path even when empty.
    /// </summary>
    private Dictionary<int, (string Type, string OrderId)> AmazonDocumentPairs(string filePath)
    {
        if (amazonPairs.TryGetValue(filePath, out var cached)) return cached;
        var result = new Dictionary<int, (string Type, string OrderId)>();
        try
        {
            using var engine = new PdfEngine(filePath);
            if (engine.PageCount >= 2 && engine.PageCount % 2 == 0)
            {
                var validPairing = true;
                var seenOrders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                for (int page = 1; page <= engine.PageCount; page += 2)
                {
                    var labelText = engine.Text(page);
                    var invoiceText = engine.Text(page + 1);
                    var orderId = LabelMetadataDetector.OrderId(Marketplace.Amazon, invoiceText);
                    // Text on the label page, a non-invoice partner page, a missing order id or a
                    // repeated order id each reject the whole file rather than only that pair.
                    if (!string.IsNullOrWhiteSpace(labelText) || LabelMetadataDetector.AmazonDocumentType(invoiceText) != "Invoice"
                        || string.IsNullOrWhiteSpace(orderId) || !seenOrders.Add(orderId))
                    {
                        validPairing = false;
                        break;
                    }
                    result[page] = ("ShippingLabel", orderId);
                    result[page + 1] = ("Invoice", orderId);
                }
                if (!validPairing) result.Clear();
            }
        }
        catch (Exception ex) when (ex is IOException or InvalidDataException or UnauthorizedAccessException or ArgumentException)
        {
            result.Clear();
        }
        amazonPairs[filePath] = result;
        return result;
    }
    /// <summary>
    /// Looks up the file-wide pairing first. Only pages outside a valid pairing are read on their
    /// own, with OCR used only when the text layer gives "Unknown". Read failures leave "Unknown",
    /// and that value is cached per page key like any other.
    /// </summary>
    private string AmazonPageType(LabelPage page)
    {
        var cacheKey = Key(page);
        if (amazonPageTypes.TryGetValue(cacheKey, out var cached)) return cached;
        var detected = "Unknown";
        if (AmazonDocumentPairs(page.FilePath).TryGetValue(page.Page, out var pair)) detected = pair.Type;
        else
        {
            try
            {
                using var engine = new PdfEngine(page.FilePath);
                detected = LabelMetadataDetector.AmazonDocumentType(engine.Text(page.Page));
                if (detected == "Unknown") detected = LabelMetadataDetector.AmazonDocumentType(LocalPdfOcr.Read(engine, page.Page));
            }
            catch (Exception ex) when (ex is IOException or InvalidDataException or UnauthorizedAccessException or ArgumentException) { }
        }
        amazonPageTypes[cacheKey] = detected;
        return detected;
    }
    /// <summary>
    /// Pages of other marketplaces and Amazon pages of unknown type always pass, so only pages
    /// positively detected as a label or invoice can be hidden by the two checkboxes.
    /// </summary>
    private bool AmazonTypeAllowed(PageRow row)
    {
        if (Market != Marketplace.Amazon) return true;
        var type = AmazonPageType(row.Source);
        // && binds tighter than ||, so each type is tested against its own checkbox.
        return type == "Unknown" || type == "ShippingLabel" && (AmazonShippingCheck.IsChecked ?? false) || type == "Invoice" && (AmazonInvoiceCheck.IsChecked ?? false);
    }
    private void AmazonDocumentFilterChanged(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        // Keeps at least one document type shown: unchecking the last checked box re-checks the
        // other box.
        if (!(AmazonShippingCheck.IsChecked ?? false) && !(AmazonInvoiceCheck.IsChecked ?? false))
        {
            if (sender == AmazonShippingCheck) AmazonInvoiceCheck.IsChecked = true; else AmazonShippingCheck.IsChecked = true;
        }
        Guard(ApplyLabelFilter);
    }
    /// <summary>
    /// Amazon pages are grouped by trimmed order id, ignoring case; pages without an id form
    /// one-page groups keyed by Key. Groups keep the position of their first page in the sorted
    /// list, and each group lists label, then invoice, then other pages. For example, sorted
    /// [Invoice X, Label Y, Label X] becomes [Label X, Invoice X, Label Y].
    /// </summary>
    private IReadOnlyList<LabelPage> SortPrintPages(IEnumerable<LabelPage> selected, string sort)
    {
        var sorted = LabelPlanner.Sort(selected, sort).ToArray();
        if (Market != Marketplace.Amazon) return sorted;
        return sorted.GroupBy(p => string.IsNullOrWhiteSpace(p.OrderId) ? "PAGE:" + Key(p) : "ORDER:" + p.OrderId.Trim(), StringComparer.OrdinalIgnoreCase)
            .SelectMany(g => g.OrderBy(p => AmazonPageType(p) == "ShippingLabel" ? 0 : AmazonPageType(p) == "Invoice" ? 1 : 2)).ToArray();
    }
    private bool todayLabelsOnly = true;
    private readonly ConcurrentDictionary<string, (DateTime DocumentDate, Marketplace? Marketplace, bool Conflict, DateTime LastScan, HashSet<int> AmazonAdditionalProductPages)> labelMetadata = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, WorkspaceSessionSelection> workspaceSessionSelections = new(StringComparer.Ordinal);
    private readonly Dictionary<string, DateTime> fileDays = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// The key includes the day and the render width, so the same page drawn at another width or
    /// for another day gets its own bitmap.
    /// </summary>
    private readonly Dictionary<(string Path, DateTime Day, int Page, int Width), BitmapSource> pagePreviewCache = [];

    public MarketplaceWindow(OmsDatabase database)
    {
        this.database = database;
        store = new WorkspaceStore(database);
        uiSettings = WorkspaceUiSettings.Load(UiSettingsPath);
        InitializeComponent();
        // The assistant button is shown only when the machine name equals AssistantOwnerMachine,
        // ignoring case.
        AiAssistantButton.Visibility = string.Equals(Environment.MachineName, AssistantOwnerMachine, StringComparison.OrdinalIgnoreCase)
            ? Visibility.Visible : Visibility.Collapsed;
        LoadLabelIndex();
        Tabs.SelectedItem = LabelsTab;
        InitializeReleaseFeatures();
        NavigationModeBox.ItemsSource = new[] { "Show", "Hide", "Auto-hide" };
        NavigationModeBox.SelectedItem = "Auto-hide";
        PreviewZoomBox.ItemsSource = new[] { "Fit page", "Fit width", "Fit height", "50%", "75%", "100%", "125%", "150%", "200%", "300%" };
        var preferredZoom = uiSettings.PreviewZoom;
        // A saved zoom not in this list falls back to "50%"; this list repeats the one above, so
        // both must change together.
        PreviewZoomBox.SelectedItem = new[] { "Fit page", "Fit width", "Fit height", "50%", "75%", "100%", "125%", "150%", "200%", "300%" }.Contains(preferredZoom) ? preferredZoom : "50%";
        PageListToggle.IsChecked = uiSettings.ShowPageList;
        SettingsToggle.IsChecked = uiSettings.ShowPrintSettings;
        SortBox.ItemsSource = new[] { "Default", "SKU", "Courier" };
        SortBox.SelectedIndex = 0;
        PrintRecordFilter.ItemsSource = new[] { "All labels", "No OMS print record", "Print submitted before" };
        PrintRecordFilter.SelectedIndex = 0;
        RotationBox.ItemsSource = new[] { 0, 90, 180, 270 };
        RotationBox.SelectedIndex = 0;
        DpiBox.ItemsSource = new[] { 203, 300, 600 };
        // Index 1 selects 300 DPI.
        DpiBox.SelectedIndex = 1;
        LayoutBox.ItemsSource = new[] { "Single — 1 label", "A4 2 × 2 — 4 labels", "A4 2 × 3 — 6 labels", "A4 2 × 4 — 8 labels" };
        LayoutBox.SelectedIndex = 0;
        LocalStatus.ItemsSource = new[] { "New", "Packed", "Dispatched" };
        LocalStatus.SelectedIndex = 0;
        PaperBox.SelectedIndex = 0;
        // Handlers guarded by ready, such as NavigationModeChanged and PreviewZoomChanged, return
        // early while the lists above are filled; setting it now lets the marketplace selection
        // below run normally.
        ready = true;
        MarketList.SelectedIndex = 0;
        UpdateMarketplacePaperOptions();
        UpdateMarketplaceRailSelection();
        ApplyNavigationMode();
        ApplyPaneVisibility();
        // Stops first, so each hover exit hides the sidebar at most once. Nothing is hidden if the
        // pointer is back over the sidebar or rail, or the mode is no longer Auto-hide.
        sidebarHideTimer.Tick += (_, _) =>
        {
            sidebarHideTimer.Stop();
            if (!Sidebar.IsMouseOver && !NavRail.IsMouseOver && NavigationModeBox.SelectedItem?.ToString() == "Auto-hide")
                Sidebar.Visibility = Visibility.Collapsed;
        };
        // Each restart of this timer pushes the sync back 900 ms, so a burst of restarts leads to
        // a single sync.
        inboxSyncDebounce.Tick += async (_, _) =>
        {
            inboxSyncDebounce.Stop();
            await SyncDownloadedLabelsAsync(showStatus: false, includeTodayDownloads: true);
        };
        PreviewKeyDown += (_, e) =>
        {
            // Requires Ctrl alone; Ctrl+Shift+B does not match. Marking it handled keeps the key
            // from reaching the focused control.
            if (e.Key == System.Windows.Input.Key.B && System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                ToggleSidebarClick(this, new RoutedEventArgs());
                e.Handled = true;
            }
        };
        Loaded += async (_, _) =>
        {
            // Printers are refreshed at idle priority so the window renders first. The label sync
            // is awaited before the preview is queued, so the preview sees the synced pages.
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, () => Guard(RefreshPrinters));
            ConfigureInboxWatcher();
            await SyncDownloadedLabelsAsync(showStatus: false, includeTodayDownloads: true);
            Dispatcher.BeginInvoke(() => Guard(EnsureLabelPreview));
        };
        Activated += (_, _) =>
        {
            // Restores a minimized window, then activates and focuses it at input priority after
            // the activation finishes.
            if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
            Dispatcher.BeginInvoke(() =>
            {
                if (IsVisible)
                {
                    Activate();
                    Focus();
                }
            }, System.Windows.Threading.DispatcherPriority.Input);
        };
        Closing += (_, e) =>
        {
            // Closing while busy is refused; otherwise pages and UI settings are saved before the
            // window goes.
            if (busy) { e.Cancel = true; Say("Wait for the current operation to finish."); return; }
            Guard(() => { SavePages(); SaveUiSettings(); });
        };
        Closed += (_, _) =>
        {
            // A portal closed with its ✕ is only hidden while this window is loaded; with this
            // window gone, every portal closes for real.
            foreach (var portal in System.Windows.Application.Current.Windows.OfType<PortalWindow>().ToList()) portal.ClosePermanently();
            // Stops both timers and disposes the inbox watcher so no tick or file event runs
            // against a closed window.
            sidebarHideTimer.Stop();
            inboxSyncDebounce.Stop();
            inboxWatcher?.Dispose();
        };
    }

    /// <summary>
    /// The fallbacks here ("Show", "Fit width") differ from the constructor defaults ("Auto-hide",
    /// "50%") and apply only when nothing is selected.
    /// </summary>
    private void SaveUiSettings() => new WorkspaceUiSettings
    {
        NavigationMode = NavigationModeBox.SelectedItem?.ToString() ?? "Show",
        PreviewZoom = PreviewZoomBox.SelectedItem?.ToString() ?? "Fit width",
        ShowPageList = PageListToggle.IsChecked ?? false,
        ShowPrintSettings = SettingsToggle.IsChecked ?? false,
        BackgroundSyncEnabled = BackgroundSyncToggle.IsChecked ?? false
    }.Save(UiSettingsPath);
    /// <summary>
    /// "Show" gives a 148-pixel column with the full sidebar. "Hide" and "Auto-hide" give a
    /// 72-pixel rail with the sidebar collapsed until hover. The preview resize is queued so it
    /// runs after the new widths take effect.
    /// </summary>
    private void ApplyNavigationMode()
    {
        sidebarHideTimer.Stop();
        var showSidebar = NavigationModeBox.SelectedItem?.ToString() == "Show";
        SidebarColumn.Width = new GridLength(showSidebar ? 148 : 72);
        Sidebar.Visibility = showSidebar ? Visibility.Visible : Visibility.Collapsed;
        NavRail.Visibility = showSidebar ? Visibility.Collapsed : Visibility.Visible;
        Dispatcher.BeginInvoke(UpdatePreviewSize);
    }
    private void NavigationModeChanged(object sender, SelectionChangedEventArgs e) { if (ready) Guard(() => { ApplyNavigationMode(); SaveUiSettings(); }); }
    /// <summary>
    /// In Auto-hide, flips the sidebar without changing the mode. Otherwise it only swaps the
    /// selection between Show and Hide and does not call ApplyNavigationMode itself.
    /// </summary>
    private void ToggleSidebarClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        var mode = NavigationModeBox.SelectedItem?.ToString() ?? "Show";
        if (mode == "Auto-hide")
        {
            sidebarHideTimer.Stop();
            Sidebar.Visibility = Sidebar.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            return;
        }
        NavigationModeBox.SelectedItem = mode == "Show" ? "Hide" : "Show";
    });
    /// <summary>
    /// In Auto-hide, hovering the rail cancels a pending hide and shows the sidebar at once.
    /// </summary>
    private void NavRailEnter(object sender, System.Windows.Input.MouseEventArgs e)
    {
        if (!ready) return;
        if (NavigationModeBox.SelectedItem?.ToString() == "Auto-hide")
        {
            sidebarHideTimer.Stop();
            Sidebar.Visibility = Visibility.Visible;
        }
    }
    private void SidebarEnter(object sender, System.Windows.Input.MouseEventArgs e) => sidebarHideTimer.Stop();
    /// <summary>
    /// Starts the 450 ms hide delay, which SidebarEnter cancels if the pointer returns in time.
    /// </summary>
    private void SidebarLeave(object sender, System.Windows.Input.MouseEventArgs e)
    {
        if (!ready) return;
        if (NavigationModeBox.SelectedItem?.ToString() == "Auto-hide")
            sidebarHideTimer.Start();
    }
    private void RailMarketClick(object sender, RoutedEventArgs e)
    {
        // The button's Tag must parse as an integer list index; other tags are ignored.
        if (sender is Button button && int.TryParse(button.Tag?.ToString(), out var index))
            MarketList.SelectedIndex = index;
    }
    /// <summary>
    /// Highlights the rail button whose position equals the selected index, so this array must
    /// follow the order of MarketList's items.
    /// </summary>
    private void UpdateMarketplaceRailSelection()
    {
        var highlight = new SolidColorBrush(System.Windows.Media.Color.FromRgb(125, 211, 252));
        var buttons = new[] { MeeshoRailButton, FlipkartRailButton, AmazonRailButton };
        for (var index = 0; index < buttons.Length; index++)
        {
            buttons[index].BorderBrush = index == MarketList.SelectedIndex ? highlight : System.Windows.Media.Brushes.Transparent;
        }
    }

    private void ApplyPaneVisibility()
    {
        var showPages = PageListToggle.IsChecked == true;
        var showSettings = SettingsToggle.IsChecked == true;
        // A remembered positive pageListWidth is reused, with 250 as the default; the splitter
        // column takes 6 pixels only while its pane is shown.
        PageListColumn.Width = new GridLength(showPages ? (pageListWidth > 0 ? pageListWidth : 250) : 0);
        PageListSplitColumn.Width = new GridLength(showPages ? 6 : 0);
        PageListPane.Visibility = PageListSplitter.Visibility = showPages ? Visibility.Visible : Visibility.Collapsed;
        SettingsColumn.Width = new GridLength(showSettings ? 268 : 0);
        SettingsSplitColumn.Width = new GridLength(showSettings ? 6 : 0);
        SettingsPane.Visibility = SettingsSplitter.Visibility = showSettings ? Visibility.Visible : Visibility.Collapsed;
        // Both resizes are queued so they measure the columns after this layout change.
        Dispatcher.BeginInvoke(UpdatePreviewSize);
        Dispatcher.BeginInvoke(FitPageListWidth);
    }
    /// <summary>
    /// Changing a pane directly ends preview focus mode, so the button text resets.
    /// </summary>
    private void PageListToggled(object sender, RoutedEventArgs e) => Guard(() =>
    {
        previewFocused = false;
        FocusPreviewButton.Content = "Focus preview";
        ApplyPaneVisibility();
        SaveUiSettings();
    });
    private void SettingsToggled(object sender, RoutedEventArgs e) => Guard(() =>
    {
        previewFocused = false;
        FocusPreviewButton.Content = "Focus preview";
        ApplyPaneVisibility();
        SaveUiSettings();
    });
    /// <summary>
    /// Opens the labels tab with the sheet preview off and the settings pane forced open, then
    /// focuses the first preview surface if one exists.
    /// </summary>
    private void CropToolsClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        Tabs.SelectedItem = LabelsTab;
        SheetPreviewToggle.IsChecked = false;
        if (SettingsToggle.IsChecked != true) SettingsToggle.IsChecked = true;
        previewFocused = false;
        FocusPreviewButton.Content = "Focus preview";
        ApplyPaneVisibility();
        SaveUiSettings();
        if (previewSurfaces.Count > 0) previewSurfaces.First().Surface.Focus();
        Say("Crop tools and preview are together. Draw a crop, drag inside its frame to move it, or use arrow keys for fine positioning.");
    });
    private void FocusPreviewClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        // The pane states are saved before hiding so "Show panels" can restore them exactly.
        // PageListToggled and SettingsToggled clear previewFocused, so it is set only after both
        // toggles have changed.
        if (!previewFocused)
        {
            pageListBeforeFocus = PageListToggle.IsChecked == true;
            settingsBeforeFocus = SettingsToggle.IsChecked == true;
            PageListToggle.IsChecked = false;
            SettingsToggle.IsChecked = false;
            previewFocused = true;
            FocusPreviewButton.Content = "Show panels";
            Say("Preview focus is on. Use Show panels to restore the label list and crop settings.");
        }
        else
        {
            PageListToggle.IsChecked = pageListBeforeFocus;
            SettingsToggle.IsChecked = settingsBeforeFocus;
            previewFocused = false;
            FocusPreviewButton.Content = "Focus preview";
            Say("Label list and crop panels restored.");
        }
        ApplyPaneVisibility();
        SaveUiSettings();
        UpdatePreviewSize();
    });
    private void MetadataColumnsChanged(object sender, RoutedEventArgs e)
    {
        // The file column and print-record column are always shown or hidden together.
        var visibility = MetadataColumnsToggle.IsChecked ? Visibility.Visible : Visibility.Collapsed;
        PdfFileColumn.Visibility = LabelPrintRecordColumn.Visibility = visibility;
    }
    private void UpdateWorkspaceChrome()
    {
        // Returns while the named elements are not yet built.
        if (ReportBanner is null || Tabs is null) return; // designer and early refresh use the same entry
        ReportBanner.Visibility = Tabs.SelectedItem == OrdersTab ? Visibility.Visible : Visibility.Collapsed;
        if (Tabs.SelectedItem == LabelsTab) Counts.Text = $"PDF library {pages.Count} pages • source {SourcePages().Count} pages / {SelectedDocumentCount()} PDFs";
        else Counts.Text = $"Imported {(Market == Marketplace.Meesho ? "suborders" : "orders")}: {orders.Select(OrderIdentity).Distinct(StringComparer.Ordinal).Count()} • Lines: {orders.Count}";
    }
    private void PreviewZoomChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!ready) return;
        // A zoom change resets the scroll to the top-left corner and saves the choice.
        Guard(() => { UpdatePreviewSize(); PreviewScroll.ScrollToTop(); PreviewScroll.ScrollToLeftEnd(); SaveUiSettings(); });
    }
    private void PreviewViewportChanged(object sender, SizeChangedEventArgs e) { if (ready) UpdatePreviewSize(); }
}
