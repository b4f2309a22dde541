// Stand-in for NAPS2 (NAPS2.Sdk / NAPS2.Images.Wpf / NAPS2.Pdf / NAPS2.Ocr / NAPS2.Scan, a scanner SDK not
// served by NuGet). With no scanner attached it finds no devices and scans no pages.
using NAPS2.Images;

namespace NAPS2.Scan;

/// <summary>Lists scanners and scans pages from one. No scanner driver is reachable here, so the device
/// list is empty and a scan yields no pages.</summary>
public class ScanController
{
    private readonly ScanningContext _scanningContext;

    public ScanController(ScanningContext scanningContext)
    {
        _scanningContext = scanningContext ?? throw new ArgumentNullException(nameof(scanningContext));
    }

    public Task<List<ScanDevice>> GetDeviceList()
    {
        return Task.FromResult(new List<ScanDevice>());
    }

    public async IAsyncEnumerable<ProcessedImage> Scan(ScanOptions options)
    {
        if (options == null) throw new ArgumentNullException(nameof(options));
        if (options.Device == null) throw new ArgumentException("No device set in the scan options.", nameof(options));
        await Task.CompletedTask;
        yield break;
    }
}
