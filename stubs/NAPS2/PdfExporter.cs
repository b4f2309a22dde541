// Stand-in for NAPS2 (NAPS2.Sdk / NAPS2.Images.Wpf / NAPS2.Pdf / NAPS2.Ocr / NAPS2.Scan, a scanner SDK not
// served by NuGet). With no scanner attached it finds no devices and scans no pages.
using NAPS2.Images;
using NAPS2.Scan;

namespace NAPS2.Pdf;

/// <summary>Writes scanned pages to a PDF file.</summary>
public class PdfExporter
{
    private readonly ScanningContext _scanningContext;

    public PdfExporter(ScanningContext scanningContext)
    {
        _scanningContext = scanningContext ?? throw new ArgumentNullException(nameof(scanningContext));
    }

    public Task<bool> Export(string path, ICollection<ProcessedImage> images)
    {
        // Pages come only from a scan, and this stand-in scans none; it has no PDF writer.
        throw new NotSupportedException("The NAPS2 stand-in has no PDF writer (it never scans pages).");
    }
}
