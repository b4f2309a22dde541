/*
 * A loading overlay whose IsLoading property switches a child Border named PART_Border between the
 * visual states "Active" and "Inactive". The brush, opacity, loader style and message properties
 * are plain dependency properties for the XAML to bind. OnApplyTemplate fills in any brush or
 * style still null from theme resources, or with a white background. IsLoading defaults to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using OMS.View.Core.Extensions;

namespace OMS.View.Core.Controls;

/// <summary>
/// Interaction logic for LoadingPanel.xaml
/// </summary>
public partial class LoadingPanel: UserControl
{
    /// <summary>
    /// The change callback only runs when the value actually changes, so the default of true does
    /// not itself move the border to "Active"; the border keeps whatever state its XAML gives it
    /// until IsLoading changes.
    /// </summary>
    public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
        nameof(IsLoading), typeof(bool), typeof(LoadingPanel), new PropertyMetadata(true, OnIsLoadingChanged));
    public static readonly DependencyProperty LoaderBrushProperty = DependencyProperty.Register(
        nameof(LoaderBrush), typeof(SolidColorBrush), typeof(LoadingPanel), new UIPropertyMetadata());
    public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register(
        nameof(BackgroundBrush), typeof(SolidColorBrush), typeof(LoadingPanel), new UIPropertyMetadata());
    /// <summary>
    /// The background is drawn at 0.4 opacity unless the caller sets another value.
    /// </summary>
    public static readonly DependencyProperty BackgroundOpacityProperty = DependencyProperty.Register(
        nameof(BackgroundOpacity), typeof(double), typeof(LoadingPanel), new UIPropertyMetadata(0.4d));
    public static readonly DependencyProperty LoaderStyleProperty = DependencyProperty.Register(
        nameof(LoaderStyle), typeof(Style), typeof(LoadingPanel), new UIPropertyMetadata());
    /// <summary>
    /// No default is given, so LoadingMessage reads as null until it is set, even though its type
    /// is non-nullable.
    /// </summary>
    public static readonly DependencyProperty LoadingMessageProperty = DependencyProperty.Register(
        nameof(LoadingMessage), typeof(string), typeof(LoadingPanel), new UIPropertyMetadata());

    public LoadingPanel()
    {
        InitializeComponent();
    }

    public bool IsLoading
    {
        get => (bool)GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public SolidColorBrush? LoaderBrush
    {
        get => (SolidColorBrush?)GetValue(LoaderBrushProperty);
        set => SetValue(LoaderBrushProperty, value);
    }

    public SolidColorBrush? BackgroundBrush
    {
        get => (SolidColorBrush?)GetValue(BackgroundBrushProperty);
        set => SetValue(BackgroundBrushProperty, value);
    }

    public double BackgroundOpacity
    {
        get => (double)GetValue(BackgroundOpacityProperty);
        set => SetValue(BackgroundOpacityProperty, value);
    }

    public Style? LoaderStyle
    {
        get => (Style?)GetValue(LoaderStyleProperty);
        set => SetValue(LoaderStyleProperty, value);
    }

    public string LoadingMessage
    {
        get => (string)GetValue(LoadingMessageProperty);
        set => SetValue(LoadingMessageProperty, value);
    }

    private static void OnIsLoadingChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
        // If PART_Border cannot be found yet, the change is ignored and is not applied again
        // later.
        if (((LoadingPanel)o).FindChild("PART_Border") is not Border border)
            return;
        // The final argument false makes the state switch jump at once, without running
        // transitions.
        if (!(bool)e.NewValue)
            VisualStateManager.GoToElementState(border, "Inactive", false);
        else
            VisualStateManager.GoToElementState(border, "Active", false);
    }
    
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Only values that are still null are filled, so brushes and styles set by callers or
        // styles are kept. FindResource throws if the key cannot be found, and the cast throws if
        // the resource is not a SolidColorBrush.
        if (LoaderBrush == null)
            LoaderBrush = (SolidColorBrush)FindResource("ThemePrimaryBrush");
        if (BackgroundBrush == null)
            BackgroundBrush = new SolidColorBrush(Colors.White);
        if (LoaderStyle == null)
            LoaderStyle = (Style)FindResource("LoadingIndicatorWaveStyle");
    }
}
