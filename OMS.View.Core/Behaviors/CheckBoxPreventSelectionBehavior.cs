/*
 * Toggles a CheckBox on any mouse button press and marks the press handled, so the bubbling
 * MouseDown does not reach handlers that ignore handled events.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Microsoft.Xaml.Behaviors;

namespace OMS.View.Core.Behaviors;

public class CheckBoxPreventSelectionBehavior : Behavior<CheckBox>
{
	protected override void OnAttached()
	{
		AssociatedObject.PreviewMouseDown += AssociatedObjectOnPreviewMouseDown;
		base.OnAttached();
	}

	protected override void OnDetaching()
	{
		AssociatedObject.PreviewMouseDown -= AssociatedObjectOnPreviewMouseDown;
		base.OnDetaching();
	}

	private void AssociatedObjectOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
	{
		e.Handled = true;
		// SetCurrentValue keeps any binding on IsChecked. Negating a null IsChecked gives null, so
		// an indeterminate box stays indeterminate.
		AssociatedObject.SetCurrentValue(ToggleButton.IsCheckedProperty, !AssociatedObject.IsChecked);
	}
}
