/*
 * Wraps NAPS2 scanning: lists devices as ID/name pairs and scans a device into a temporary PDF.
 * Each call builds and disposes its own ScanningContext, so the ID overload looks the device up in
 * one context and scans it in another.
 */
using NAPS2.Images.Wpf;
using NAPS2.Pdf;
using NAPS2.Scan;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Utils.Helpers;

public class ScannerHelper
{
    public async Task<List<KeyValuePair<string, string>>> GetDevices()
    {
        using var scanningContext = new ScanningContext(new WpfImageContext());
        // The pair's key is the device ID that ScanPdf(string) later matches on.
        return (await new ScanController(scanningContext).GetDeviceList()).Select(x => new KeyValuePair<string, string>(x.ID, x.Name)).ToList();
    }

    public async Task<string?> ScanPdf(string deviceId)
    {
        ScanDevice? device;
        using (var scanningContext = new ScanningContext(new WpfImageContext()))
        {
            // The lookup context is disposed before scanning starts; the device overload creates a
            // fresh one.
            device = (await new ScanController(scanningContext).GetDeviceList()).FirstOrDefault(x => x.ID == deviceId);
        }

        if (device != null)
        {
            return await ScanPdf(device);
        }

        // Null when no listed device has that ID.
        return null;
    }

    public async Task<string?> ScanPdf(ScanDevice device)
    {
        using var scanningContext = new ScanningContext(new WpfImageContext());
        var scanController = new ScanController(scanningContext);

        var options = new ScanOptions
        {
            Device = device,
            UseNativeUI = true
        };

        // Collects every scanned page before export.
        var images = await scanController.Scan(options).ToListAsync();

        if (!images.Any())
        {
            // Null when the scan produced no pages.
            return null;
        }

        var pdfExporter = new PdfExporter(scanningContext);
        // GetTempFileName creates an empty .tmp file, which the PDF then overwrites. The caller
        // receives the path and owns the file.
        string fileName = Path.GetTempFileName();

        await pdfExporter.Export(fileName, images);

        return fileName;
    }
}
