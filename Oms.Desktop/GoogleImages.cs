using System.Windows.Media.Imaging;

namespace Oms.Desktop;

/// <summary>
/// Size check for product photos served by Google Merchant image links, which the callers expect
/// at a preserved 1600 or 2560 px. Its caller is MarketplaceImageCache.FetchAsync.
/// </summary>
internal static class GoogleImages
{
    /// <summary>The long side of the decoded image in pixels.</summary>
    internal static int Signature(BitmapSource image) => Math.Max(image.PixelWidth, image.PixelHeight);
}
