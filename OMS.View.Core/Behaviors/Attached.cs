/*
 * Declares attached properties that let markup put extra brushes, a command, counter state, layout
 * values and content on a UIElement.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace OMS.View.Core.Behaviors;

public class Attached : DependencyObject
{
	/// <summary>
	/// No metadata or change callback is registered for any property here, so setting a value does
	/// nothing by itself. An unset brush reads as null.
	/// </summary>
	public static readonly DependencyProperty MouseOverBrushProperty =
		DependencyProperty.RegisterAttached("MouseOverBrush", typeof(Brush), typeof(Attached));

	/// <summary>
	/// The UIElement parameter of each Set/Get pair limits where XAML can attach the property,
	/// though the registration itself places no limit on the owner type.
	/// </summary>
	public static void SetMouseOverBrush(UIElement element, Brush value)
	{
		element.SetValue(MouseOverBrushProperty, value);
	}

	public static Brush GetMouseOverBrush(UIElement element)
	{
		return (Brush)element.GetValue(MouseOverBrushProperty);
	}

	public static readonly DependencyProperty PressedBrushProperty =
		DependencyProperty.RegisterAttached("PressedBrush", typeof(Brush), typeof(Attached));

	public static void SetPressedBrush(UIElement element, Brush value)
	{
		element.SetValue(PressedBrushProperty, value);
	}

	public static Brush GetPressedBrush(UIElement element)
	{
		return (Brush)element.GetValue(PressedBrushProperty);
	}

	/// <summary>
	/// An unset command reads as null, so anything invoking it has to check first.
	/// </summary>
	public static readonly DependencyProperty AddCommandProperty =
		DependencyProperty.RegisterAttached("AddCommand", typeof(ICommand), typeof(Attached));

	public static void SetAddCommand(UIElement element, ICommand value)
	{
		element.SetValue(AddCommandProperty, value);
	}

	public static ICommand GetAddCommand(UIElement element)
	{
		return (ICommand)element.GetValue(AddCommandProperty);
	}

	/// <summary>
	/// An unset value reads as Visibility.Visible, the enum's zero value, not Collapsed.
	/// </summary>
	public static readonly DependencyProperty AddButtonVisibilityProperty =
		DependencyProperty.RegisterAttached("AddButtonVisibility", typeof(Visibility), typeof(Attached));

	public static void SetAddButtonVisibility(UIElement element, Visibility value)
	{
		element.SetValue(AddButtonVisibilityProperty, value);
	}

	public static Visibility GetAddButtonVisibility(UIElement element)
	{
		return (Visibility)element.GetValue(AddButtonVisibilityProperty);
	}

	/// <summary>
	/// This is nullable so an absent counter (null, the default) stays distinct from a count of
	/// zero.
	/// </summary>
	public static readonly DependencyProperty CounterProperty =
		DependencyProperty.RegisterAttached("Counter", typeof(int?), typeof(Attached));

	public static void SetCounter(UIElement element, int? value)
	{
		element.SetValue(CounterProperty, value);
	}

	public static int? GetCounter(UIElement element)
	{
		return (int?)element.GetValue(CounterProperty);
	}

	/// <summary>
	/// The flag reads false unless it is set.
	/// </summary>
	public static readonly DependencyProperty CounterAlertProperty =
		DependencyProperty.RegisterAttached("CounterAlert", typeof(bool), typeof(Attached));

	public static void SetCounterAlert(UIElement element, bool value)
	{
		element.SetValue(CounterAlertProperty, value);
	}

	public static bool GetCounterAlert(UIElement element)
	{
		return (bool)element.GetValue(CounterAlertProperty);
	}

	/// <summary>
	/// This is only a stored flag that defaults to false; nothing in this class hides anything when
	/// the count is zero.
	/// </summary>
	public static readonly DependencyProperty HideIfZeroCountProperty =
		DependencyProperty.RegisterAttached("HideIfZeroCount", typeof(bool), typeof(Attached));

	public static void SetHideIfZeroCount(UIElement element, bool value)
	{
		element.SetValue(HideIfZeroCountProperty, value);
	}

	public static bool GetHideIfZeroCount(UIElement element)
	{
		return (bool)element.GetValue(HideIfZeroCountProperty);
	}

	/// <summary>
	/// An unset value reads as default(GridLength), which is Auto with a value of 0.
	/// </summary>
	public static readonly DependencyProperty ColumnWidthProperty =
		DependencyProperty.RegisterAttached("ColumnWidth", typeof(GridLength), typeof(Attached));

	public static void SetColumnWidth(UIElement element, GridLength value)
	{
		element.SetValue(ColumnWidthProperty, value);
	}

	public static GridLength GetColumnWidth(UIElement element)
	{
		return (GridLength)element.GetValue(ColumnWidthProperty);
	}

	/// <summary>
	/// The type is object so any model or element can be attached; the getter returns it uncast.
	/// </summary>
	public static readonly DependencyProperty ContentProperty =
		DependencyProperty.RegisterAttached("Content", typeof(object), typeof(Attached));

	public static void SetContent(UIElement element, object value)
	{
		element.SetValue(ContentProperty, value);
	}

	public static object GetContent(UIElement element)
	{
		return element.GetValue(ContentProperty);
	}

	public static readonly DependencyProperty CornerRadiusProperty =
		DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(Attached));

	public static void SetCornerRadius(UIElement element, CornerRadius value)
	{
		element.SetValue(CornerRadiusProperty, value);
	}

	/// <summary>
	/// Unlike the other getters, this one returns the boxed value as object, so callers cast to
	/// CornerRadius themselves; an unset value is a zero radius on all corners.
	/// </summary>
	public static object GetCornerRadius(UIElement element)
	{
		return element.GetValue(CornerRadiusProperty);
	}

	/// <summary>
	/// The flag defaults to false when it is not set.
	/// </summary>
	public static readonly DependencyProperty IsWatermarkVisibleProperty =
		DependencyProperty.RegisterAttached("IsWatermarkVisible", typeof(bool), typeof(Attached));

	public static void SetIsWatermarkVisible(UIElement element, bool value)
	{
		element.SetValue(IsWatermarkVisibleProperty, value);
	}

	public static bool GetIsWatermarkVisible(UIElement element)
	{
		return (bool)element.GetValue(IsWatermarkVisibleProperty);
	}
}
