/*
 * Lets the user choose how label pages are cropped and printed: drawing or moving a crop with the
 * mouse or keys, auto-detecting it, saving and loading print presets, picking paper and printers,
 * then rendering and sending pages to print. Crop state lives in three places: globalCrop is the
 * crop shared by all pages, sharedCropDraft is the frame being edited, and overrides holds crops
 * for single pages keyed by Key(source). All crops are fractions of the page from 0 to 1. While
 * loadingPreset is set, or ready is false, the change handlers skip their work, so filling the
 * controls in code does not trigger them. Prepare renders the ticked pages on a background thread,
 * and PrintClick submits the result and records it.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Oms.Application;
using Oms.Domain;
using Oms.Infrastructure;

namespace Oms.Desktop;

public partial class MarketplaceWindow : Window
{
    private void CropOutsideStart(object sender, MouseButtonEventArgs e) { _ = previewSurfaces.Count; }

    /// <summary>
    /// The pointer is read in PreviewScroll coordinates and translated into the active surface's
    /// coordinates, so a drag past the page edge gives points outside the surface;
    /// UpdateCropFromPoints then clamps those to 0 or 1. For example, a pointer 50 px left of the
    /// surface gives a negative X, which becomes a left edge of 0.
    /// </summary>
    private void CropOutsideMove(object sender, MouseEventArgs e)
    {
        if (!outsideCropCapture || !dragStart.HasValue || e.LeftButton != MouseButtonState.Pressed || activeCropSurface is null) return;
        var end = PreviewScroll.TranslatePoint(e.GetPosition(PreviewScroll), activeCropSurface);
        UpdateCropFromPoints(dragStart.Value, end, activeCropSurface.Width, activeCropSurface.Height);
    }

    private void CropOutsideEnd(object sender, MouseButtonEventArgs e)
    {
        // Returns at once unless an across-the-edge drag is running. Clearing dragStart stops
        // CropMove from drawing once the button is released, and releasing the capture gives the
        // mouse back to the scroll viewer.
        if (!outsideCropCapture) return;
        outsideCropCapture = false;
        dragStart = null;
        PreviewScroll.ReleaseMouseCapture();
        Say("Crop area selected across the page edge.");
        e.Handled = true;
    }

    /// <summary>
    /// Builds a crop from two corners given in any drag direction, divided by the surface size. For
    /// example, start (300,100), end (100,200) on a 400×400 surface gives x .25, y .25, right .75,
    /// bottom .5, so the crop is (.25, .25, .5, .25).
    /// </summary>
    private void UpdateCropFromPoints(Point start, Point end, double width, double height)
    {
        var x = Math.Clamp(Math.Min(start.X, end.X) / width, 0, 1);
        var y = Math.Clamp(Math.Min(start.Y, end.Y) / height, 0, 1);
        var right = Math.Clamp(Math.Max(start.X, end.X) / width, 0, 1);
        var bottom = Math.Clamp(Math.Max(start.Y, end.Y) / height, 0, 1);
        // A selection thinner than 0.001 of the surface, such as a click with no drag, is dropped,
        // and the previous draft stays.
        if (right - x < .001 || bottom - y < .001) return;
        SetCropDraft(new(x, y, right - x, bottom - y));
    }

    /// <summary>
    /// Does one of two things: moves the existing frame when movingCropFrame is set, or stretches a
    /// new rectangle from dragStart.
    /// </summary>
    private void CropMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed || sender is not Grid surface) return;
        var p = e.GetPosition(surface);
        var w = surface.Width;
        var h = surface.Height;
        if (movingCropFrame)
        {
            // The new position is the crop at drag start plus the pointer's offset from
            // cropDragAnchor as a fraction of the surface. The upper bound of 1 minus the width
            // keeps the whole frame on the page. For example, X .2, width .5, dragged 100 px right
            // on a 400 px surface: .2 + .25 = .45, which is under the .5 limit.
            var x = Math.Clamp(
                cropAtDragStart.X + ((p.X - cropDragAnchor.X) / w),
                0,
                1 - cropAtDragStart.Width);
            var y = Math.Clamp(
                cropAtDragStart.Y + ((p.Y - cropDragAnchor.Y) / h),
                0,
                1 - cropAtDragStart.Height);
            // Width and height are copied from the start crop, so moving never resizes the frame.
            SetCropDraft(cropAtDragStart with { X = x, Y = y });
            return;
        }
        if (dragStart is not { } start)
            return;
        UpdateCropFromPoints(start, p, w, h);
    }

    private void CropEnd(object sender, MouseButtonEventArgs e)
    {
        // Saved before the flag is reset, because it picks which status message to show.
        var moved = movingCropFrame;
        dragStart = null;
        movingCropFrame = false;
        activeCropSurface?.ReleaseMouseCapture();
        Say(moved
            ? "Shared crop frame repositioned on all preview pages."
            : "Shared crop selected for all preview pages. Drag inside the orange frame to move it; arrow keys fine-tune it.");
    }

    private void CropKeyDown(object sender, KeyEventArgs e)
    {
        // Only arrow keys act, and only when preview surfaces exist. Other keys are left unhandled
        // so they reach other controls.
        if (e.Key is not (System.Windows.Input.Key.Left or System.Windows.Input.Key.Right or System.Windows.Input.Key.Up or System.Windows.Input.Key.Down)
            || previewSurfaces.Count == 0) return;
        var current = ReadCrop();
        // Each press nudges by 0.001 of the page, or by 0.01 with Shift held. The crop's size
        // stays the same, and the clamp keeps it inside the page.
        var step = Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) ? .01 : .001;
        var newX = e.Key == System.Windows.Input.Key.Left ? -step : e.Key == System.Windows.Input.Key.Right ? step : 0;
        var newY = e.Key == System.Windows.Input.Key.Up ? -step : e.Key == System.Windows.Input.Key.Down ? step : 0;
        var moved = current with
        {
            X = Math.Clamp(current.X + newX,
                0, 1 - current.Width),
            Y = Math.Clamp(current.Y + newY,
                0, 1 - current.Height)
        };
        SetCropDraft(moved);
        e.Handled = true;
    }

    private void AutoCropPageClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        // Throws when no row is selected; the message is meant for the user.
        if (LabelsGrid.SelectedItem is not PageRow r) throw new ArgumentException("Select a PDF page first.");
        using var engine = new PdfEngine(r.Source.FilePath);
        // Detection gets the selected page rendered at 144, its text, the market, and the bounds
        // of the last "Total" text.
        var marketSignal = LabelAutoCrop.Detect(
            engine.Render(r.Page, 144), engine.Text(r.Page), Market, engine.LastTextBounds(r.Page, "Total"));
        var bounds = marketSignal.Crop;
        // The detected crop becomes both the shared crop and the draft. Page overrides are cleared
        // so every page uses it.
        sharedCropDraft = globalCrop = bounds; overrides.Clear(); SetCrop(bounds); DrawCrop(bounds);
        FinishCropApplication(false);
        Say($"Auto crop found the printed label boundary on PDF page {r.Page} and applied the same crop to all pages.");
    });

    private async void AutoCropSelectedClick(object sender, RoutedEventArgs e)
    {
        // Takes every ticked row in the grid, but only the first one is used for detection; the
        // count appears only in the status text.
        var selected = LabelsGrid.Items.Cast<PageRow>().Where(r => r.Include).ToArray();
        if (selected.Length == 0)
        {
            Say("Tick one or more label pages first.");
            return;
        }
        // Market is copied into a local before Task.Run, so the background work does not read the
        // window property.
        var cropMarket = Market;
        Say($"Detecting printed label bounds on {selected.Length} checked PDF pages…");
        await Work(() => Task.Run(() =>
        {
            using var engine = new PdfEngine(selected[0].Source.FilePath);
            var marketSignal = LabelAutoCrop.Detect(
                engine.Render(selected[0].Page, 144), engine.Text(selected[0].Page), cropMarket, engine.LastTextBounds(selected[0].Page, "Total"));
            var bounds = marketSignal.Crop;
            // Crop state and controls are updated through the Dispatcher, because this code runs
            // on a pool thread.
            Dispatcher.Invoke(() =>
            {
                sharedCropDraft = globalCrop = bounds;
                overrides.Clear();
                SetCrop(bounds);
                DrawCrop(bounds);
                FinishCropApplication(false);
                Say($"Auto crop found the printed label boundary on PDF page {selected[0].Page} and applied the same crop to all pages.");
            });
        }));
    }

    /// <summary>
    /// Finds the printed content box of a bitmap. Converting to Bgr32 gives 4 bytes per pixel
    /// (blue, green, red, unused), which is why stride is width × 4 and offsets step by 4.
    /// </summary>
    private static CropArea DetectContentCrop(BitmapSource source)
    {
        var img = source;
        if (img.Format != PixelFormats.Bgr32)
            img = new FormatConvertedBitmap(source, PixelFormats.Bgr32, null, 0);
        var w = img.PixelWidth;
        var h = img.PixelHeight;
        var stride = w * 4;
        var p = new byte[stride * h];
        img.CopyPixels(p, stride, 0);
        // left and top start past the image and right and bottom start at -1, so the first marked
        // pixel sets all four.
        var left = w;
        var top = h;
        var right = -1;
        var bottom = -1;
        for (var y = 0; y < h; y++)
        {
            var row = y * stride;
            for (var x = 0; x < w; x++)
            {
                var i = row + x * 4;
                // Printed artwork is dark, coloured, or anti-aliased.
                if (p[i] < 248 || p[i + 1] < 248 || p[i + 2] < 248)
                {
                    if (x < left) left = x;
                    if (x > right) right = x;
                    if (y < top) top = y;
                    if (y > bottom) bottom = y;
                }
            }
        }
        // A page with no marked pixels yields the full page (0,0,1,1).
        if (right < left || bottom < top)
            return new(0, 0, 1, 1);
        // Keep a tiny guard band.
        var mx = Math.Max(2d, w * .006);
        var my = Math.Max(2d, h * .006);
        // Each edge is widened by the margin but clamped to the image. Right and bottom add 1
        // because they are inclusive pixel indexes.
        var cropX = Math.Max(0, left - mx);
        var cropY = Math.Max(0, top - my);
        var r = Math.Min(w, right + 1 + mx);
        var b = Math.Min(h, bottom + 1 + my);
        // Use the lowest long table rule in the lower half only as a
        // conservative lower clamp.
        var bodyWidth = right - left + 1;
        // The search for a rule covers the lower 55% of the content box. For example, content rows
        // 100 to 900 give 100 + (int)(801 × .45) = 460.
        var tableSearchY = top + (int)((bottom - top + 1) * .45);
        var tableY = -1;
        // Scans upward from the bottom for the first row where at least 52% of the content width
        // is dark (all channels below 150).
        for (var ty = bottom; ty >= tableSearchY; ty--)
        {
            var row = ty * stride;
            var dark = 0;
            for (var tx = left; tx <= right; tx++)
            {
                var i = row + tx * 4;
                if (p[i] < 150 && p[i + 1] < 150 && p[i + 2] < 150)
                    dark++;
            }
            if (dark >= bodyWidth * .52)
            {
                tableY = ty;
                break;
            }
        }
        // tableY stays -1 when no row qualifies, so this test is true only when a row was found.
        // The bottom then shrinks to just under that row, and never grows.
        if (tableY >= tableSearchY)
            b = Math.Min(b, Math.Min(h, tableY + 1 + my));
        // Pixel edges are turned into fractions, and Validate is called before the crop is
        // returned.
        var crop = new CropArea(cropX / w, cropY / h, (r - cropX) / w, (b - cropY) / h);
        crop.Validate();
        return crop;
    }

    private void ResetCropClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        // Resets every crop to the full page and drops all page overrides.
        globalCrop = new(0, 0, 1, 1); sharedCropDraft = globalCrop; overrides.Clear(); SetCrop(globalCrop); DrawCrop(globalCrop);
        FinishCropApplication(false);
        Say("Full-page crop saved for all source labels.");
    });

    private void AllCropClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        // Takes the crop currently in the editor as the shared crop and clears page overrides.
        // SetCrop is not called; the value read is the one already shown.
        globalCrop = ReadCrop(); sharedCropDraft = globalCrop; overrides.Clear(); DrawCrop(globalCrop);
        FinishCropApplication(false);
        Say("Crop saved for all source pages. Preview shows the removed outside area and actual print sheets.");
    });

    private void PageCropClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        if (LabelsGrid.SelectedItem is not PageRow r) throw new ArgumentException("Select a PDF page first.");
        // Stores the crop under Key(r.Source), so it applies to that row's source. The draft then
        // returns to the shared crop, so the frame on the other previews does not show this page's
        // crop.
        overrides[Key(r.Source)] = ReadCrop(); PersistPrintSettings(true);
        sharedCropDraft = globalCrop; DrawCrop(globalCrop);
        FinishCropApplication(true);
        Say($"Crop and rotation saved for page {r.Page}; other pages keep their settings.");
    });

    private PrintPreset ReadPreset()
    {
        // Layout index 0 or below means 1 column × 1 row. Index n means 2 columns and n + 1 rows;
        // for example, index 2 gives 2 × 3.
        var selectedLayout = LayoutBox.SelectedIndex;
        var p = new PrintPreset
        {
            Name = PresetName.Text.Trim(),
            Crop = sharedCropDraft,
            PaperWidthMm = Number(PaperW, "paper width"),
            PaperHeightMm = Number(PaperH, "paper height"),
            MarginMm = Number(MarginBox, "margin"),
            Rotation = (int)(RotationBox.SelectedItem ?? 0),
            Dpi = (int)(DpiBox.SelectedItem ?? 300),
            Copies = checked((int)Number(CopiesBox, "copies")),
            Printer = PrinterBox.SelectedItem?.ToString() ?? "",
            Sort = SortBox.SelectedItem?.ToString() ?? "",
            ActualSize = ActualSizeBox.IsChecked == true,
            Columns = selectedLayout <= 0 ? 1 : 2,
            Rows = selectedLayout <= 0 ? 1 : selectedLayout + 1,
            GapMm = Number(GapBox, "label gap")
        };
        // The checked cast throws on an out-of-range value. This comparison rejects fractions: for
        // example, 2.5 becomes 2, which differs from 2.5.
        if (Number(CopiesBox, "copies") != p.Copies) throw new ArgumentException("Copies must be a whole number.");
        p.Validate(); return p;
    }

    private void LoadPreset(PrintPreset p, bool preservePageCrops = false)
    {
        // While this flag is set, PaperChanged and LayoutChanged skip their work. The finally
        // block clears it even if a control assignment throws.
        loadingPreset = true;
        try
        {
            globalCrop = p.Crop; sharedCropDraft = p.Crop;
            PresetName.Text = p.Name; SetCrop(p.Crop);
            PaperBox.SelectedIndex = PaperPresetIndex(p.PaperWidthMm, p.PaperHeightMm);
            PaperW.Text = p.PaperWidthMm.ToString(CultureInfo.InvariantCulture);
            PaperH.Text = p.PaperHeightMm.ToString(CultureInfo.InvariantCulture);
            MarginBox.Text = p.MarginMm.ToString(CultureInfo.InvariantCulture);
            RotationBox.SelectedItem = p.Rotation; DpiBox.SelectedItem = p.Dpi;
            CopiesBox.Text = p.Copies.ToString();
            // A sort value other than SKU or Courier shows as Default.
            SortBox.SelectedItem = p.Sort is "SKU" or "Courier" ? p.Sort : "Default";
            // The printer list is reloaded before the preset's printer is looked up in it.
            RefreshPrinters(); ActualSizeBox.IsChecked = p.ActualSize;
            // The preset's printer is taken when it is still installed; otherwise the default stays.
            if (PrinterBox.Items.Contains(p.Printer)) PrinterBox.SelectedItem = p.Printer;
            // Reverses ReadPreset's layout mapping. For example, a 2 × 3 preset gives index 2, and
            // a single label gives 0.
            LayoutBox.SelectedIndex = p.LabelsPerSheet > 1 ? p.Rows - 1 : 0;
            GapBox.Text = p.GapMm.ToString(CultureInfo.InvariantCulture);
            // Page overrides are dropped unless the caller asks to keep them.
            if (!preservePageCrops) overrides.Clear();
            DrawCrop(p.Crop);
        }
        finally { loadingPreset = false; }
    }

    private void CropEditorClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        var account = RequireAccount();
        var candidates = LabelsGrid.Items.Cast<PageRow>().ToArray();
        if (candidates.Length == 0) throw new ArgumentException("Import a PDF first.");
        // IndexOf returns -1 when nothing is selected, and Math.Max turns that into the first
        // page.
        var index = Math.Max(0, Array.IndexOf(candidates, LabelsGrid.SelectedItem as PageRow));
        var editor = new CropEditorWindow($"{account.Marketplace} / {account.Name}", candidates.Length, index,
            n =>
            {
                // Each page the editor asks for opens its own engine and renders that page at 100,
                // closing the engine afterwards.
                using var engine = new PdfEngine(candidates[n].Source.FilePath);
                return engine.Render(candidates[n].Page, 100);
            }, overrides.GetValueOrDefault(Key(candidates[index].Source), globalCrop), ReadPreset(),
            () => store.Presets(account.Id), p => store.SavePreset(account.Id, p))
        {
            Owner = this
        };
        var saved = editor.ShowDialog() == true;
        // ready is turned off while PresetBox is reloaded, so PresetChanged does not load a preset
        // on its own. The list is refreshed even when the dialog is cancelled.
        ready = false;
        try { PresetBox.ItemsSource = store.Presets(account.Id); } finally { ready = true; }
        if (!saved || editor.ResultPreset is not { } preset) return;
        var selected = candidates[editor.PageIndex];
        // Apply to all loads the whole preset and clears overrides. Otherwise the preset loads
        // with the current shared crop, overrides are kept, and only the chosen page gets the
        // editor's crop.
        if (editor.ApplyToAll)
        {
            LoadPreset(preset);
        }
        else
        {
            LoadPreset(preset with { Crop = globalCrop }, preservePageCrops: true);
            overrides[Key(selected.Source)] = editor.SelectedCrop;
        }
        LabelsGrid.SelectedItem = selected; LabelsGrid.ScrollIntoView(selected);
        SetCrop(editor.SelectedCrop); DrawCrop(editor.SelectedCrop);
        Say(editor.ApplyToAll
            ? "Crop applied to all pages. Layout is ready for print preview."
            : $"Crop applied only to PDF page {selected.Page}. Layout is ready for print preview.");
    });

    private void LayoutChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!ready || loadingPreset) return;
        // A layout with several labels per sheet forces A4 portrait (index 2, 210 × 297) and turns
        // off actual size.
        if (LayoutBox.SelectedIndex > 0) { PaperBox.SelectedIndex = 2; PaperW.Text = "210"; PaperH.Text = "297"; ActualSizeBox.IsChecked = false; }
        // If the sheet preview is off, it is switched on instead of queuing a preview directly.
        if (SheetPreviewToggle.IsChecked == true) QueueLayoutPreview();
        else SheetPreviewToggle.IsChecked = true;
    }

    private void PresetChanged(object sender, SelectionChangedEventArgs e)
    {
        if (ready && PresetBox.SelectedItem is PrintPreset p) Guard(() => LoadPreset(p));
    }

    private void SavePresetClick(object sender, RoutedEventArgs e) => Guard(() =>
    {
        var account = RequireAccount();
        // The saved crop is taken from ReadCrop, not from the draft.
        var p = ReadPreset() with { Crop = ReadCrop() };
        // Page overrides are copied with an ordinal comparer and restored after the preset becomes
        // the shared crop, so page crops survive saving.
        var pageCrops = new Dictionary<string, CropArea>(overrides, StringComparer.Ordinal);
        store.SavePreset(account.Id, p);
        ready = false;
        try
        {
            PresetBox.ItemsSource = store.Presets(account.Id);
            // First throws if the reloaded list has no preset with the saved name.
            PresetBox.SelectedItem = ((IEnumerable<PrintPreset>)PresetBox.ItemsSource).First(x => x.Name == p.Name);
        }
        finally { ready = true; }
        globalCrop = p.Crop; sharedCropDraft = p.Crop; overrides.Clear();
        foreach (var crop in pageCrops) overrides[crop.Key] = crop.Value;
        if (LabelsGrid.SelectedItem is PageRow selected)
            SetCrop(overrides.GetValueOrDefault(Key(selected.Source), p.Crop));
        DrawCrop(ReadCrop());
        Say($"Saved preset '{p.Name}' for {account.Marketplace} / {account.Name}. Page-specific auto crops remain active for this session.");
    });

    /// <summary>
    /// Chooses 3 × 5 inch label paper (76.2 × 127 mm) instead of 4 × 6 inch (101.6 × 152.4 mm).
    /// </summary>
    private bool FlipkartPaper => Market == Marketplace.Flipkart;

    private void UpdateMarketplacePaperOptions()
    {
        // Returns when the box is not built yet or has fewer than two entries.
        if (PaperBox is null || PaperBox.Items.Count < 2) return;
        if (PaperBox.Items[0] is ComboBoxItem four) four.Content = FlipkartPaper ? "3 × 5 portrait" : "4 × 6 portrait";
        if (PaperBox.Items[1] is ComboBoxItem six) six.Content = FlipkartPaper ? "3 × 5 landscape" : "4 × 6 landscape";
    }

    private void PaperChanged(object sender, SelectionChangedEventArgs e)
    {
        // PaperW is null while the window is still being built, so this returns early.
        if (PaperW is null || loadingPreset) return;
        // Label paper entries follow the open account's marketplace. Update
        // the custom dimensions so Save cannot keep a stale size.
        switch (PaperBox.SelectedIndex)
        {
            // Label sizes follow the marketplace and force the single-label layout. Indexes 2 and
            // 3 are A4 portrait and landscape. Any other index leaves the typed size unchanged.
            case 0: PaperW.Text = FlipkartPaper ? "76.2" : "101.6"; PaperH.Text = FlipkartPaper ? "127" : "152.4"; if (LayoutBox is not null) LayoutBox.SelectedIndex = 0; break;
            case 1: PaperW.Text = FlipkartPaper ? "127" : "152.4"; PaperH.Text = FlipkartPaper ? "76.2" : "101.6"; if (LayoutBox is not null) LayoutBox.SelectedIndex = 0; break;
            case 2: PaperW.Text = "210"; PaperH.Text = "297"; break;
            case 3: PaperW.Text = "297"; PaperH.Text = "210"; break;
        }
        if (!ready || loadingPreset) return;
        if (SheetPreviewToggle.IsChecked == true) QueueLayoutPreview();
        else SheetPreviewToggle.IsChecked = true;
    }

    /// <summary>
    /// Dimensions must match within 0.1 mm. Index 4 means a custom size; for example, 101.6 × 152.4
    /// on Flipkart gives 4.
    /// </summary>
    private int PaperPresetIndex(double width, double height)
    {
        if (FlipkartPaper)
        {
            if (Math.Abs(width - 76.2) < .1 && Math.Abs(height - 127) < .1) return 0;
            if (Math.Abs(width - 127) < .1 && Math.Abs(height - 76.2) < .1) return 1;
        }
        else
        {
            if (Math.Abs(width - 101.6) < .1 && Math.Abs(height - 152.4) < .1) return 0;
            if (Math.Abs(width - 152.4) < .1 && Math.Abs(height - 101.6) < .1) return 1;
        }
        if (Math.Abs(width - 210) < .1 && Math.Abs(height - 297) < .1) return 2;
        if (Math.Abs(width - 297) < .1 && Math.Abs(height - 210) < .1) return 3;
        return 4;
    }

    private void RefreshPrinters()
    {
        try
        {
            using var server = new System.Printing.LocalPrintServer();
            var printers = server.GetPrintQueues().Select(p => p.FullName).ToArray();
            PrinterBox.ItemsSource = printers;
            string? preferred = null;
            // If the default queue cannot be read, no printer is preferred, and the first printer
            // is selected instead.
            try { preferred = System.Printing.LocalPrintServer.GetDefaultPrintQueue().FullName; } catch { }
            PrinterBox.SelectedItem = printers.FirstOrDefault(n => string.Equals(n, preferred, StringComparison.OrdinalIgnoreCase));
            if (PrinterBox.SelectedIndex < 0 && printers.Length > 0) PrinterBox.SelectedIndex = 0;
        }
        catch { PrinterBox.ItemsSource = new[] { "" }; }
    }

    private void PrintersClick(object sender, RoutedEventArgs e) => Guard(RefreshPrinters);

    private async Task<List<PreparedLabel>> Prepare(PrintPreset preset)
    {
        SavePages();
        var selectedPages = LabelsGrid.Items.Cast<PageRow>()
            .Where(p => p.Include && (Market != Marketplace.Amazon || AmazonPageType(p.Source) != "Unknown"))
            .Select(p => p.Value).ToArray();
        if (selectedPages.Length == 0) throw new ArgumentException("Tick label pages to print or export. Only currently filtered pages are included.");
        if (selectedPages.Any(p => string.IsNullOrWhiteSpace(p.Sku) || string.IsNullOrWhiteSpace(p.Courier)))
            Say("This batch includes pages without SKU or courier. They sort last; check the final preview.");
        // Crops and rotations are copied before Task.Run, so the background work uses a copy fixed
        // at this moment.
        var crops = new Dictionary<string, CropArea>(overrides);
        var rotations = new Dictionary<string, int>(pageRotations);
        var sortedPages = SortPrintPages(selectedPages, preset.Sort);
        var result = await Task.Run(() =>
        {
            var list = new List<PreparedLabel>();
            PdfEngine? engine = null;
            var openPath = (string?)null;
            try
            {
                foreach (var page in sortedPages)
                {
                    // A new engine is opened only when the file path changes, so neighbouring
                    // sorted pages from one file share it. The finally block disposes the last
                    // one.
                    if (openPath != page.FilePath) { engine?.Dispose(); engine = new(page.FilePath); openPath = page.FilePath; }
                    var pagePreset = preset with
                    {
                        Rotation = rotations.GetValueOrDefault(Key(page), preset.Rotation)
                    };
                    var bitmap = PrintLayout.RenderForPrint(engine, page.Page, pagePreset,
                        crops.GetValueOrDefault(Key(page), preset.Crop));
                    PrintLayout.Placement(bitmap, preset, 3.7795275590551185, 0);
                    list.Add(new(page, bitmap, engine!.Text(page.Page)));
                }
                return list;
            }
            finally { engine?.Dispose(); }
        });
        return result;
    }

    private async void PrintClick(object sender, RoutedEventArgs e) => await Work(async () =>
    {
        var account = RequireAccount();
        var preset = ReadPreset(); var labels = await Prepare(preset); string printed;
        // Only a failed submit is recorded as Print failed and shown to the user; this path
        // returns without throwing.
        try
        {
            printed = PrintPreviewWindow.SubmitDirect(labels, preset, false);
        }
        catch (Exception ex)
        {
            store.AddHistory(account.Id, "Print failed", labels.Count, ex.Message);
            var message = $"Could not submit the print job to '{preset.Printer}'. Check the selected printer and its Windows queue.\n\n{ex.Message}";
            Say(message);
            MessageBox.Show(this, message, "Print failed", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        // Failures here come after Windows has the job. They are wrapped in a message telling the
        // user the job was sent, so they check the printer before submitting again.
        try
        {
            store.RecordLabelOutput(account.Id, labels.Select(label => label.Source), "Print submitted", preset.Copies, printed);
            store.AddHistory(account.Id, "Print submitted", labels.Count, printed);
            RefreshOutputTracking();
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException("Windows received the print job, but OMS could not save its record. Check the printer before submitting again.", ex);
        }
        Say($"Windows accepted the print job: {printed}. Check the selected printer's queue and confirm the physical output.");
    });
}
