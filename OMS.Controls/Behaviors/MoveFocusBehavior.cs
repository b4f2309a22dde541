/*
 * Lets the Up and Down arrow keys in a DataGrid's text boxes move focus to the text box in the
 * same column of the previous or next row. Once the grid is loaded, each time its item container
 * generator reports ContainersGenerated, Attach hooks PreviewKeyDown on every TextBox under the
 * grid. It removes the handler before adding it, so no box is hooked twice. The key handler walks
 * rows in the arrow's direction, skips hidden and group footer rows, and focuses the first row
 * whose cell holds a visible, focusable, hit-testable TextBox.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Groups;

using Microsoft.Xaml.Behaviors;

namespace OMS.Controls.Behaviors;
public class MoveFocusBehavior : Behavior<DataGrid>
{
	protected override void OnAttached()
	{
		AssociatedObject.Loaded += AssociatedObjectOnLoaded;
	}

	private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs e)
	{
		AssociatedObject.ItemContainerGenerator.StatusChanged += ItemContainerGeneratorOnStatusChanged;
	}

	private void ItemContainerGeneratorOnStatusChanged(object sender, EventArgs e)
	{
		if (AssociatedObject.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
			Attach();
	}


	private void Attach()
	{
		var textBoxes = AssociatedObject.FindVisualChildren<TextBox>();

		foreach (var textBox in textBoxes)
		{
            textBox.PreviewKeyDown -= OnPreviewKeyDown;
            textBox.PreviewKeyDown += OnPreviewKeyDown;
        }

	}

	private async void OnPreviewKeyDown(object sender, KeyEventArgs e)
	{
		if (e.OriginalSource is TextBox textbox)
		{
			// Arrow keys pressed with any modifier, and keys pressed while a parent AutoComplete
			// has its dropdown open, are left to the control.
			if ((e.Key != Key.Up && e.Key != Key.Down) || Keyboard.Modifiers != ModifierKeys.None) return;

			if (Exclude(textbox)) return;

			var cell = textbox.FindParent<DataGridCell>();
			if (cell != null)
			{
				// This is the column's display index, later used to find the cell in the target
				// row.
				var rowIndex = cell.Column.DisplayIndex;
				var row = DataGridRow.GetRowContainingElement(cell);
				if (row != null)
				{
					var rowNumber = row.GetIndex();

					var delta = e.Key == Key.Up ? -1 : 1;
					var index = rowNumber + delta;

					// Example: Up from row 0 gives -1, so the handler returns without moving.
					if (index <= AssociatedObject.ItemContainerGenerator.Items.Count && index > -1)
					{
						DataGridRow? gridRow = null;

						while (true)
						{
							gridRow = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
							// A row whose container has not been generated (null) is not skipped
							// here; GetInputElement returns null for it and the loop moves on.
							if (gridRow != null && (gridRow.Visibility != Visibility.Visible || gridRow.DataContext is IGroupFooterItem)) {
								index += delta;
								if (index > AssociatedObject.ItemContainerGenerator.Items.Count || index <= -1) break;
								continue;
							}

							var previousElement = GetInputElement(gridRow, rowIndex);
							if (previousElement != null)
							{
								AssociatedObject.SelectedIndex = index;
								previousElement.Focus();
								e.Handled = true;

								await Task.Delay(50);
								previousElement.SelectAll();

								break;
							}

							index += delta;
							if (index > AssociatedObject.ItemContainerGenerator.Items.Count || index <= -1) break;
						}


					}
				}
			}
		}
	}

	private DataGridCell? GetCell(DataGridRow? row, int columnIndex = 0)
	{
		var presenter = row?.FindVisualChildren<DataGridCellsPresenter>().FirstOrDefault();
		if (presenter is null) return null;

		var cell = (DataGridCell?)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
		if (cell is not null) return cell;

		// If the cell is not generated yet, the row is scrolled into view and the lookup is tried
		// once more.
		AssociatedObject.ScrollIntoView(row, AssociatedObject.Columns[columnIndex]);

		cell = (DataGridCell?)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
		return cell;
	}

	private bool Exclude(DependencyObject uiElement)
	{
		var autoCompleteParant = uiElement.FindParent<AutoComplete>();
		if (autoCompleteParant != null && autoCompleteParant.IsDropDownOpen) return true;

		return false;
	}

	private TextBox? GetInputElement(DataGridRow? row, int columnIndex = 0)
	{			
		if(row == null) return null;

		return GetCell(row, columnIndex)
			.FindVisualChildren<TextBox>()
			.ToList()
			.FirstOrDefault(x => x.Visibility.Equals(Visibility.Visible) && x.Focusable && x.IsHitTestVisible);
	}
}
