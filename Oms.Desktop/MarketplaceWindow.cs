/*
 * Covers the label-printing window's assistant launcher, background order-status polling, label
 * rotation, per-page print settings and the sheet preview. Layout and mode changes restart a
 * one-shot timer; its tick calls RenderPreviewSafely, which shows the selected label and rebuilds
 * the sheet preview only when its panel or image list is empty. ShowSheetPreview compares a
 * signature string with sheetPreviewSignature to reuse images, otherwise renders each selected
 * page and lays the composed sheets out as cards. ResizeSheetPreview then sizes those images and,
 * when the view needs much sharper pixels, queues one idle-time rerender. Clearing
 * sheetPreviewSignature is the shared way every path forces a fresh render.
 */
using System.Data;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using Oms.Application;
using Oms.Domain;
using Oms.Desktop.Ai;
using Oms.Infrastructure;

namespace Oms.Desktop;

public partial class MarketplaceWindow : Window
{
    /// <summary>
    /// The single open assistant window, or null; the window's Closed handler resets it so a later
    /// click builds a new one.
    /// </summary>
    private Ai.AiChatWindow? aiChat;

    /// <summary>
    /// Set only while PollBackgroundStatus is awaiting, so turning sync off or closing the window
    /// can cancel the poll in flight.
    /// </summary>
    private CancellationTokenSource? backgroundStatusCancellation;

    /// <summary>
    /// Timer ticks can arrive while an earlier awaited poll is still running; this flag makes those
    /// ticks return at once.
    /// </summary>
    private bool backgroundStatusBusy;
    /// <summary>
    /// Whether the current sheet images show the whole batch, reused when an idle rerender rebuilds
    /// the preview.
    /// </summary>
    private bool sheetPreviewFull;

    /// <summary>
    /// True while an idle-priority rerender is queued, so a run of resize events queues at most
    /// one.
    /// </summary>
    private bool sheetPreviewRerender;
    private const string AssistantOwnerMachine = "WORKSHOP-PC";

    private readonly WorkspaceStore store;
    private readonly OmsDatabase database;
    private bool ready, busy;
    private Point? dragStart;
    private Point cropDragAnchor;
    private bool movingCropFrame, outsideCropCapture;
    private Grid? activeCropSurface;
    private bool previewFocused, pageListBeforeFocus, settingsBeforeFocus;

    private string? loadedAccountId;

    private PortalWindow? activePortal;

    private string? activePortalAccountId;
    private string? pendingFlipkartAutoPrintAccountId;
    private bool loadingPreset;

    private readonly WorkspaceUiSettings uiSettings;

    private FileSystemWatcher? inboxWatcher;

    private int labelIndexDirty;

    private bool includeHistory;

    private int hiddenDuplicatePages, uniqueOrderIds, pagesWithoutOrderId;

    private double pageListWidth;
    private bool pageListUserSized;
    private bool pageListHooked, pageListRefit;

    /// <summary>
    /// Reuses the open assistant window, restoring it when minimized, and only creates one when
    /// none exists.
    /// </summary>
    private void AiChatClick(object sender, RoutedEventArgs e)
    {
        if (aiChat is not null)
        {
            if (aiChat.WindowState == WindowState.Minimized)
                aiChat.WindowState = WindowState.Normal;

            aiChat.Activate();
            return;
        }

        // Runs an existing click handler with this window as sender, so each assistant action
        // follows the same path as its button.
        Action<RoutedEventHandler> click = handler => handler(this, new RoutedEventArgs());
        aiChat = new Ai.AiChatWindow
        {
            Owner = this,
            Actions = new Dictionary<string, (string Label, Action Perform)>
            {
                ["stock"] = ("Open Check saved stock…", () => click(ProcessOrdersClick)),
                ["labels"] = ("Open Preview & crop", () => click(CropToolsClick)),
                ["products"] = ("Open Product master", () => click(ProductsClick)),
                ["import"] = ("Import order report", () => click(ImportOrdersClick)),
                ["backup"] = ("Backup workspace", () => click(BackupClick)),
            },
        };

        aiChat.Closed += (_, _) => aiChat = null;
        aiChat.Show();
    }

    private void RotateLeftClick(object sender, RoutedEventArgs e) => RotateLabels(-90);
    private void RotateRightClick(object sender, RoutedEventArgs e) => RotateLabels(90);

