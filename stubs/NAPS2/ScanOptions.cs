// Stand-in for NAPS2 (NAPS2.Sdk / NAPS2.Images.Wpf / NAPS2.Pdf / NAPS2.Ocr / NAPS2.Scan, a scanner SDK not
// served by NuGet). With no scanner attached it finds no devices and scans no pages.
namespace NAPS2.Scan;

/// <summary>What to scan with and how.</summary>
public class ScanOptions
{
    public ScanDevice? Device { get; set; }

    /// <summary>Show the driver's own scan dialog.</summary>
    public bool UseNativeUI { get; set; }
}
