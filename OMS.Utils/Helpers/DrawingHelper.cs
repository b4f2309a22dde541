using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OMS.Utils.Helpers;

/// <summary>
/// The system's message icons as WPF images.
/// </summary>
public static class DrawingHelper
{
    /// <summary>
    /// The system's information icon.
    /// </summary>
    public static ImageSource GetInformationImageSource()
    {
        return Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Information.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    }
}
