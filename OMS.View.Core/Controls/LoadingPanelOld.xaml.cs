/*
 * An older loading control that spins a Canvas by running an endless 8-second rotation from 0 to
 * 360 degrees. It finds that Canvas as the Visual of the VisualBrush filling a child Rectangle
 * named "Rect". Setup waits for the first Loaded event, which builds the animation and storyboard
 * and then calls CheckAnimation. After that, each IsLoading change calls CheckAnimation to start
 * or stop the spin. Before Loaded, _storyboard is null, so CheckAnimation returns without doing
 * anything.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using OMS.Resources;
using OMS.View.Core.Extensions;

namespace OMS.View.Core.Controls;

/// <summary>
/// Interaction logic for LoadingPanelOld.xaml
/// </summary>
public partial class LoadingPanelOld : UserControl
{
    private Storyboard? _storyboard;
    private Canvas? _canvas;
    private DoubleAnimation? _animation;
    /// <summary>
    /// Set once the storyboard has first begun, so Stop is only called after BeginStoryboard has
    /// run on the canvas.
    /// </summary>
    private bool _storyBoardWasEnabled;

    public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(nameof(IsLoading), typeof(bool), typeof(LoadingPanelOld), new UIPropertyMetadata(false, IsLoadingChangedCallback));
    /// <summary>
    /// Defaults to the localised loading text from the resource Dictionary.
    /// </summary>
    public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(nameof(Message), typeof(string), typeof(LoadingPanelOld), new UIPropertyMetadata(Dictionary.m_loading));
    public static readonly DependencyProperty UseWhiteSpinnerProperty = DependencyProperty.Register(nameof(UseWhiteSpinner), typeof(bool), typeof(LoadingPanelOld), new PropertyMetadata(false));

    public LoadingPanelOld()
    {
        InitializeComponent();

        Loaded += LoadingPanelOld_Loaded!;
    }

    public bool IsLoading
    {
        get => (bool) GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public string Message
    {
        get => (string) GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public bool UseWhiteSpinner
    {
        get => (bool)GetValue(UseWhiteSpinnerProperty);
        set => SetValue(UseWhiteSpinnerProperty, value);
    }

    private void LoadingPanelOld_Loaded(object sender, RoutedEventArgs args)
    {
        // Unsubscribes at once, so a later Loaded event, for example after the control is
        // re-parented, does not rebuild the storyboard.
        Loaded -= LoadingPanelOld_Loaded!;
        Initialize();
    }

    private void Initialize()
    {
        InitCanvas();

        _animation = new DoubleAnimation(0.0, 360.0, new Duration(TimeSpan.FromSeconds(8.0))) {
            RepeatBehavior = RepeatBehavior.Forever
        };
        // The path resolves only if the canvas's RenderTransform is a RotateTransform. The
        // storyboard has no explicit target, so it animates whichever element BeginStoryboard is
        // called on.
        Storyboard.SetTargetProperty(_animation, new PropertyPath("(Canvas.RenderTransform).(RotateTransform.Angle)"));
        _storyboard = new Storyboard();
        _storyboard.Children.Add(_animation);
        CheckAnimation();
    }

    private void InitCanvas()
    {
        // The canvas is cached, so the lookup repeats only until it succeeds. If "Rect" or its
        // brush is missing, _canvas stays null.
        if (_canvas is not null) return;
        var rect = this.FindChild("Rect") as Rectangle;
        _canvas = (rect?.Fill as VisualBrush)?.Visual as Canvas;
    }

    private void CheckAnimation()
    {
        InitCanvas();
        if (_storyboard == null || _canvas == null) return;
        // The storyboard begins as controllable (the third argument true), which lets Stop act on
        // it later. Compose hands off to any running animation instead of replacing it abruptly.
        if (IsLoading)
        {
            if (_storyBoardWasEnabled)
            {
                _canvas.BeginStoryboard(_storyboard, HandoffBehavior.Compose, true);
                return;
            }
            _canvas.BeginStoryboard(_storyboard, HandoffBehavior.Compose, true);
            _storyBoardWasEnabled = true;
        }
        else
        {
            // Stop is skipped when the storyboard never began, since there is nothing running on
            // the canvas to stop.
            if (_storyBoardWasEnabled)
                _storyboard.Stop(_canvas);
        }
    }

    /// <summary>
    /// The as-cast makes the callback do nothing for objects that are not LoadingPanelOld.
    /// </summary>
    private static void IsLoadingChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
        (d as LoadingPanelOld)?.CheckAnimation();
}
