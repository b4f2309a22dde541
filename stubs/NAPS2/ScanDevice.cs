// Stand-in for NAPS2 (NAPS2.Sdk / NAPS2.Images.Wpf / NAPS2.Pdf / NAPS2.Ocr / NAPS2.Scan, a scanner SDK not
// served by NuGet). With no scanner attached it finds no devices and scans no pages.
namespace NAPS2.Scan;

/// <summary>A scanner as the driver lists it.</summary>
public class ScanDevice
{
    public ScanDevice(string id, string name)
    {
        ID = id;
        Name = name;
    }

    public string ID { get; }

    public string Name { get; }
}
