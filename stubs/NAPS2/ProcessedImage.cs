// Stand-in for NAPS2 (NAPS2.Sdk / NAPS2.Images.Wpf / NAPS2.Pdf / NAPS2.Ocr / NAPS2.Scan, a scanner SDK not
// served by NuGet). With no scanner attached it finds no devices and scans no pages.
namespace NAPS2.Images;

/// <summary>One scanned page. Only a scan produces pages, and this stand-in scans none.</summary>
public sealed class ProcessedImage
{
    internal ProcessedImage()
    {
    }
}
