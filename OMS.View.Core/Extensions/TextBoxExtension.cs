/*
 * Declares an attached bool flag on UIElements, false by default and without a change callback. It
 * moves no focus itself; styles or code read it through GetIsDummyFocused.
 */
using System.Windows;

namespace OMS.View.Core.Extensions;

public static class TextBoxExtension
{
    public static readonly DependencyProperty IsDummyFocusedProperty =
        DependencyProperty.RegisterAttached("IsDummyFocused", typeof(bool), typeof(TextBoxExtension), 
            new PropertyMetadata(false));

    public static void SetIsDummyFocused(UIElement element, bool value)
    {
        element.SetValue(IsDummyFocusedProperty, value);
    }

    public static bool GetIsDummyFocused(UIElement element)
    {
        return (bool)element.GetValue(IsDummyFocusedProperty);
    }
}
