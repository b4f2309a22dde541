/*
 * Lets the Delete key remove the grid's focused allocation row through the view model's
 * DeleteBoxCommand, but only if the command allows it for that row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.BoxLabel;

namespace OMS.UserControls.BoxLabel
{
	public partial class BoxAllocationControl : BaseChildControl
	{
		public BoxAllocationControl()
		{
			InitializeComponent();
		}

		private void AllocationGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Delete)
			{
				return;
			}

			var viewModel = DataContext as BoxAllocationViewModel;
			// The focused row handle, not the selection, decides which item is deleted.
			var selectedItem = AllocationGrid.GetRow(AllocationGrid.View.FocusedRowHandle) as BoxAllocationItemViewModel;

			if (viewModel == null || selectedItem == null || !viewModel.DeleteBoxCommand.CanExecute(selectedItem))
			{
				return;
			}

			viewModel.DeleteBoxCommand.Execute(selectedItem);
			// The key is marked handled only when a delete ran, so a refused delete keeps the
			// grid's default Delete handling.
			e.Handled = true;
		}
	}
}