    /// <summary>
    /// Null selection counts as 0, and adding 360 before the modulo keeps the result in 0–359: 0 −
    /// 90 gives 270, and 270 + 90 gives 0. Changing the selection also fires the RotationBox
    /// handler wired in InitializeReleaseFeatures.
    /// </summary>
    private void RotateLabels(int delta) => Guard(() =>
    {
        var current = (int)(RotationBox.SelectedItem ?? 0);
        RotationBox.SelectedItem = (current + delta + 360) % 360;
        Say("Label rotation updated. Review the selected pages before printing.");
    });

    private void BackgroundSyncChanged(object sender, RoutedEventArgs e)
    {
        // Ignored before ready, so setting IsChecked from saved settings during startup does not
        // save the settings again.
        if (!ready) return;

        if (BackgroundSyncToggle.IsChecked != true)
            backgroundStatusCancellation?.Cancel();

        SaveUiSettings();
    }

    private async Task PollBackgroundStatus()
    {
        // Skips the poll when one is already running, the window is busy, sync is off, no account
        // is chosen, or the account has no enabled connection.
        if (backgroundStatusBusy || busy
            || BackgroundSyncToggle.IsChecked != true
            || Account is not { } account) return;

        var connection = store.Connections().FirstOrDefault(
            connection => connection.AccountId == account.Id && connection.Enabled);

        if (connection is null) return;

        backgroundStatusBusy = true;

        // The field is cleared in finally, before this source is disposed at the end of the
        // method, so nothing can cancel it afterwards.
        using var cancellation = new CancellationTokenSource();
        backgroundStatusCancellation = cancellation;

        try
        {
            var changed = await new BackgroundPortalMonitor(this, store).PollAsync(
                account, connection, cancellation.Token);

            // The user may switch accounts during the await, so local lists are reloaded only when
            // the polled account is still selected and rows changed.
            if (changed > 0 && Account?.Id == account.Id)
            {
                orders = store.Orders(account.Id);
                trackedSuborders = store.Suborders(account.Id);
                ApplyOrderFilter();
                UpdateWorkspaceChrome();

                // Rows with a terminal remote status are counted as archived and all others as
                // active.
                ReportSummary.Text = $"Background sync: {orders.Count(o => !OrderLifecycle.IsTerminal(o.RemoteStatus))} active; {orders.Count(o => OrderLifecycle.IsTerminal(o.RemoteStatus))} archived local rows.";
                ReportHint.Text = "Live sync reads your signed-in seller session. PDF label pages are separate from marketplace order counts.";
                Say($"Background status sync updated {changed} rows. No order acceptance, cancellation or print was sent.");
            }
        }
        catch (OperationCanceledException) { }
        finally
        {
            backgroundStatusCancellation = null;
            backgroundStatusBusy = false;
        }
    }

    private void ArchiveFilterChanged(object sender, RoutedEventArgs e)
    {
        if (ready) ApplyOrderFilter();
    }

    /// <summary>
    /// Wires timers and window events once; BackgroundSyncToggle is set from saved settings before
    /// any poll can read it.
    /// </summary>
    private void InitializeReleaseFeatures()
    {
        BackgroundSyncToggle.IsChecked = uiSettings.BackgroundSyncEnabled;

        backgroundStatusTimer.Tick += async (_, _) => await PollBackgroundStatus();
        // Polls once on load rather than waiting for the first timer interval.
        Loaded += async (_, _) =>
        {
            backgroundStatusTimer.Start();
            await PollBackgroundStatus();
        };
        Closed += (_, _) =>
        {
            backgroundStatusTimer.Stop();
            backgroundStatusCancellation?.Cancel();
        };

        RotationBox.SelectionChanged += (_, _) =>
        {
            // Skipped while a preset is loading, so applying a preset does not immediately
            // overwrite saved page settings.
            if (!ready || loadingPreset) return;

            Guard(() =>
            {
                // A new global rotation drops per-page rotations for these pages, so PageRotation
                // falls back to the preset value before it is saved for every page.
                foreach (var row in SourcePages()) pageRotations.Remove(Key(row.Source));
                PersistPrintSettings(false);
                ShowSelectedLabel();
            });
        };

        // Coalesce every layout control into one reliable post-layout preview
        // pass. The timer is stopped on close so a pending render cannot access
        // WPF controls after the window has shut down.
        layoutPreviewTimer.Tick += (_, _) =>
        {
            // Stopping first makes the timer one-shot: each QueueLayoutPreview burst ends in a
            // single render.
            layoutPreviewTimer.Stop();
            if (ready && !busy) RenderPreviewSafely();
        };
        Closed += (_, _) => layoutPreviewTimer.Stop();
    }

