/*
 * Hides a DevExpress grid's columns at first, then shows them according to their IsVisible
 * attached value once the grid has loaded. OnAttached hooks Loaded and queues HideInitialColumns
 * at Loaded priority, which hides every column not marked SkipLazyLoad. The Loaded handler unhooks
 * itself, waits 100 ms and then sets each column's Visible from IsVisible, skipped columns
 * included. Changing IsVisible on a column later sets Visible straight away.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using DevExpress.Xpf.Grid;

using Microsoft.Xaml.Behaviors;

namespace OMS.Controls.Behaviors;
public class LazyLoadColumnsBehavior : Behavior<GridControl>
{
	/// <summary>
	/// Defaults to true, so columns that never set the property become visible after the delay.
	/// </summary>
	public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached(
	"IsVisible", typeof(bool), typeof(LazyLoadColumnsBehavior), new PropertyMetadata(true, OnIsVisibleChanged));

	public static readonly DependencyProperty SkipLazyLoadProperty = DependencyProperty.RegisterAttached(
	"SkipLazyLoad", typeof(bool), typeof(LazyLoadColumnsBehavior), new PropertyMetadata(false));

	public static bool GetIsVisible(DependencyObject obj) => (bool)obj.GetValue(IsVisibleProperty);

	public static void SetIsVisible(DependencyObject obj, bool value) => obj.SetValue(IsVisibleProperty, value);

	public static bool GetSkipLazyLoad(DependencyObject obj) => (bool)obj.GetValue(SkipLazyLoadProperty);

	public static void SetSkipLazyLoad(DependencyObject obj, bool value) => obj.SetValue(SkipLazyLoadProperty, value);


	protected override async void OnAttached()
	{
		base.OnAttached();

		if (AssociatedObject is null) return;
		AssociatedObject.Loaded += OnGridControlLoaded;

		await AssociatedObject.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, HideInitialColumns);
	}

	private void HideInitialColumns()
	{
		if (AssociatedObject?.Columns is null) return;
		foreach(var column in AssociatedObject.Columns)
		{
			if (!GetSkipLazyLoad(column))
				column.Visible = false;
		}
	}

	private static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is GridColumn column) column.Visible = (bool)e.NewValue;
	}

	private async void OnGridControlLoaded(object sender, RoutedEventArgs e)
	{
		if (AssociatedObject?.Columns is null) return;
		// Unhooking before the delay means a later Loaded, such as after the grid is re-parented,
		// does not reveal the columns again.
		AssociatedObject.Loaded -= OnGridControlLoaded;

		await Task.Delay(100);

		foreach (var column in AssociatedObject.Columns)
		{
			var shouldBeVisible = GetIsVisible(column);
			column.Visible = shouldBeVisible;
		}
	}

	protected override void OnDetaching()
	{
		base.OnDetaching();

		if (AssociatedObject is not null) AssociatedObject.Loaded -= OnGridControlLoaded;
	}
}
