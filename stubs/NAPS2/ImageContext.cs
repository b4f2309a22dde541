// Stand-in for NAPS2 (NAPS2.Sdk / NAPS2.Images.Wpf / NAPS2.Pdf / NAPS2.Ocr / NAPS2.Scan, a scanner SDK not
// served by NuGet). With no scanner attached it finds no devices and scans no pages.
namespace NAPS2.Images;

/// <summary>The image backend a scanning context works with.</summary>
public abstract class ImageContext
{
}