    private void PreviewModeChanged(object sender, RoutedEventArgs e)
    {
        if (!ready) return;
        // An empty signature and cleared lists force ShowSheetPreview to rebuild instead of
        // reusing images from the other mode.
        sheetPreviewSignature = "";
        PreviewPagesPanel.Children.Clear();
        previewSurfaces.Clear();
        sheetPreviewImages.Clear();
        QueuePreviewRecovery();
    }

    private void QueuePreviewRecovery()
    {
        if (!ready || Tabs.SelectedItem != LabelsTab) return;
        QueueLayoutPreview();
    }

    private void RenderPreviewSafely()
    {
        if (!ready || busy || Tabs.SelectedItem != LabelsTab) return;
        try
        {
            ShowSelectedLabel();
            // The sheet preview is rebuilt here only when sheet mode is on, at least one page is
            // included and the panel or image list is empty.
            if (SheetPreviewToggle.IsChecked == true
                && LabelsGrid.Items.Cast<PageRow>().Any(p => p.Include)
                && (PreviewPagesPanel.Children.Count == 0
                    || sheetPreviewImages.Count == 0))
            {
                sheetPreviewSignature = "";
                ShowSheetPreview();
            }
        }
        catch (Exception exception)
        {
            // Clearing the signature makes the next attempt render from scratch rather than reuse
            // a failed state.
            sheetPreviewSignature = "";
            PreviewPageInfo.Text = "Preview could not be loaded";
            Say("Preview error: " + exception.Message);
        }
    }

    /// <summary>
    /// Stop then Start restarts the interval, so several changes in quick succession give one tick
    /// after the last of them.
    /// </summary>
    private void QueueLayoutPreview()
    {
        layoutPreviewTimer.Stop();
        layoutPreviewTimer.Start();
    }

    private void PaperDimensionChanged(object sender, TextChangedEventArgs e)
    {
        if (!ready || loadingPreset) return;
        if (SheetPreviewToggle.IsChecked == true) QueueLayoutPreview();
    }

    private void RestorePageSettings()
    {
        // Rotations are rebuilt from the store while existing crop overrides are only added to,
        // never cleared, here.
        pageRotations.Clear();
        if (Account is null) return;
        foreach (var setting in store.PageSettings(Account.Id))
        {
            // Keys are built as document id, colon, page; lookups elsewhere go through Key(...),
            // so the two forms must agree.
            var key = setting.DocumentId + ":" + setting.Page;
            pageRotations[key] = setting.Rotation;
            if (setting.Crop is not null) overrides[key] = setting.Crop;
        }
    }

    /// <summary>
    /// A saved per-page rotation wins; otherwise the preset's rotation applies.
    /// </summary>
    private int PageRotation(LabelPage page, PrintPreset preset) =>
        pageRotations.GetValueOrDefault(Key(page), preset.Rotation);

    private void PersistPrintSettings(bool pageOnly)
    {
        if (Account is null) return;
        var preset = ReadPreset();
        // Whole-set save: stores the preset, then writes its rotation to every source page,
        // keeping each page's own crop override or none.
        if (!pageOnly)
        {
            store.SavePreset(Account.Id, preset);
            foreach (var row in SourcePages())
            {
                pageRotations.Remove(Key(row.Source));
                store.SavePageSettings(Account.Id, new(row.Source.DocumentId,
                    row.Page, preset.Rotation,
                    overrides.GetValueOrDefault(Key(row.Source))));
            }
        }
        else
        {
            // Page-only save touches just the selected row, falling back to the preset crop when
            // the page has no override.
            var page = LabelsGrid.SelectedItem as PageRow;
            if (page is not null)
            {
                var key = Key(page.Source);
                pageRotations[key] = preset.Rotation;
                store.SavePageSettings(Account.Id, new(page.Source.DocumentId,
                    page.Page, preset.Rotation,
                    overrides.GetValueOrDefault(key, preset.Crop)));
            }
        }
        // Forces the next sheet preview to re-render with the new settings.
        sheetPreviewSignature = "";
    }

    private void FinishCropApplication(bool pageOnly)
    {
        PersistPrintSettings(pageOnly);
        PreviewZoomBox.SelectedItem = "Fit height";
        // When sheet mode is on it is switched off; otherwise no toggle change happens, so the
        // single label is shown directly.
        if (SheetPreviewToggle.IsChecked == true)
            SheetPreviewToggle.IsChecked = false;
        else ShowSelectedLabel();
    }

