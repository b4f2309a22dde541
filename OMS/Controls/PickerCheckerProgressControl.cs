/*
 * Lookless control carrying picker and checker progress for an order: two lists of people, a
 * picked-line count, a verified-line count and one shared total. The values are dependency
 * properties set or bound by a consumer. The static constructor makes WPF apply a style keyed by
 * this type, and its template draws them.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls;

public class PickerCheckerProgressControl : Control
{
    public bool ShowChecker
    {
        get => (bool)GetValue(ShowCheckerProperty);
        set => SetValue(ShowCheckerProperty, value);
    }

    public IList Pickers
    {
        get => (IList)GetValue(PickersProperty);
        set => SetValue(PickersProperty, value);
    }

    public int PickerPickedLineCount
    {
        get => (int)GetValue(PickerPickedLineCountProperty);
        set => SetValue(PickerPickedLineCountProperty, value);
    }

    public IList Checkers
    {
        get => (IList)GetValue(CheckersProperty);
        set => SetValue(CheckersProperty, value);
    }

    public int CheckerVerifiedLineCount
    {
        get => (int)GetValue(CheckerVerifiedLineCountProperty);
        set => SetValue(CheckerVerifiedLineCountProperty, value);
    }

    public int TotalLineCount
    {
        get => (int)GetValue(TotalLineCountProperty);
        set => SetValue(TotalLineCountProperty, value);
    }

    /// <summary>
    /// ShowChecker defaults to false, and Checkers and CheckerVerifiedLineCount are stored whatever
    /// its value.
    /// </summary>
    public static readonly DependencyProperty ShowCheckerProperty =
        DependencyProperty.Register(nameof(ShowChecker), typeof(bool), typeof(PickerCheckerProgressControl),
            new PropertyMetadata(false));

    /// <summary>
    /// Pickers and Checkers are typed IList and default to null, so a template reading them must
    /// handle no list being set.
    /// </summary>
    public static readonly DependencyProperty PickersProperty =
        DependencyProperty.Register(nameof(Pickers), typeof(IList), typeof(PickerCheckerProgressControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty PickerPickedLineCountProperty =
        DependencyProperty.Register(nameof(PickerPickedLineCount), typeof(int), typeof(PickerCheckerProgressControl),
            new PropertyMetadata(0));

    public static readonly DependencyProperty CheckersProperty =
        DependencyProperty.Register(nameof(Checkers), typeof(IList), typeof(PickerCheckerProgressControl),
            new PropertyMetadata(null));

    public static readonly DependencyProperty CheckerVerifiedLineCountProperty =
        DependencyProperty.Register(nameof(CheckerVerifiedLineCount), typeof(int), typeof(PickerCheckerProgressControl),
            new PropertyMetadata(0));

    /// <summary>
    /// One TotalLineCount serves both progress counts. Neither count is checked against it, so
    /// either may exceed it, and it may be 0.
    /// </summary>
    public static readonly DependencyProperty TotalLineCountProperty =
        DependencyProperty.Register(nameof(TotalLineCount), typeof(int), typeof(PickerCheckerProgressControl),
            new PropertyMetadata(0));

    static PickerCheckerProgressControl()
    {
        // Without this override, no template keyed by this type is looked up and the control
        // renders nothing.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PickerCheckerProgressControl), new FrameworkPropertyMetadata(typeof(PickerCheckerProgressControl)));
    }
}
