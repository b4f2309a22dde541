/*
 * Declares attached brush properties for a toggle switch: the track in its off and on states, and
 * the thumb in its off state, set from XAML through the static Get/Set pairs.
 */
using System.Windows;
using System.Windows.Media;

namespace OMS.View.Core.Behaviors;

public class AttachedToggler : DependencyObject
{
	/// <summary>
	/// No metadata is given, so each of these brushes reads as null until it is set.
	/// </summary>
	public static readonly DependencyProperty OffSwitchBrushProperty =
		DependencyProperty.RegisterAttached("OffSwitchBrush", typeof(Brush), typeof(AttachedToggler));

	public static void SetOffSwitchBrush(UIElement element, Brush value)
	{
		element.SetValue(OffSwitchBrushProperty, value);
	}

	public static Brush GetOffSwitchBrush(UIElement element)
	{
		return (Brush)element.GetValue(OffSwitchBrushProperty);
	}

	public static readonly DependencyProperty OnSwitchBrushProperty =
		DependencyProperty.RegisterAttached("OnSwitchBrush", typeof(Brush), typeof(AttachedToggler));

	/// <summary>
	/// The field these use is declared below them; static field initializers still run before the
	/// field is first read, so the order in the file does not matter.
	/// </summary>
	public static void SetOffThumbBrush(UIElement element, Brush value)
	{
		element.SetValue(OffThumbBrushProperty, value);
	}

	public static Brush GetOffThumbBrush(UIElement element)
	{
		return (Brush)element.GetValue(OffThumbBrushProperty);
	}

	public static readonly DependencyProperty OffThumbBrushProperty =
		DependencyProperty.RegisterAttached("OffThumbBrush", typeof(Brush), typeof(AttachedToggler));

	public static void SetOnSwitchBrush(UIElement element, Brush value)
	{
		element.SetValue(OnSwitchBrushProperty, value);
	}

	public static Brush GetOnSwitchBrush(UIElement element)
	{
		return (Brush)element.GetValue(OnSwitchBrushProperty);
	}
}
