/*
 * Attached properties that restrict a WPF control by access. When AccessVisibility changes, its
 * binding is folded into the element's own Visibility binding: both are joined with
 * MultiVisibilityAndConverter, or the access binding alone is moved onto Visibility if there was
 * none. When RemoveBindingAction turns true while HasAccess is false, a FrameworkElement waits for
 * its first Loaded event. Then its command becomes CheckUserRoleCommand with UserRole as the
 * parameter, and DisableStyle is applied if given. Radio buttons are also unchecked and have their
 * clicks redirected to that command. HasAccess is read only at that moment, so it must be set
 * first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Converters;

namespace OMS.View.Core.Extensions;

public class AccessPricePlanExtension
{
	/// <summary>
	/// Default false, and the callback only fires on a change, so just setting it to true starts
	/// the Loaded-time rewiring. While true, AccessVisibilityPropertyChanged returns without
	/// merging.
	/// </summary>
	public static readonly DependencyProperty RemoveBindingActionProperty =
		DependencyProperty.RegisterAttached("RemoveBindingAction", typeof(bool), typeof(AccessPricePlanExtension),
			new PropertyMetadata(false, OnRemoveBindingActionChanged));

	/// <summary>
	/// Has no callback; changing it after RemoveBindingAction was set has no effect on the
	/// rewiring.
	/// </summary>
	public static readonly DependencyProperty HasAccessProperty =
		DependencyProperty.RegisterAttached("HasAccess", typeof(bool), typeof(AccessPricePlanExtension),
			new PropertyMetadata(false));

	/// <summary>
	/// Passed as the CommandParameter of the rewired control.
	/// </summary>
	public static readonly DependencyProperty UserRoleProperty =
		DependencyProperty.RegisterAttached("UserRole", typeof(UserRoles), typeof(AccessPricePlanExtension),
			new PropertyMetadata(default(UserRoles)));

	/// <summary>
	/// Replaces the control's own command once the element loads.
	/// </summary>
	public static readonly DependencyProperty CheckUserRoleCommandProperty =
		DependencyProperty.RegisterAttached("CheckUserRoleCommand", typeof(ICommand),
			typeof(AccessPricePlanExtension));

	/// <summary>
	/// Default Visible. The callback fires only when the effective value changes, so a binding
	/// whose first value is Visible triggers no merge until it yields another value.
	/// </summary>
	public static readonly DependencyProperty AccessVisibilityProperty =
		DependencyProperty.RegisterAttached("AccessVisibility", typeof(Visibility), typeof(AccessPricePlanExtension),
			new PropertyMetadata(Visibility.Visible, AccessVisibilityPropertyChanged));

	/// <summary>
	/// Optional; when null the control keeps its current style.
	/// </summary>
	public static readonly DependencyProperty DisableStyleProperty =
		DependencyProperty.RegisterAttached("DisableStyle", typeof(Style), typeof(AccessPricePlanExtension));

	public static bool GetRemoveBindingAction(DependencyObject element)
	{
		return (bool)element.GetValue(RemoveBindingActionProperty);
	}

	public static void SetRemoveBindingAction(DependencyObject element, bool value)
	{
		element.SetValue(RemoveBindingActionProperty, value);
	}

	public static bool GetHasAccess(DependencyObject element)
	{
		return (bool)element.GetValue(HasAccessProperty);
	}

	public static void SetHasAccess(DependencyObject element, bool value)
	{
		element.SetValue(HasAccessProperty, value);
	}

	public static UserRoles GetUserRole(DependencyObject element)
	{
		return (UserRoles)element.GetValue(UserRoleProperty);
	}

	public static void SetUserRole(DependencyObject element, UserRoles value)
	{
		element.SetValue(UserRoleProperty, value);
	}

	public static ICommand GetCheckUserRoleCommand(DependencyObject element)
	{
		return (ICommand)element.GetValue(CheckUserRoleCommandProperty);
	}

	public static void SetCheckUserRoleCommand(DependencyObject element, ICommand value)
	{
		element.SetValue(CheckUserRoleCommandProperty, value);
	}

	public static Visibility GetAccessVisibility(DependencyObject element)
	{
		return (Visibility)element.GetValue(AccessVisibilityProperty);
	}

	public static void SetAccessVisibility(DependencyObject element, Visibility value)
	{
		element.SetValue(AccessVisibilityProperty, value);
	}

	public static Style GetDisableStyle(DependencyObject element)
	{
		return (Style)element.GetValue(DisableStyleProperty);
	}

	public static void SetDisableStyle(DependencyObject element, Style value)
	{
		element.SetValue(DisableStyleProperty, value);
	}

	/// <summary>
	/// Reads the binding behind AccessVisibility and the one on the element's Visibility, then puts
	/// a merged or moved binding onto Visibility. A value set without a binding leaves Visibility
	/// untouched.
	/// </summary>
	private static void AccessVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (GetRemoveBindingAction(d))
		{
			return;
		}

		var uiElement = d as UIElement;
		var dataGridColumn = d as DataGridColumn;
		var accessVisibilityBindingExpression =
			BindingOperations.GetBindingExpression(d, AccessVisibilityProperty);

		// A visibility already merged by this extension is kept as it is.
		var visibilityProperty = dataGridColumn != null ? DataGridColumn.VisibilityProperty : UIElement.VisibilityProperty;
		// Without this check, GetBindingExpression would return null for the MultiBinding, and the
		// else branch would replace it with the access binding alone. Any MultiBinding with this
		// converter type counts, not only one built here.
		if (BindingOperations.GetMultiBindingExpression(d, visibilityProperty)?.ParentMultiBinding.Converter is MultiVisibilityAndConverter)
		{
			return;
		}

		BindingExpression visibilityBindingExpression = null;

		// DataGridColumn is not a UIElement, so its own VisibilityProperty is looked up
		// separately.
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
			if (visibilityBindingExpression != null)
			{
				// Both original Binding objects are reused, with the element's own binding listed
				// first; setting this binding replaces the earlier Visibility binding.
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
				// directly, replacing any local Visibility value.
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

	/// <summary>
	/// Subscribes to Loaded only for a FrameworkElement and only when turned on without access.
	/// Turning it off does not undo an earlier subscription or rewiring.
	/// </summary>
	private static void OnRemoveBindingActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (e.NewValue is not bool newValue)
		{
			return;
		}

		var hasAccess = GetHasAccess(d);
		if (newValue && !hasAccess)
		{
			if (d is FrameworkElement element)
			{
				// The work is deferred to the first Loaded event; the handler unsubscribes itself,
				// so it runs once per subscription.
				element.Loaded += ElementOnLoaded;
			}
		}
	}

	private static void ElementOnLoaded(object sender, RoutedEventArgs e)
	{
		var element = (FrameworkElement)sender;
		element.Loaded -= ElementOnLoaded;
		var command = GetCheckUserRoleCommand(element);
		var role = GetUserRole(element);
		var disableStyle = GetDisableStyle(element);
		// RadioButton derives from ButtonBase, so a radio button gets its style and command here
		// and then also passes the RadioButton block below.
		if (element is ButtonBase t)
		{
			if (disableStyle != null)
			{
				t.Style = disableStyle;
			}

			t.Command = command;
			t.CommandParameter = role;
		}
		else if (element is MenuItem menuItem)
		{
			if (disableStyle != null)
			{
				menuItem.Style = disableStyle;
			}

			menuItem.Command = command;
			menuItem.CommandParameter = role;
		}

		if (element is RadioButton radioButton)
		{
			radioButton.Command = command;
			radioButton.CommandParameter = role;
			// The radio button is unchecked before its IsChecked binding is cleared, so later
			// source changes can no longer check it.
			radioButton.IsChecked = false;
			// Presses are taken over by the handler below, so the button never toggles and only
			// runs the command.
			radioButton.PreviewMouseLeftButtonDown += RadioButton_PreviewMouseLeftButtonDown;
			BindingOperations.ClearBinding(radioButton, ToggleButton.IsCheckedProperty);
		}
	}

	/// <summary>
	/// Marking the press handled keeps it from reaching the radio button; the role command runs
	/// instead with the stored UserRole parameter.
	/// </summary>
	private static void RadioButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		e.Handled = true;
		var radioButton = sender as RadioButton;
		radioButton?.Command?.Execute(radioButton.CommandParameter);
	}
}
