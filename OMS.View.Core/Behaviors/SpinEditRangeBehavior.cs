/*
 * Hooks EditValueChanging on the attached SpinEdit and checks each incoming int against Min and
 * Max, which default to 0 and 1000. With those defaults, an incoming 1500 is marked handled and
 * 1000 is written to EditValue in its place. An incoming -5 gets 0 the same way.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using Microsoft.Xaml.Behaviors;

namespace OMS.View.Core.Behaviors;

/// <summary>
/// Behavior that clamps a <see cref="SpinEdit"/>'s edit value to the configured
/// <see cref="Min"/> / <see cref="Max"/> range. Values outside the range revert to the nearest endpoint.
/// </summary>
public class SpinEditRangeBehavior : Behavior<SpinEdit>
{
    public static readonly DependencyProperty MinProperty = DependencyProperty.Register(
        "Min",
        typeof(int),
        typeof(SpinEditRangeBehavior),
        new PropertyMetadata(0));

    public static readonly DependencyProperty MaxProperty = DependencyProperty.Register(
        "Max",
        typeof(int),
        typeof(SpinEditRangeBehavior),
        new PropertyMetadata(1000));

    public int Min
    {
        get => (int)GetValue(MinProperty);
        set => SetValue(MinProperty, value);
    }

    public int Max
    {
        get => (int)GetValue(MaxProperty);
        set => SetValue(MaxProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.EditValueChanging += OnEditValueChanging;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.EditValueChanging -= OnEditValueChanging;
        base.OnDetaching();
    }

    private void OnEditValueChanging(object sender, EditValueChangingEventArgs e)
    {
        if (!(sender is SpinEdit spinEdit))
        {
            return;
        }

        // Only boxed int values are checked; a value of any other type, including null, passes
        // through unchanged.
        if (!(e.NewValue is int newValue))
        {
            return;
        }

        // Min is tested first, so a value is compared with Max only when it is not below Min.
        if (newValue < Min)
        {
            e.Handled = true;
            spinEdit.EditValue = Min;
        }
        else if (newValue > Max)
        {
            e.Handled = true;
            spinEdit.EditValue = Max;
        }
    }
}
