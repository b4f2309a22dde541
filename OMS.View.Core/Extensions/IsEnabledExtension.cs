/*
 * Applies an attached access flag to an element by combining it with IsEnabled in a change
 * callback.
 */
using System.Windows;

namespace OMS.View.Core.Extensions;

public class IsEnabledExtension
{
    public static readonly DependencyProperty AccessIsEnabledProperty = DependencyProperty.RegisterAttached(
        "AccessIsEnabled", typeof(bool), typeof(IsEnabledExtension), new PropertyMetadata(true, OnIsEnabledBindingChanged));

    public static bool GetAccessIsEnabled(DependencyObject element)
    {
        return (bool)element.GetValue(AccessIsEnabledProperty);
    }

    public static void SetAccessIsEnabled(DependencyObject element, bool value)
    {
        element.SetValue(AccessIsEnabledProperty, value);
    }

    private static void OnIsEnabledBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is not bool)
        {
            return;
        }

        if (d is UIElement uiElement)
        {
            // This can only clear IsEnabled: false disables the element, while true keeps the
            // current value. The default true raises no callback.
            uiElement.IsEnabled = uiElement.IsEnabled && GetAccessIsEnabled(d);
        }
    }
}
