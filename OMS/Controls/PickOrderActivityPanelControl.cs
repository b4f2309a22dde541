/*
 * Lookless control that carries the data for one pick-order activity panel: title, assigned users,
 * start and end times, running state, elapsed time, line and quantity progress, and optional
 * breakdown content. It holds no logic of its own. Each value is a dependency property that a
 * caller sets or binds. The static constructor points the default style key at this type, so WPF
 * looks up a style and template keyed by it, and that template does all the rendering. No property
 * here is derived from another, so keeping them consistent is up to whoever sets them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using OMS.View;

namespace OMS.Controls;

public class PickOrderActivityPanelControl : Control
{
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string UserNamesText
    {
        get => (string)GetValue(UserNamesTextProperty);
        set => SetValue(UserNamesTextProperty, value);
    }

    public bool IsAssigned
    {
        get => (bool)GetValue(IsAssignedProperty);
        set => SetValue(IsAssignedProperty, value);
    }

    public DateTime? StartTime
    {
        get => (DateTime?)GetValue(StartTimeProperty);
        set => SetValue(StartTimeProperty, value);
    }

    public DateTime? EndTime
    {
        get => (DateTime?)GetValue(EndTimeProperty);
        set => SetValue(EndTimeProperty, value);
    }

    public bool IsRunning
    {
        get => (bool)GetValue(IsRunningProperty);
        set => SetValue(IsRunningProperty, value);
    }

    public TimeSpan? Elapsed
    {
        get => (TimeSpan?)GetValue(ElapsedProperty);
        set => SetValue(ElapsedProperty, value);
    }

    public int LinesDone
    {
        get => (int)GetValue(LinesDoneProperty);
        set => SetValue(LinesDoneProperty, value);
    }

    public int LinesTotal
    {
        get => (int)GetValue(LinesTotalProperty);
        set => SetValue(LinesTotalProperty, value);
    }

    public decimal QtyDone
    {
        get => (decimal)GetValue(QtyDoneProperty);
        set => SetValue(QtyDoneProperty, value);
    }

    public decimal QtyTotal
    {
        get => (decimal)GetValue(QtyTotalProperty);
        set => SetValue(QtyTotalProperty, value);
    }

    public decimal QtyTextDone
    {
        get => (decimal)GetValue(QtyTextDoneProperty);
        set => SetValue(QtyTextDoneProperty, value);
    }

    public bool ShowQtyBar
    {
        get => (bool)GetValue(ShowQtyBarProperty);
        set => SetValue(ShowQtyBarProperty, value);
    }

    public object BreakdownContent
    {
        get => GetValue(BreakdownContentProperty);
        set => SetValue(BreakdownContentProperty, value);
    }

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(string.Empty));

    /// <summary>
    /// UserNamesText defaults to null while Title defaults to string.Empty, so anything reading the
    /// two sees different unset values.
    /// </summary>
    public static readonly DependencyProperty UserNamesTextProperty =
        DependencyProperty.Register(nameof(UserNamesText), typeof(string), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty IsAssignedProperty =
        DependencyProperty.Register(nameof(IsAssigned), typeof(bool), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(false));

    /// <summary>
    /// StartTime and EndTime are nullable and default to null, so an unset time reaches the
    /// template as null rather than DateTime.MinValue.
    /// </summary>
    public static readonly DependencyProperty StartTimeProperty =
        DependencyProperty.Register(nameof(StartTime), typeof(DateTime?), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty EndTimeProperty =
        DependencyProperty.Register(nameof(EndTime), typeof(DateTime?), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(null));

    /// <summary>
    /// IsRunning and Elapsed are not computed from StartTime and EndTime here, so the caller must
    /// keep them in step, for example by updating Elapsed itself while running.
    /// </summary>
    public static readonly DependencyProperty IsRunningProperty =
        DependencyProperty.Register(nameof(IsRunning), typeof(bool), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(false));

    public static readonly DependencyProperty ElapsedProperty =
        DependencyProperty.Register(nameof(Elapsed), typeof(TimeSpan?), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(null));

    /// <summary>
    /// Done and total counts default to 0 and are never compared, so nothing stops LinesDone from
    /// exceeding LinesTotal, and a total of 0 is accepted.
    /// </summary>
    public static readonly DependencyProperty LinesDoneProperty =
        DependencyProperty.Register(nameof(LinesDone), typeof(int), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(0));

    public static readonly DependencyProperty LinesTotalProperty =
        DependencyProperty.Register(nameof(LinesTotal), typeof(int), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(0));

    public static readonly DependencyProperty QtyDoneProperty =
        DependencyProperty.Register(nameof(QtyDone), typeof(decimal), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(0m));

    public static readonly DependencyProperty QtyTotalProperty =
        DependencyProperty.Register(nameof(QtyTotal), typeof(decimal), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(0m));

    /// <summary>
    /// QtyTextDone is a separate decimal from QtyDone with no link between them, so setting one
    /// leaves the other unchanged.
    /// </summary>
    public static readonly DependencyProperty QtyTextDoneProperty =
        DependencyProperty.Register(nameof(QtyTextDone), typeof(decimal), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(0m));

    /// <summary>
    /// ShowQtyBar is the only flag in this control that defaults to true.
    /// </summary>
    public static readonly DependencyProperty ShowQtyBarProperty =
        DependencyProperty.Register(nameof(ShowQtyBar), typeof(bool), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(true));

    /// <summary>
    /// Typed as object, so any element or data item can be passed, and how it appears depends on
    /// the template.
    /// </summary>
    public static readonly DependencyProperty BreakdownContentProperty =
        DependencyProperty.Register(nameof(BreakdownContent), typeof(object), typeof(PickOrderActivityPanelControl),
            new PropertyMetadata(null));

    static PickOrderActivityPanelControl()
    {
        // Without this override the control keeps Control's default style key, finds no template
        // for this type and renders nothing.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PickOrderActivityPanelControl), new FrameworkPropertyMetadata(typeof(PickOrderActivityPanelControl)));
    }
}
