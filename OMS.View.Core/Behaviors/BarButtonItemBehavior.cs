/*
 * Lets a bar button item in a grid column's context menu pin that column. Setting the Fixed
 * attached property hooks the item's click, and the click copies the attached value into the
 * column's Fixed setting.
 */
using System.Windows;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

using Microsoft.Xaml.Behaviors;

namespace OMS.View.Core.Behaviors;

public class BarButtonItemBehavior : Behavior<BarButtonItem>
{
	public static readonly DependencyProperty FixedProperty = DependencyProperty.RegisterAttached("Fixed", typeof(FixedStyle?), typeof(BarButtonItemBehavior), new PropertyMetadata(OnFixedChanged));

	public static FixedStyle? GetFixed(BarButtonItem item)
	{
		return (FixedStyle?)item.GetValue(FixedProperty);
	}

	public static void SetFixed(BarButtonItem item, FixedStyle? value)
	{
		item.SetValue(FixedProperty, value);
	}

	private static void OnFixedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is not BarButtonItem item)
		{
			return;
		}

		// Removing the handler before adding it keeps one handler per item, so changing Fixed
		// repeatedly never makes a click run twice.
		item.ItemClick -= BarButton_ItemClick;
		item.ItemClick += BarButton_ItemClick;
	}

	private static void BarButton_ItemClick(object sender, ItemClickEventArgs e)
	{
		if (sender is not BarButtonItem item)
		{
			return;
		}

		// A click outside a grid column menu has no column to change and is ignored.
		if (GridPopupMenuBase.GetGridMenuInfo(e.Item) is not GridColumnMenuInfo info)
		{
			return;
		}

		// A null Fixed value unpins the column through FixedStyle.None.
		info.Column.Fixed = GetFixed(item) ?? FixedStyle.None;
	}
}
