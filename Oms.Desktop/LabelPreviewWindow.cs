/*
 * Shows rendered label pages one at a time in a scrollable, zoomable window. The caller supplies
 * the page count, the starting page, and callbacks that render a page and describe it. Navigation
 * by buttons or PageUp/PageDown reloads the page through the render callback, updates the title
 * and status text, and reapplies the zoom. Zoom is recomputed from the selected mode, the viewport
 * size and the bitmap's pixel size and DPI whenever any of them changes.
 */
namespace Oms.Desktop;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/// <summary>Preview-only zoom. Never mutates PDF pages or invokes the print path.</summary>
public sealed class LabelPreviewWindow : Window
{
    readonly Image image = new() { Stretch = Stretch.Fill, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Top };
    readonly ScrollViewer scroll = new() { HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, CanContentScroll = false };
    /// <summary>
    /// Index 2 makes "Fit height" the default zoom.
    /// </summary>
    readonly ComboBox zoom = new() { ItemsSource = new[] { "Fit page", "Fit width", "Fit height", "100%", "125%", "150%", "200%" }, SelectedIndex = 2, Width = 115, Margin = new(12, 0, 8, 0) };
    readonly TextBlock info = new() { VerticalAlignment = VerticalAlignment.Center, Margin = new(12, 0, 0, 0) };
    readonly Func<int, BitmapSource> render;
    readonly Func<int, string> description;
    readonly int count;
    int index;
    /// <summary>
    /// Lets the caller read which page was showing when the window closed.
    /// </summary>
    public int PageIndex => index;
    public LabelPreviewWindow(int count, int index, Func<int, BitmapSource> render, Func<int, string> description)
    {
        this.count = count; this.index = index; this.render = render; this.description = description;
        Title = "Large label preview"; WindowState = WindowState.Maximized; Width = 1100; Height = 750; WindowStartupLocation = WindowStartupLocation.CenterOwner;
        var root = new DockPanel { Background = new SolidColorBrush(Color.FromRgb(229,234,241)) };
        var bar = new WrapPanel { Background = Brushes.White, Margin = new(0), MinHeight = 44 };
        // Buttons are added to the toolbar in call order. Any exception from their action is shown
        // in a message box rather than escaping the click handler.
        Button Make(string text, Action action)
        {
            var b = new Button { Content = text, Padding = new(14,7,14,7), Margin = new(8,5,0,5) };
            b.Click += (_,_) => { try { action(); } catch (Exception ex) { MessageBox.Show(this, ex.Message, "Label preview"); } };
            bar.Children.Add(b); return b;
        }
        Make("◀ Previous", () => Navigate(-1));
        Make("Next ▶", () => Navigate(1));
        bar.Children.Add(zoom); bar.Children.Add(info); Make("Close preview", Close);
        DockPanel.SetDock(bar, Dock.Top); root.Children.Add(bar);
        image.Margin = new(16);
        scroll.Content = image; root.Children.Add(scroll);
        Content = root;
        zoom.SelectionChanged += (_,_) => ResizeImage();
        scroll.SizeChanged += (_,_) => ResizeImage();
        // The first page is rendered on Loaded, when the scroll viewer has a real size for
        // ResizeImage to use.
        Loaded += (_,_) => LoadPage();
        // PreviewKeyDown is a tunneling event, so paging keys are handled before the ScrollViewer
        // can use them to scroll.
        PreviewKeyDown += (_,e) =>
        {
            if (e.Key == Key.PageDown) { Navigate(1); e.Handled = true; }
            else if (e.Key == Key.PageUp) { Navigate(-1); e.Handled = true; }
            else if (e.Key == Key.Escape) Close();
        };
    }
    /// <summary>
    /// Clamping keeps the index in range; at the last page, Next reloads that same page.
    /// </summary>
    void Navigate(int direction) { index = Math.Clamp(index + direction, 0, count - 1); LoadPage(); }
    void LoadPage()
    {
        // The render callback runs on every navigation; pages are not cached here.
        image.Source = render(index);
        Title = $"Label preview • {index + 1}/{count} • {description(index)}";
        info.Text = $"{index + 1} / {count} • {description(index)}";
        ResizeImage();
        scroll.ScrollToTop();
        scroll.ScrollToLeftEnd();
    }
    void ResizeImage()
    {
        if (image.Source is not BitmapSource source) return;
        // The 48 subtracted covers the image's 16-pixel margin on both sides, plus some room.
        // Neither dimension goes below 180.
        double availableWidth = Math.Max(180, scroll.ActualWidth - 48);
        double availableHeight = Math.Max(180, scroll.ActualHeight - 48);
        double sourceAspect = (double)source.PixelHeight / source.PixelWidth;
        string selected = zoom.SelectedItem?.ToString() ?? "Fit width";
        // Percentages give physical size at 96 units per inch: a 1200-pixel-wide page at 300 dpi
        // is 384 wide at 100% and 576 wide at 150%.
        double width = selected == "Fit page" ? Math.Min(availableWidth, availableHeight / sourceAspect)
            : selected == "Fit height" ? availableHeight / sourceAspect
            : selected == "Fit width" ? availableWidth
            : source.PixelWidth * 96d / source.DpiX * double.Parse(selected.TrimEnd('%'), System.Globalization.CultureInfo.InvariantCulture) / 100d;
        image.Width = width;
        // Height follows the source aspect ratio, so the Fill stretch does not distort the image.
        image.Height = width * sourceAspect;
    }
}
