/*
 * Adds spreadsheet-style keyboard navigation to a DevExpress grid whose editors are tagged with
 * the NavigationColumn attached property. Once the grid has loaded, the behavior listens to
 * PreviewKeyDown on its TableView. Arrow keys and Tab (alone or with Shift) find the tagged editor
 * that holds focus and push its value to the binding source. If validation then fails, focus does
 * not move. Left, Right and Tab step through ColumnOrder, Tab wraps to the other end on the next
 * or previous row, and Up and Down keep the column and change the row; the matching editor in the
 * new position is then focused and its text selected.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Microsoft.Xaml.Behaviors;
using OMS.View.Core.Extensions;
using OMS.ViewModels.BoxLabel.Enums;
using TextBox = System.Windows.Controls.TextBox;

namespace OMS.UserControls.BoxLabel
{
	public class BoxLabelGridNavigationBehavior : Behavior<GridControl>
	{
		/// <summary>
		/// Set on Loaded and cleared on detach; it is null when the grid's view is not a TableView,
		/// and then no keys are handled.
		/// </summary>
		private TableView _tableView;

		/// <summary>
		/// Set on editor elements to name their navigation column; elements where it is null are
		/// never navigation sources or targets.
		/// </summary>
		public static readonly DependencyProperty NavigationColumnProperty = DependencyProperty.RegisterAttached(
			"NavigationColumn",
			typeof(BoxLabelGridNavigationColumn?),
			typeof(BoxLabelGridNavigationBehavior),
			new PropertyMetadata(null));

		public static void SetNavigationColumn(DependencyObject element, BoxLabelGridNavigationColumn? value)
		{
			element.SetValue(NavigationColumnProperty, value);
		}

		public static BoxLabelGridNavigationColumn? GetNavigationColumn(DependencyObject element)
		{
			return (BoxLabelGridNavigationColumn?)element.GetValue(NavigationColumnProperty);
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			// The view is read on Loaded rather than here, so the key handler is attached to
			// whatever View the grid has at that point.
			AssociatedObject.Loaded += OnLoaded;
		}

		protected override void OnDetaching()
		{
			AssociatedObject.Loaded -= OnLoaded;

			if (_tableView != null)
			{
				_tableView.PreviewKeyDown -= OnPreviewKeyDown;
				_tableView = null;
			}

			base.OnDetaching();
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			_tableView = AssociatedObject.View as TableView;

			if (_tableView != null)
			{
				_tableView.PreviewKeyDown += OnPreviewKeyDown;
			}
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			bool isTabKey = e.Key == Key.Tab;

			if (isTabKey)
			{
				// Tab is handled only with no modifier or with Shift alone; combinations such as
				// Ctrl+Tab fall through to the default handling.
				if (Keyboard.Modifiers != ModifierKeys.None && Keyboard.Modifiers != ModifierKeys.Shift)
				{
					return;
				}
			}
			else if (Keyboard.Modifiers != ModifierKeys.None)
			{
				return;
			}

			if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Tab)
			{
				return;
			}

			var editorContext = FindCurrentEditor();

			if (editorContext == null)
			{
				return;
			}

			var (editor, column) = editorContext.Value;
			int currentIndex = Array.IndexOf(ColumnOrder, column);
			bool isVerticalKey = e.Key == Key.Up || e.Key == Key.Down;
			bool isLeftMove = e.Key == Key.Left || (isTabKey && Keyboard.Modifiers == ModifierKeys.Shift);
			bool isRightByArrow = e.Key == Key.Right;
			bool isRightByTab = isTabKey && Keyboard.Modifiers == ModifierKeys.None;

			if (!isVerticalKey && !isTabKey)
			{
				var textEditor = editor as TextBox;

				if (textEditor != null)
				{
					// The caret is taken as the end of the selection. For example, in "12" with
					// the caret at 2 and nothing selected, Right leaves the cell; with the caret
					// at 1, Right only moves the caret.
					int caretPosition = textEditor.SelectionStart + textEditor.SelectionLength;

					if (isRightByArrow && caretPosition < textEditor.Text.Length)
					{
						return;
					}

					// Left stays inside the text while the selection starts past position 0.
					if (isLeftMove && textEditor.SelectionStart > 0)
					{
						return;
					}
				}
			}

			// The value is committed before the check below so that binding validation errors show
			// up before focus moves.
			CommitSourceEditor(editor);

			if (System.Windows.Controls.Validation.GetHasError(editor))
			{
				// The key is swallowed so that focus stays in the invalid editor.
				e.Handled = true;
				return;
			}

			bool shouldMoveRow = false;
			bool moveRowNext = e.Key == Key.Down;
			BoxLabelGridNavigationColumn targetColumnValue;

			if (isVerticalKey)
			{
				targetColumnValue = column;
				shouldMoveRow = true;
				moveRowNext = e.Key == Key.Down;
			}
			else
			{
				int targetColumnIndex = isRightByArrow || isRightByTab
					? currentIndex + 1
					: currentIndex - 1;

				// For example, Right in Reference (index 2) gives 3, which is out of range, so the
				// arrow stops there. Tab from the same cell wraps to DefaultQtyPerBox on the next
				// row, and Shift+Tab from DefaultQtyPerBox goes to Reference on the previous row.
				if (targetColumnIndex < 0 || targetColumnIndex >= ColumnOrder.Length)
				{
					if (!isTabKey)
					{
						e.Handled = true;
						return;
					}

					targetColumnValue = isRightByTab
						? ColumnOrder[0]
						: ColumnOrder[^1];
					shouldMoveRow = true;
					moveRowNext = isRightByTab;
				}
				else
				{
					targetColumnValue = ColumnOrder[targetColumnIndex];
				}
			}

			// Marking the key handled here stops the grid's own arrow and Tab handling from moving
			// focus as well.
			e.Handled = true;

			if (shouldMoveRow)
			{
				if (moveRowNext)
				{
					GridCommands.MoveNextRow.Execute(AssociatedObject, null);
				}
				else
				{
					GridCommands.MovePrevRow.Execute(AssociatedObject, null);
				}
			}

			// Grid columns are matched by Name through ColumnGridName; if no column matches, the
			// current column stays as it is and only editor focus moves.
			var targetColumn = AssociatedObject.Columns.FirstOrDefault(c => c.Name == ColumnGridName(targetColumnValue));

			if (targetColumn != null)
			{
				AssociatedObject.CurrentColumn = targetColumn;
			}

			// The row is searched from whatever element holds focus after the row move, falling
			// back to the source editor.
			var rowRoot = FindRowRoot(Keyboard.FocusedElement as FrameworkElement ?? editor);
			var targetEditor = FindEditorByColumn(rowRoot, targetColumnValue);

			if (targetEditor == null)
			{
				return;
			}

			targetEditor.Focus();
			SelectAllIn(targetEditor);
		}

		private static (FrameworkElement Editor, BoxLabelGridNavigationColumn Column)? FindCurrentEditor()
		{
			// The nearest ancestor that carries NavigationColumn counts as the source editor, so
			// focus on an inner part of an editor still resolves to the tagged element.
			for (DependencyObject current = Keyboard.FocusedElement as DependencyObject; current != null; current = VisualTreeHelper.GetParent(current))
			{
				if (current is not FrameworkElement element)
				{
					continue;
				}

				var column = GetNavigationColumn(element);

				if (column.HasValue)
				{
					return (element, column.Value);
				}
			}

			return null;
		}

		private static void CommitSourceEditor(FrameworkElement editor)
		{
			// DevExpress editors push EditValue and plain WPF TextBoxes push Text; any other
			// element type is not committed.
			if (editor is BaseEdit textEdit)
			{
				BindingExpression bindingExpression = BindingOperations.GetBindingExpression(textEdit, BaseEdit.EditValueProperty);
				bindingExpression?.UpdateSource();

				return;
			}

			if (editor is not TextBox legacyTextBox)
			{
				return;
			}

			BindingExpression legacyBindingExpression = BindingOperations.GetBindingExpression(legacyTextBox, TextBox.TextProperty);
			legacyBindingExpression?.UpdateSource();
		}

		/// <summary>
		/// Climbs while each parent has the same DataContext object, returning the highest element
		/// bound to the row item; with no DataContext, the start element itself is returned.
		/// </summary>
		private static FrameworkElement FindRowRoot(FrameworkElement start)
		{
			if (start?.DataContext == null)
			{
				return start;
			}

			object context = start.DataContext;
			FrameworkElement result = start;
			DependencyObject current = start;

			while (true)
			{
				var parent = VisualTreeHelper.GetParent(current) as FrameworkElement;

				if (parent == null || parent.DataContext != context)
				{
					break;
				}

				result = parent;
				current = parent;
			}

			return result;
		}

		private static FrameworkElement FindEditorByColumn(DependencyObject root, BoxLabelGridNavigationColumn column)
		{
			if (root == null)
			{
				return null;
			}

			// An element qualifies only if it is focusable, hit-testable and visible, and the
			// first match in traversal order wins.
			return root.FindVisualChildren<FrameworkElement>(false)
				.FirstOrDefault(x =>
					GetNavigationColumn(x) == column &&
					x.Focusable &&
					x.IsHitTestVisible &&
					x.Visibility == Visibility.Visible);
		}

		private static string ColumnGridName(BoxLabelGridNavigationColumn column)
		{
			// Values not listed here give null.
			return column switch
			{
				BoxLabelGridNavigationColumn.DefaultQtyPerBox => "DefaultQtyPerBoxColumn",
				BoxLabelGridNavigationColumn.NumberOfBoxes => "NumberOfBoxesColumn",
				BoxLabelGridNavigationColumn.Reference => "ReferenceColumn",
				_ => null
			};
		}

		private static void SelectAllIn(FrameworkElement element)
		{
			if (element is TextBox textBox)
			{
				textBox.SelectAll();
				return;
			}

			if (element is TextEdit textEdit)
			{
				textEdit.SelectAll();
			}
		}

		/// <summary>
		/// Left-to-right order used by the arrow keys and Tab; reordering it changes both the step
		/// targets and the Tab wrap targets.
		/// </summary>
		private static readonly BoxLabelGridNavigationColumn[] ColumnOrder = new[]
		{
			BoxLabelGridNavigationColumn.DefaultQtyPerBox,
			BoxLabelGridNavigationColumn.NumberOfBoxes,
			BoxLabelGridNavigationColumn.Reference
		};
	}
}
