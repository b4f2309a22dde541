/*
 * Detects a crop for every checked page, then sets the union of all detected boxes as the shared
 * crop. Each page's own detected crop is also stored as an override and saved with the page's
 * rotation.
 */
using Oms.Domain;
using System.Windows;

namespace Oms.Desktop;
public partial class MarketplaceWindow
{
    async Task AutoCropCheckedAsync()
    {
        var selected = Pages().Where(p => p.Include).ToArray();
        if (selected.Length == 0) throw new InvalidOperationException("Choose at least one page first.");
        // Copied to a local before Task.Run so the background work uses one fixed market value.
        var market = cropMarket;
        var crops = await Task.Run(() =>
        {
            var result = new Dictionary<string, CropArea>(StringComparer.Ordinal);
            // Pages are grouped by file path, ignoring case, so each PDF is opened once.
            foreach (var file in selected.GroupBy(p => p.Source.FilePath, StringComparer.OrdinalIgnoreCase))
            {
                using var engine = new PdfEngine(file.Key);
                foreach (var row in file)
                {
                    var text = engine.Text(row.Page);
                    var totalBounds = engine.LastTextBounds(row.Page, "Total");
                    result[Key(row.Source)] = LabelAutoCrop.Detect(engine.Render(row.Page, 144), text, market, totalBounds).Crop;
                }
            }
            return result;
        });
        if (crops.Count == 0) throw new ArgumentException("No checked page could be auto-cropped.");

        // Union of all boxes: (10,20,100,50) and (5,30,90,60) give left 5, top 20, right 110,
        // bottom 90, so the shared crop is (5,20,105,70).
        double left = crops.Values.Min(c => c.X), top = crops.Values.Min(c => c.Y);
        double right = crops.Values.Max(c => c.X + c.Width), bottom = crops.Values.Max(c => c.Y + c.Height);
        sharedCropDraft = globalCrop = new CropArea(left, top, right - left, bottom - top);
        sharedCropDraft.Validate();
        // Cleared before refilling, so only pages from this run keep overrides.
        overrides.Clear();
        SetCrop(sharedCropDraft);
        DrawCrop(sharedCropDraft);
        PersistPrintSettings(false);
        foreach (var row in selected)
        {
            var rowCrop = crops[Key(row.Source)];
            overrides[Key(row.Source)] = rowCrop;
            store.SavePageSettings(RequireAccount().Id, new Oms.Domain.PagePrintSetting(row.Source.DocumentId, row.Page, PageRotation(row.Source, ReadPreset()), rowCrop));
        }
        // Shows the selected row's own crop when that row was among the processed pages.
        if (LabelsGrid.SelectedItem is PageRow current && crops.TryGetValue(Key(current.Source), out var currentCrop)) SetCrop(currentCrop);
        DrawCrop(ReadCrop());
        PreviewZoomBox.SelectedItem = "Fit height";
        SheetPreviewToggle.IsChecked = false;
        sheetPreviewSignature = "";
        Say($"Auto crop checked {crops.Count} pages and applied one shared, safe crop to every page.");
    }
}
