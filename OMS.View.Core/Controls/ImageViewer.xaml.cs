/*
 * Forwards three dependency properties (source id, source type and image id) to a view model found
 * on the DataContext of the RootContent element, and closes its popup from a close button. Each
 * change callback pushes only the property that changed, through its matching setter on
 * IImageViewerViewModel. If RootContent has no DataContext implementing that interface when a
 * value changes, that value is dropped, and nothing in this class sends it again later.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Shared.Common.Enums.Storage;

namespace OMS.View.Core.Controls;

/// <summary>
/// Interaction logic for ImageViewer.xaml
/// </summary>
public partial class ImageViewer: UserControl
{
    public static readonly DependencyProperty SourceIdProperty = DependencyProperty.Register(
        nameof(SourceId), typeof(long?), typeof(ImageViewer), new PropertyMetadata(default(long?), SourceIdChanged));
    public static readonly DependencyProperty SourceTypeProperty = DependencyProperty.Register(
        nameof(SourceType), typeof(StorageSourceType), typeof(ImageViewer), new PropertyMetadata(default(StorageSourceType), SourceTypeChanged));
    public static readonly DependencyProperty ImageIdProperty = DependencyProperty.Register(
        nameof(ImageId), typeof(long?), typeof(ImageViewer), new PropertyMetadata(default(long?), ImageIdChanged));

    public ImageViewer()
    {
        InitializeComponent();
        // Subscribed after InitializeComponent, because btnClosePopup only exists once the XAML
        // has been loaded.
        btnClosePopup.PreviewMouseUp += BtnClosePopup_PreviewMouseUp;
    }

    private void BtnClosePopup_PreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
        Popup.IsOpen = false;
        // Marking the preview event handled stops the mouse-up from reaching other handlers along
        // the route after the popup closes.
        e.Handled = true;
    }

    public long? SourceId
    {
        get => (long?)GetValue(SourceIdProperty);
        set => SetValue(SourceIdProperty, value);
    }

    public StorageSourceType SourceType
    {
        get => (StorageSourceType)GetValue(SourceTypeProperty);
        set => SetValue(SourceTypeProperty, value);
    }

    public long? ImageId
    {
        get => (long?)GetValue(ImageIdProperty);
        set => SetValue(ImageIdProperty, value);
    }

    /// <summary>
    /// Returns null when RootContent is null or its DataContext is not an IImageViewerViewModel,
    /// and every change callback then skips forwarding.
    /// </summary>
    private IImageViewerViewModel? GetViewModel() =>
        RootContent?.DataContext as IImageViewerViewModel;

    private static void SourceIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Reads the current property value instead of e.NewValue, which gives the same value once
        // the property has changed.
        if (d is ImageViewer viewer)
            viewer.GetViewModel()?.SetSourceId(viewer.SourceId);
    }

    private static void SourceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ImageViewer viewer)
            viewer.GetViewModel()?.SetSourceType(viewer.SourceType);
    }

    private static void ImageIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ImageViewer viewer)
            viewer.GetViewModel()?.SetImageId(viewer.ImageId);
    }

    private void Popup_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Marks every preview mouse-down here as handled, so MouseDown handlers further along the
        // route do not run.
        e.Handled = true;
    }
}
