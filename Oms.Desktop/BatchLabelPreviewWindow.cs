/*
 * Shows a maximized, scrollable list of label pages that renders each page image when its list
 * item loads and drops it on unload. The list virtualizes with recycling, so image elements are
 * reused for other pages, and a DataContext change triggers a re-render. Image sizes come from the
 * scroll viewer's size and a shared zoom factor, and are reapplied to every realized image after
 * load, on a window size change, or on a zoom change. Zoom changes through the toolbar buttons or
 * through Ctrl plus the mouse wheel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Oms.Desktop;

public sealed class BatchLabelPreviewWindow : System.Windows.Window
{
    private readonly System.Windows.Controls.ListBox list;
    /// <summary>
    /// Found only after Loaded, because the list's template has built no ScrollViewer before then;
    /// while it is null, Resize uses the window size.
    /// </summary>
    private System.Windows.Controls.ScrollViewer scroll;
    private readonly System.Func<PageRow, System.Windows.Media.Imaging.BitmapSource> render;
    /// <summary>
    /// Scales only the height limit in Resize and is kept between 0.35 and 3.0.
    /// </summary>
    private double zoom = 1.0;

    public BatchLabelPreviewWindow(IReadOnlyList<PageRow> pages, System.Func<PageRow, System.Windows.Media.Imaging.BitmapSource> render)
    {
        this.render = render;
        Title = $"Selected labels preview • {pages.Count} pages"; WindowState = System.Windows.WindowState.Maximized; Width = 1200; Height = 850; MinWidth = 760; MinHeight = 520;
        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        var layout = new System.Windows.Controls.DockPanel { Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(232,237,244)) };
        var bar = new System.Windows.Controls.WrapPanel { Background = System.Windows.Media.Brushes.White, MinHeight = 48 };
        bar.Children.Add(new System.Windows.Controls.TextBlock { Text = $"{pages.Count} checked label pages • scroll to review", VerticalAlignment = System.Windows.VerticalAlignment.Center, Margin = new System.Windows.Thickness(14,0,16,0) });
        // Creates a button, wires its click to action, adds it to the bar and returns it so the
        // caller can adjust it, as the Close button's FontSize is.
        static System.Windows.Controls.Button button(string text, string tip, System.Action action, System.Windows.Controls.WrapPanel bar)
        { var b = new Button { Content = text, ToolTip = tip, FontSize = 16, Padding = new Thickness(12,2,12,2), Margin = new Thickness(3,7,3,7) }; b.Click += (_, _) => action(); bar.Children.Add(b); return b; }
        // The zoom steps are not exact inverses: one step in and one step out gives 1.18 × 0.85 =
        // 1.003.
        button("−", "Zoom out", () => ChangeZoom(0.85), bar); button("+", "Zoom in", () => ChangeZoom(1.18), bar); button("Close", "Close preview", Close, bar).FontSize = 13;
        DockPanel.SetDock(bar, System.Windows.Controls.Dock.Top); layout.Children.Add(bar);
        list = new System.Windows.Controls.ListBox { ItemsSource = pages, BorderThickness = new Thickness(0), Background = System.Windows.Media.Brushes.Transparent, HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch };
        // Logical scrolling with recycling virtualization creates containers only for realized
        // items, so only those items hold rendered bitmaps.
        ScrollViewer.SetCanContentScroll(list, true); VirtualizingPanel.SetIsVirtualizing(list, true); VirtualizingPanel.SetVirtualizationMode(list, VirtualizationMode.Recycling);
        // The item template is a DockPanel with the page title docked at the top and the image
        // filling the rest.
        var template = new System.Windows.FrameworkElementFactory(typeof(DockPanel));
        template.SetValue(FrameworkElement.MarginProperty, new Thickness(12,8,12,8));
        var title = new System.Windows.FrameworkElementFactory(typeof(TextBlock));
        // Binds the row's Page value, so page 3 shows as "PDF page 3".
        title.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Page") { StringFormat = "PDF page {0}" }); title.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
        title.SetValue(FrameworkElement.MarginProperty, new Thickness(4,3,4,6)); title.SetValue(DockPanel.DockProperty, Dock.Top); template.AppendChild(title);
        var image = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.Image));
        image.SetValue(System.Windows.Controls.Image.StretchProperty, System.Windows.Media.Stretch.Uniform);
        image.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
        // Adding the handlers on the factory attaches them to every image the template generates.
        image.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(ImageLoaded));
        image.AddHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(ImageUnloaded));
        template.AppendChild(image);
        list.ItemTemplate = new System.Windows.DataTemplate { VisualTree = template };
        DockPanel.SetDock(list, Dock.Bottom); layout.Children.Add(list); Content = layout;
        PreviewMouseWheel += WheelZoom;
        Loaded += (_, _) => { scroll = FindScrollViewers(list).FirstOrDefault(); UpdateVisibleImages(); };
        SizeChanged += (_, _) => UpdateVisibleImages();
    }
    private void ImageLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        // Removing the handler before adding it stops repeated Loaded events on a recycled image
        // from stacking handlers.
        if (sender is System.Windows.Controls.Image loaded) { loaded.DataContextChanged -= ImageDataContextChanged; loaded.DataContextChanged += ImageDataContextChanged; }
        if (sender is not System.Windows.Controls.Image image || image.DataContext is not PageRow page) return;
        // A render failure leaves that page blank instead of breaking the list.
        try { image.Source = render(page); Resize(image); }
        catch { image.Source = null; }
    }
    private void ImageDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        // Unloaded images are skipped because they render on their next Loaded. ImageLoaded
        // ignores its event arguments, so null is passed.
        if (sender is not System.Windows.Controls.Image image || !image.IsLoaded) return;
        image.Source = null; ImageLoaded(image, null);
    }
    private static void ImageUnloaded(object sender, System.Windows.RoutedEventArgs e)
    { if (sender is System.Windows.Controls.Image image) image.Source = null; }
    private void Resize(System.Windows.Controls.Image image)
    {
        if (image.Source is not System.Windows.Media.Imaging.BitmapSource source) return;
        // Fits the image within a height limit and the available width while keeping its aspect
        // ratio. For an 800 × 1000 viewport at zoom 1 and a 4:6 page, h = 690, w = 930, w / ratio
        // = 1395, so the image is 690 high and 460 wide. Both limits have a floor of 280.
        var ratio = (double)source.PixelWidth / source.PixelHeight;
        var h = Math.Max(280, ((scroll?.ActualHeight ?? ActualHeight) - 110) * zoom);
        var w = Math.Max(280, (scroll?.ActualWidth ?? ActualWidth) - 70);
        var height = Math.Min(h, w / ratio);
        image.Height = height; image.Width = height * ratio;
    }
    private void UpdateVisibleImages()
    { foreach (var image in FindImages(list)) Resize(image); }
    private static IEnumerable<System.Windows.Controls.ScrollViewer> FindScrollViewers(System.Windows.DependencyObject parent)
    {
        for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
        { var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i); if (child is System.Windows.Controls.ScrollViewer viewer) yield return viewer; foreach (var nested in FindScrollViewers(child)) yield return nested; }
    }
    private static IEnumerable<System.Windows.Controls.Image> FindImages(System.Windows.DependencyObject parent)
    {
        for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
        { var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i); if (child is System.Windows.Controls.Image image) yield return image; foreach (var nested in FindImages(child)) yield return nested; }
    }
    /// <summary>
    /// Repeated zoom steps stop at the limits; for example, 2.8 × 1.18 is clamped to 3.0.
    /// </summary>
    private void ChangeZoom(double factor) { zoom = Math.Clamp(zoom * factor, 0.35, 3.0); UpdateVisibleImages(); }
    /// <summary>
    /// Ctrl with the wheel zooms and marks the event handled so the list does not also scroll;
    /// without Ctrl the wheel scrolls as usual.
    /// </summary>
    private void WheelZoom(object sender, System.Windows.Input.MouseWheelEventArgs e)
    { if (System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Control)) { ChangeZoom(e.Delta > 0 ? 1.12 : 0.89); e.Handled = true; } }
}
