/*
 * Shows one product photo in its own resizable window, loading the image straight from an absolute
 * path and scaling it to fit. A bottom-docked Close button sits under an image that fills the rest
 * of the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Oms.Desktop;

/// <summary>
/// Small native lightbox for each embedded product photo.
/// </summary>
public sealed class ProductImagePreviewWindow : Window
{
    public ProductImagePreviewWindow(string path, string title)
    {
        Title = "Product image • " + title;
        Width = 760;
        Height = 760;
        MinWidth = 480;
        MinHeight = 420;
        // CenterOwner only centres the window if the caller sets Owner before showing it.
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        Background = System.Windows.Media.Brushes.White;

        var root = new DockPanel();
        var close = new Button
        {
            Content = "Close",
            Padding = new Thickness(14, 7, 14, 7),
            Margin = new Thickness(10),
            HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
        };
        close.Click += (_, _) => Close();
        // The button is added before the image so that the image, as the last DockPanel child,
        // fills whatever space the button leaves.
        DockPanel.SetDock(close, Dock.Bottom);
        root.Children.Add(close);

        // Any absolute URI form works here, including a file path; a relative path throws when the
        // Uri is built, not when the image is shown.
        var image = new Image
        {
            Source = new BitmapImage(new Uri(path, UriKind.Absolute)),
            Stretch = System.Windows.Media.Stretch.Uniform,
            Margin = new Thickness(18),
        };
        root.Children.Add(image);
        Content = root;
    }
}
