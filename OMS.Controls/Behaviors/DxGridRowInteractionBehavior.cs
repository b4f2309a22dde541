using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using Microsoft.Xaml.Behaviors;
using OMS.View.Core.Extensions;

namespace OMS.Controls.Behaviors;

/// <summary>
/// Reports which grid row the user touches or focuses to the <see cref="RowInteractionCommand"/>
/// command (its parameter being the affected row object, or <see langword="null"/> when no row
/// is involved).
/// </summary>
public class DxGridRowInteractionBehavior : Behavior<GridControl>
{
	#region Dependency Properties

	public static readonly DependencyProperty RowInteractionCommandProperty = DependencyProperty.Register(
		nameof(RowInteractionCommand),
		typeof(ICommand),
		typeof(DxGridRowInteractionBehavior),
		new PropertyMetadata(null)
	);

	public ICommand? RowInteractionCommand
	{
		get => (ICommand?) GetValue(RowInteractionCommandProperty);
		set => SetValue(RowInteractionCommandProperty, value);
	}

	#endregion

	#region Behavior

	protected override void OnAttached()
	{
		// Weak handlers keep the grid from holding this behavior alive through its Loaded and
		// Unloaded events.
		WeakEventManager<GridControl, RoutedEventArgs>
			.AddHandler(AssociatedObject, nameof(FrameworkElement.Loaded), OnLoaded);
		WeakEventManager<GridControl, RoutedEventArgs>
			.AddHandler(AssociatedObject, nameof(FrameworkElement.Unloaded), OnUnloaded);
	}

	protected override void OnDetaching()
	{
		WeakEventManager<GridControl, RoutedEventArgs>
			.RemoveHandler(AssociatedObject, nameof(FrameworkElement.Loaded), OnLoaded);
		WeakEventManager<GridControl, RoutedEventArgs>
			.RemoveHandler(AssociatedObject, nameof(FrameworkElement.Unloaded), OnUnloaded);
		// The Unloaded handler may never have run, so release the view hooks here as well.
		Unhook();
	}

	#endregion

	#region Event Handling

	private TableView? _tableView;

	private void OnLoaded(Object sender, RoutedEventArgs e)
	{
		if (AssociatedObject.View is not TableView tableView) {
			return;	// Not a table view-based grid - nothing to hook.
		}

		// Loaded can fire more than once for the same grid, and View may have been swapped since,
		// so drop any earlier hooks before attaching to the current view.
		Unhook();

		_tableView = tableView;
		WeakEventManager<TableView, MouseButtonEventArgs>
			.AddHandler(_tableView, nameof(UIElement.PreviewMouseLeftButtonDown), OnPreviewMouseLeftButtonDown);
		WeakEventManager<TableView, KeyEventArgs>
			.AddHandler(_tableView, nameof(UIElement.PreviewKeyDown), OnPreviewKeyDown);
		WeakEventManager<TableView, KeyboardFocusChangedEventArgs>
			.AddHandler(_tableView, nameof(UIElement.PreviewLostKeyboardFocus), OnPreviewLostKeyboardFocus);
	}

	private void OnUnloaded(Object sender, RoutedEventArgs e)
	{
		Unhook();
	}

	private void Unhook()
	{
		if (_tableView is null) {
			return;
		}

		WeakEventManager<TableView, MouseButtonEventArgs>
			.RemoveHandler(_tableView, nameof(UIElement.PreviewMouseLeftButtonDown), OnPreviewMouseLeftButtonDown);
		WeakEventManager<TableView, KeyEventArgs>
			.RemoveHandler(_tableView, nameof(UIElement.PreviewKeyDown), OnPreviewKeyDown);
		WeakEventManager<TableView, KeyboardFocusChangedEventArgs>
			.RemoveHandler(_tableView, nameof(UIElement.PreviewLostKeyboardFocus), OnPreviewLostKeyboardFocus);

		_tableView = null;
	}

	/// <summary>
	/// The user has pressed the left mouse button — report the row under it if any.
	/// </summary>
	private void OnPreviewMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
	{
		// Hit-testing uses the position relative to the view, so a click on a header, group row,
		// or empty space counts as "not on a row" and reports null.
		TableViewHitInfo hitInfo = _tableView!.CalcHitInfo(e.GetPosition(_tableView));
		// Negative handles (for example, group rows or the new-item row) are not data rows, so
		// they are treated as off-row.
		Boolean onRow = (hitInfo.HitTest == TableViewHitTest.Row || hitInfo.HitTest == TableViewHitTest.RowCell)
			&& hitInfo.RowHandle >= 0;

		// The click landed outside a row's data area, so we commit the editor opened on it first.
		if (! onRow) {
			CommitOpenEditor();
		}

		Object? row = onRow ? AssociatedObject.GetRow(hitInfo.RowHandle) : null;
		Report(row);
	}

	/// <summary>
	/// The user has navigated with the keyboard — report the (new) focused row if any.
	/// </summary>
	private void OnPreviewKeyDown(Object sender, KeyEventArgs e)
	{
		// Only these keys move the focused cell; other keys such as typing or Enter are left to
		// the grid and report nothing.
		Boolean navigationKey = e.Key is
			Key.Up or Key.Down or Key.Left or Key.Right or
			Key.PageUp or Key.PageDown or Key.Home or Key.End;
		if (! navigationKey) {
			return;
		}

		// The user intends to move off any open editor, so we commit it first.
		CommitOpenEditor();

		// The focused row updates just after this event, so we report it once the move is applied.
		Dispatcher.BeginInvoke(
			DispatcherPriority.Input,
			new Action(() => Report(FocusedRow()))
		);
	}

	/// <summary>
	/// The grid is losing keyboard focus — unless the focus moves to an element within the grid,
	/// any open editor is committed and the focused row is reported.
	/// </summary>
	private void OnPreviewLostKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
	{
		// Focus stays within the grid - nothing to report.
		if (e.NewFocus is DependencyObject newFocus && IsInsideGrid(newFocus)) {
			return;
		}

		// The editor shouldn't stay open now that keyboard focus is lost.
		CommitOpenEditor();

		Report(FocusedRow());
	}

	/// <summary>
	/// Tells whether a given element lives within this grid.
	/// </summary>
	private Boolean IsInsideGrid(DependencyObject element)
	{
		// The grid itself is checked separately because FindParent looks only at ancestors.
		return element == AssociatedObject || element.FindParent<GridControl>() == AssociatedObject;
	}

	/// <summary>
	/// The row holding the grid's focused row handle (or <see langword="null"/>).
	/// </summary>
	private Object? FocusedRow()
	{
		// A missing view yields -1, which is treated like "no focused row".
		Int32 rowHandle = _tableView?.FocusedRowHandle ?? -1;
		return rowHandle < 0
			? null
			: AssociatedObject.GetRow(rowHandle);
	}

	/// <summary>
	/// Commits whatever is in the editor currently open on the grid (posting the value and closing
	/// the editor).
	/// </summary>
	private void CommitOpenEditor()
	{
		// Posting comes before committing so the editor's pending text reaches the row before
		// editing ends.
		_tableView?.PostEditor();
		_tableView?.CommitEditing();
	}

	/// <summary>
	/// Passes the interacted row to the command when it can execute.
	/// </summary>
	private void Report(Object? row)
	{
		// CanExecute gets the same row, which may be null, so the command can reject reports with
		// no row.
		if (RowInteractionCommand is { } command
		 && command.CanExecute(row)) {
			command.Execute(row);
		}
	}

	#endregion
}
