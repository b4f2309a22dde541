// Stand-in for NAPS2 (NAPS2.Sdk / NAPS2.Images.Wpf / NAPS2.Pdf / NAPS2.Ocr / NAPS2.Scan, a scanner SDK not
// served by NuGet). With no scanner attached it finds no devices and scans no pages.
using NAPS2.Images;

namespace NAPS2.Scan;

/// <summary>Holds the image backend for scanning and exporting; dispose when done.</summary>
public class ScanningContext : IDisposable
{
    public ScanningContext(ImageContext imageContext)
    {
        ImageContext = imageContext ?? throw new ArgumentNullException(nameof(imageContext));
    }

    public ImageContext ImageContext { get; }

    public void Dispose()
    {
    }
}
