/*
 * One attached property, AccessVisibility, whose binding is moved onto the Visibility of a
 * UIElement or DataGridColumn whenever its value changes. If Visibility already has a plain
 * binding, both are joined in a MultiBinding with MultiVisibilityAndConverter; otherwise the
 * access binding alone replaces it. A Visibility MultiBinding that already holds this access
 * binding is left as it is.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using OMS.View.Core.Converters;

namespace OMS.View.Core.Extensions;

public class AccessVisibilityExtension
{
	public static readonly DependencyProperty AccessVisibilityProperty =
		DependencyProperty.RegisterAttached("AccessVisibility", typeof(Visibility), typeof(AccessVisibilityExtension),
			new PropertyMetadata(Visibility.Visible, OnAccessVisibilityBindingChanged));

	public static Visibility GetAccessVisibility(DependencyObject element)
	{
		return (Visibility)element.GetValue(AccessVisibilityProperty);
	}

	public static void SetAccessVisibility(DependencyObject element, Visibility value)
	{
		element.SetValue(AccessVisibilityProperty, value);
	}

	private static void OnAccessVisibilityBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (e.NewValue is not Visibility newValue)
		{
			return;
		}

		var uiElement = d as UIElement;
		var dataGridColumn = d as DataGridColumn;
		// Null when AccessVisibility was set as a plain value; then nothing is rewired.
		var accessVisibilityBindingExpression =
			BindingOperations.GetBindingExpression(d, AccessVisibilityProperty);

		BindingExpression visibilityBindingExpression = null;

		if (dataGridColumn != null)
		{
			visibilityBindingExpression =
				BindingOperations.GetBindingExpression(dataGridColumn, DataGridColumn.VisibilityProperty);
		}
		else if (uiElement != null)
		{
			visibilityBindingExpression =
				BindingOperations.GetBindingExpression(uiElement, UIElement.VisibilityProperty);
		}

		if (accessVisibilityBindingExpression != null)
		{
			// A visibility that is already merged with this access binding is left as it is.
			var mergedBindingExpression = BindingOperations.GetMultiBindingExpression(d,
				dataGridColumn != null ? DataGridColumn.VisibilityProperty : UIElement.VisibilityProperty);
			// Contains compares Binding references, and the MultiBinding reuses the same
			// ParentBinding. So when the source later turns, say, from Collapsed to Visible, the
			// callback finds it and returns. Otherwise GetBindingExpression on Visibility would be
			// null for the MultiBinding, and the else branch would drop the original binding.
			if (mergedBindingExpression != null &&
				mergedBindingExpression.ParentMultiBinding.Bindings.Contains(accessVisibilityBindingExpression.ParentBinding))
			{
				return;
			}

			if (visibilityBindingExpression != null)
			{
				var multiBinding = new MultiBinding
				{
					Converter = new MultiVisibilityAndConverter(),
					Bindings = { visibilityBindingExpression.ParentBinding, accessVisibilityBindingExpression.ParentBinding }
				};

				if (uiElement != null)
				{
					BindingOperations.SetBinding(uiElement, UIElement.VisibilityProperty, multiBinding);
				}
				else if (dataGridColumn != null)
				{
					BindingOperations.SetBinding(dataGridColumn, DataGridColumn.VisibilityProperty, multiBinding);
				}
			}
			else
			{
				// With no earlier Visibility binding, the access binding is placed on Visibility
				// directly, replacing any local value.
				if (uiElement != null)
				{
					BindingOperations.SetBinding(uiElement, UIElement.VisibilityProperty,
						accessVisibilityBindingExpression.ParentBinding);
				}
				else if (dataGridColumn != null)
				{
					BindingOperations.SetBinding(dataGridColumn, DataGridColumn.VisibilityProperty,
						accessVisibilityBindingExpression.ParentBinding);
				}
			}
		}
	}
}
