/*
 * Defines an attached string property, MoveFocusColumnName, with a null default, plus the static
 * Get and Set accessors that XAML uses to read and assign it on any element.
 */
#region

using System.Windows;

#endregion

namespace OMS.Controls.Behaviors;

public static class DxMoveFocusBehaviorHelper
{
	public static readonly DependencyProperty MoveFocusColumnNameProperty = DependencyProperty.RegisterAttached(
	"MoveFocusColumnName", typeof(string), typeof(DxMoveFocusBehaviorHelper), new PropertyMetadata(null));

	public static void SetMoveFocusColumnName(DependencyObject element, string value)
    {
        element.SetValue(MoveFocusColumnNameProperty, value);
    }

    public static string GetMoveFocusColumnName(DependencyObject element)
    {
        return (string)element.GetValue(MoveFocusColumnNameProperty);
    }
}