    private void ShowSheetPreview(bool fullBatch = false)
    {
        var selectedPages = LabelsGrid.Items.Cast<PageRow>()
            .Where(p => p.Include).Select(p => p.Value).ToArray();
        // With nothing included, the preview is emptied and the signature reset so a later
        // selection renders anew.
        if (selectedPages.Length == 0)
        {
            PreviewPagesPanel.Children.Clear();
            sheetPreviewImages.Clear();
            previewSurfaces.Clear();
            sheetPreviewSignature = "";
            PreviewPageInfo.Text = "No labels selected";
            return;
        }

        var preset = ReadPreset();
        var ordered = LabelPlanner.Sort(selectedPages, preset.Sort).ToArray();
        var totalSheets = PrintLayout.SheetCount(ordered.Length, preset);
        var current = LabelsGrid.SelectedItem as PageRow;
        var currentIndex = current is null ? 0 : Array.FindIndex(
            ordered, page => Key(page) == Key(current.Source));
        // A selected row not in the list gives index −1, clamped to sheet 0. With 4 labels per
        // sheet, index 9 gives sheet 2, showing sorted pages 8 to 11.
        var currentSheet = Math.Max(0, currentIndex) / preset.LabelsPerSheet;
        if (!fullBatch)
            ordered = ordered.Skip(currentSheet * preset.LabelsPerSheet)
                .Take(preset.LabelsPerSheet).ToArray();

        var dpi = PreviewDpi(preset, fullBatch);
        // Combines the preset, DPI and each page's key, crop and rotation; any change among them
        // yields a new signature and a full render.
        var signature = preset + "|dpi" + dpi + string.Join("|", ordered.Select(
            p => Key(p) + overrides.GetValueOrDefault(Key(p), preset.Crop)
                + PageRotation(p, preset)));
        // Reuse also needs every image still sitting inside a card in the panel, since clearing
        // the panel elsewhere can detach them.
        if (signature == sheetPreviewSignature && sheetPreviewImages.Count > 0
            && PreviewPagesPanel.Children.Count == sheetPreviewImages.Count
            && sheetPreviewImages.All(image =>
                image.Parent is StackPanel panel && panel.Parent is Border card
                && PreviewPagesPanel.Children.Contains(card)))
        {
            ResizeSheetPreview();
            return;
        }

        var prepared = new List<PreparedLabel>();
        // Grouping by path, ignoring case, opens each PDF once per render and disposes its engine
        // once that file's pages are done.
        foreach (var group in ordered.GroupBy(
            p => p.FilePath, StringComparer.OrdinalIgnoreCase))
        {
            using var engine = new PdfEngine(group.Key);
            foreach (var page in group)
            {
                // Auto-crop detection runs only for pages with no override, not yet auto-cropped,
                // while the global crop is the full page, using a 96 dpi render.
                if (!overrides.ContainsKey(Key(page))
                    && !autoCroppedPages.Contains(Key(page))
                    && globalCrop == new CropArea(0, 0, 1, 1))
                {
                    var row = LabelsGrid.Items.Cast<PageRow>()
                        .FirstOrDefault(r => Key(r.Source) == Key(page));
                    if (row is not null) EnsureAutoCrop(row, engine,
                        engine.Render(page.Page, 96, null));
                }
                // The with expression copies the preset with the preview DPI and this page's
                // rotation, leaving the stored preset unchanged.
                var bitmap = PrintLayout.RenderForPrint(engine, page.Page,
                    preset with
                    {
                        Dpi = dpi,
                        Rotation = PageRotation(page, preset)
                    },
                    overrides.GetValueOrDefault(Key(page), preset.Crop));
                prepared.Add(new(page, bitmap));
            }
        }

        // Grouping by file changed the order, so pages are mapped back into the sorted order
        // before composing sheets.
        var byPage = prepared.ToDictionary(p => Key(p.Source));
        var sheets = SheetPreviewRenderer.Compose(
            ordered.Select(p => byPage[Key(p)]).ToArray(), preset, dpi);
        sheetPreviewDpi = dpi;
        sheetPreviewFull = fullBatch;

        PreviewPagesPanel.Children.Clear();
        previewSurfaces.Clear();
        sheetPreviewImages.Clear();
        for (var i = 0; i < sheets.Count; i++)
        {
            var image = new Image
            {
                Source = sheets[i],
                Stretch = Stretch.Fill,
                SnapsToDevicePixels = true,
            };
            sheetPreviewImages.Add(image);
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock
            {
                Text = $"Sheet {(fullBatch ? i : currentSheet) + 1} / {totalSheets} • "
                    + $"{preset.Columns} × {preset.Rows}",
                Margin = new(4),
                Foreground = Brushes.SlateGray,
            });
            panel.Children.Add(image);
            PreviewPagesPanel.Children.Add(new Border
            {
                Child = panel,
                Padding = new(6),
                Background = Brushes.White,
                Margin = new(0, 4, 0, 12),
                HorizontalAlignment = HorizontalAlignment.Center,
            });
        }
        sheetPreviewSignature = signature;
        PreviewPageInfo.Text = $"{selectedPages.Length} labels • {totalSheets} print sheets";
        ResizeSheetPreview();
    }

    /// <summary>
    /// Picks a render DPI from the zoom choice and the viewport. For A4 (210 × 297 mm) with a 800
    /// DIP usable height, Fit height gives 565.7 DIPs wide; at 150% display scale that is 848.5
    /// pixels over 8.27 inches, 10.3 after dividing by 82.7, rounded up to 11, so 110 dpi.
    /// </summary>
    private int PreviewDpi(PrintPreset preset, bool fullBatch)
    {
        var zoom = PreviewZoomBox.SelectedItem?.ToString() ?? "Fit height";
        // The 25.4 divisions cancel; this is just paper width over height.
        var paperAspect = preset.PaperWidthMm / 25.4
            / (preset.PaperHeightMm / 25.4);
        var width = Math.Max(180, PreviewScroll.ActualWidth - 42);
        var height = Math.Max(180, PreviewScroll.ActualHeight - 68);
        // Zoom items other than the three Fit modes are read as percentages such as "125%" of the
        // paper's 96 DIP-per-inch width.
        var target = zoom == "Fit page"
            ? Math.Min(width, height * paperAspect)
            : zoom == "Fit height" ? height * paperAspect
            : zoom == "Fit width" ? width
            : (preset.PaperWidthMm / 25.4) * 96
                * double.Parse(zoom.TrimEnd('%'), CultureInfo.InvariantCulture) / 100;
        var scale = VisualTreeHelper.GetDpi(this).DpiScaleX;
        // Rounds up to a multiple of 10 and clamps to 96–300 dpi, or 96–150 for a full batch,
        // which renders many sheets.
        return Math.Clamp((int)Math.Ceiling(target * scale
            / ((preset.PaperWidthMm / 25.4) * 10)) * 10,
            96, fullBatch ? 150 : 300);
    }

    /// <summary>
    /// Resizes at once, then queues a sharper render only when the needed DPI exceeds the current
    /// one by more than 25%: rendered at 110, a need of 140 (over 137.5) triggers it, while
    /// shrinking only rescales.
    /// </summary>
    private void ResizeSheetPreview()
    {
        ResizeSheetPreviewCore();
        if (sheetPreviewRerender || sheetPreviewImages.Count == 0) return;
        try
        {
            if (PreviewDpi(ReadPreset(), sheetPreviewFull)
                > sheetPreviewDpi * 1.25)
            {
                sheetPreviewRerender = true;
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, () =>
                {
                    sheetPreviewRerender = false;
                    sheetPreviewSignature = "";
                    // The signature is cleared so the queued call cannot reuse the lower-DPI
                    // images, and it is skipped if the window became busy meanwhile.
                    if (!busy) Guard(() => ShowSheetPreview(sheetPreviewFull));
                });
            }
        }
        catch (ArgumentException) { }
    }

    private void ResizeSheetPreviewCore()
    {
        var width = Math.Max(180, PreviewScroll.ActualWidth - 42);
        var height = Math.Max(180, PreviewScroll.ActualHeight - 68);
        var zoom = PreviewZoomBox.SelectedItem?.ToString() ?? "Fit height";
        foreach (var image in sheetPreviewImages)
            if (image.Source is BitmapSource source)
            {
                // Size follows the bitmap's own aspect, so the sheet shape is kept whatever the
                // paper preset now says.
                var aspect = (double)source.PixelHeight / source.PixelWidth;
                var target = zoom == "Fit page" ? Math.Min(width, height / aspect)
                    : zoom == "Fit height" ? height / aspect
                    : zoom == "Fit width" ? width
                    : source.PixelWidth * 96 / source.DpiX
                        * double.Parse(zoom.TrimEnd('%'), CultureInfo.InvariantCulture) / 100;
                image.Width = target;
                image.Height = target * aspect;
            }
    }

    /// <summary>
    /// Layout settings live beside the workspace data in the store's data root.
    /// </summary>
    private string UiSettingsPath => Path.Combine(store.DataRoot, "ui-layout.json");
}
