/*
 * Runs a phone formatter on a TextBox's text when focus leaves it, unless IsDisabled is set. The
 * text at attach time and at each focus gain is remembered. Formatting runs only when the text is
 * non-empty and differs from that remembered text, so tabbing through without editing leaves the
 * text untouched.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using OMS.Shared.Common.Helpers;

namespace OMS.View.Core.Behaviors;

public class TextBoxPhoneFormatterBehavior : Behavior<TextBox>
{
    public static readonly DependencyProperty IsDisabledProperty = DependencyProperty.Register("IsDisabled", typeof(bool), typeof(TextBoxPhoneFormatterBehavior), new PropertyMetadata(false));

    /// <summary>
    /// Text held when focus arrived, or the formatter's last output; equal text on LostFocus means
    /// there is nothing to reformat.
    /// </summary>
    private string _lastFormattedValue;

    public bool IsDisabled
    {
        get
        {
            return (bool)GetValue(IsDisabledProperty);
        }

        set
        {
            SetValue(IsDisabledProperty, value);
        }
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.GotFocus += AssociatedObject_GotFocus;
        AssociatedObject.LostFocus += AssociatedObject_LostFocus;
        _lastFormattedValue = AssociatedObject.Text;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
        AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
    }

    private void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
    {
        _lastFormattedValue = AssociatedObject.Text;
    }

    private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
    {
        if (!IsDisabled && !string.IsNullOrEmpty(AssociatedObject.Text))
        {
            string oldValue = AssociatedObject.Text;
            if (!string.Equals(oldValue, _lastFormattedValue))
            {
                // Whatever TryFormatPhone returns replaces the text, so its handling of input it
                // cannot format decides what the user sees.
                string newValue = PhoneFormatterHelper.TryFormatPhone(oldValue);
                AssociatedObject.Text = newValue;
                _lastFormattedValue = newValue;
            }
        }
    }
}
