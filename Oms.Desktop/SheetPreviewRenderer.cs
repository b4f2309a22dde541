/*
 * Builds one preview bitmap per printed sheet, splitting the prepared labels into groups of
 * LabelsPerSheet. Each label's rectangle comes from PrintLayout.Placement, then the image is drawn
 * with an orange outline on a white page. The sheet is drawn in device-independent units from
 * millimetres, then rasterised at the requested dpi.
 */
using Oms.Domain;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Oms.Desktop;

/// <summary>
/// Render exactly the same placements used by the printer driver, immediately before printing.
/// </summary>
public static class SheetPreviewRenderer
{
    public static IReadOnlyList<BitmapSource> Compose(
        IReadOnlyList<PreparedLabel> labels,
        PrintPreset preset,
        int dpi = 72)
    {
        preset.Validate();
        // The dpi range keeps bitmap sizes bounded; at 300 dpi a 210 mm wide page is already 2481
        // pixels.
        if (dpi is < 30 or > 300) throw new ArgumentOutOfRangeException(nameof(dpi));

        var sheets = new List<BitmapSource>();
        // WPF units are 1/96 inch, so one millimetre is 96/25.4 ≈ 3.78 units.
        const double dip = 96.0 / 25.4;
        // Chunk leaves a shorter final page when the label count isn't a multiple of
        // LabelsPerSheet, and an empty label list yields no sheets.
        foreach (var page in labels.Chunk(preset.LabelsPerSheet))
        {
            var visual = new DrawingVisual();
            using (var d = visual.RenderOpen())
            {
                d.DrawRectangle(
                    Brushes.White,
                    null,
                    new Rect(0, 0, preset.PaperWidthMm * dip, preset.PaperHeightMm * dip));
                for (var i = 0; i < page.Length; i++)
                {
                    // The index i restarts at 0 on every sheet, so placement is the slot within
                    // the page, not the label's overall position.
                    var target = PrintLayout.Placement(page[i].Image, preset, dip, i);
                    d.DrawImage(page[i].Image, target);
                    d.DrawRectangle(null, new Pen(Brushes.Orange, 1.5), target);
                }
            }

            // Pixel size is millimetres × dpi / 25.4, rounded up: 210 mm at 72 dpi gives 595.3, so
            // 596 pixels. The bitmap's dpi argument scales the 96-per-inch drawing down to match.
            var bmp = new RenderTargetBitmap(
                (int)Math.Ceiling(preset.PaperWidthMm * dpi / 25.4),
                (int)Math.Ceiling(preset.PaperHeightMm * dpi / 25.4),
                dpi,
                dpi,
                PixelFormats.Pbgra32);
            bmp.Render(visual);
            // Freezing makes the bitmap immutable so it can be used from other threads.
            bmp.Freeze();
            sheets.Add(bmp);
        }
        return sheets;
    }
}
