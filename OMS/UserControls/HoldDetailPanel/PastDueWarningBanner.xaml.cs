/*
 * Warning banner whose code declares only bindable properties: a visibility flag, headline and
 * message text, whether to offer a details button, and the command that button would run. How
 * these are drawn is left to the control's XAML, so callers drive the banner entirely through
 * bindings or setters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.UserControls.HoldDetailPanel;

public partial class PastDueWarningBanner : UserControl
{
    /// <summary>
    /// Defaults to false, so the flag stays off until a binding or setter supplies true.
    /// </summary>
    public static readonly DependencyProperty IsBannerVisibleProperty =
        DependencyProperty.Register(nameof(IsBannerVisible), typeof(bool), typeof(PastDueWarningBanner),
            new PropertyMetadata(false));

    /// <summary>
    /// Registered without metadata, so the headline is null until set; Message works the same way.
    /// </summary>
    public static readonly DependencyProperty HeadlineProperty =
        DependencyProperty.Register(nameof(Headline), typeof(string), typeof(PastDueWarningBanner));

    public static readonly DependencyProperty MessageProperty =
        DependencyProperty.Register(nameof(Message), typeof(string), typeof(PastDueWarningBanner));

    /// <summary>
    /// Defaults to false, keeping the details option off unless a caller asks for it.
    /// </summary>
    public static readonly DependencyProperty ShowDetailsButtonProperty =
        DependencyProperty.Register(nameof(ShowDetailsButton), typeof(bool), typeof(PastDueWarningBanner),
            new PropertyMetadata(false));

    /// <summary>
    /// No default command, so the value is null until a caller binds one.
    /// </summary>
    public static readonly DependencyProperty ShowDetailsCommandProperty =
        DependencyProperty.Register(nameof(ShowDetailsCommand), typeof(ICommand), typeof(PastDueWarningBanner));

    public PastDueWarningBanner()
    {
        InitializeComponent();
    }

    public bool IsBannerVisible
    {
        get => (bool)GetValue(IsBannerVisibleProperty);
        set => SetValue(IsBannerVisibleProperty, value);
    }

    public string Headline
    {
        get => (string)GetValue(HeadlineProperty);
        set => SetValue(HeadlineProperty, value);
    }

    public string Message
    {
        get => (string)GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public bool ShowDetailsButton
    {
        get => (bool)GetValue(ShowDetailsButtonProperty);
        set => SetValue(ShowDetailsButtonProperty, value);
    }

    public ICommand ShowDetailsCommand
    {
        get => (ICommand)GetValue(ShowDetailsCommandProperty);
        set => SetValue(ShowDetailsCommandProperty, value);
    }
}
