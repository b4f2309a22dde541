/*
 * Lazily builds print-ready labels and streams them into a combined PDF export. Per-label rotation
 * and crop come from the dictionaries by key, falling back to the preset.
 */
using Oms.Domain;

namespace Oms.Desktop;

public partial class MarketplaceWindow
{
    IEnumerable<PreparedLabel> PrepareLabels(LabelPage[] selected, PrintPreset preset, Dictionary<string, int> rotations, Dictionary<string, CropArea> crops)
    {
        PdfEngine? engine = null;
        string? path = null;
        try
        {
            foreach (var label in selected)
            {
                // One engine is reused while consecutive labels share a path (ordinal compare), so
                // grouping labels by file avoids reopening PDFs.
                if (path != label.FilePath)
                {
                    engine?.Dispose();
                    engine = new PdfEngine(label.FilePath);
                    path = label.FilePath;
                }
                var labelPreset = preset with { Rotation = rotations.GetValueOrDefault(Key(label), preset.Rotation) };
                yield return new PreparedLabel(
                    label,
                    PrintLayout.RenderForPrint(engine!, label.Page, labelPreset, crops.GetValueOrDefault(Key(label), preset.Crop)),
                    engine!.Text(label.Page),
                    crops.GetValueOrDefault(Key(label), preset.Crop),
                    labelPreset.Rotation);
            }
        }
        finally { engine?.Dispose(); }
    }

    void ExportCombinedPdf(LabelPage[] selected, PrintPreset preset, string path, Dictionary<string, int> rotations, Dictionary<string, CropArea> crops) =>
        PrintLayout.Export(path, PrepareLabels(selected, preset, rotations, crops), preset);
}
