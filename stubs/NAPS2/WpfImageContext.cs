// Stand-in for NAPS2 (NAPS2.Sdk / NAPS2.Images.Wpf / NAPS2.Pdf / NAPS2.Ocr / NAPS2.Scan, a scanner SDK not
// served by NuGet). With no scanner attached it finds no devices and scans no pages.
using NAPS2.Images;

namespace NAPS2.Images.Wpf;

/// <summary>Image backend for WPF callers.</summary>
public class WpfImageContext : ImageContext
{
}
