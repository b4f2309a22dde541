/*
 * Lets the user pick one item receipt from a list. InitByModel fills the list and preselects the
 * first entry. SelectDialogCommand is enabled only while something is selected, and it closes the
 * dialog with the chosen record as the result. CancelDialogCommand closes it with null. Until
 * InitByModel runs, the list is the empty one created in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Utils;
using OMS.Models.Shared.ItemReceipt;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.ItemReceipt.Edit.Dialogs
{
	public class SelectItemReceiptDialogViewModel : BaseViewModel
	{
		private IList<ShortItemReceiptInfoDto> _itemReceipts;
		private ShortItemReceiptInfoDto _selectedItemReceipt;

		public SelectItemReceiptDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
		{
			_itemReceipts = new List<ShortItemReceiptInfoDto>();
		}

		public DelegateCommand CancelDialogCommand =>
			GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

		public DelegateCommand SelectDialogCommand =>
			GetCommand<DelegateCommand, BaseDialogContent>(() => SelectDialogCommand, SelectDialog, CanSelectDialog);

		public IList<ShortItemReceiptInfoDto> ItemReceipts
		{
			get => _itemReceipts;
			private set
			{
				_itemReceipts = value;
				RaisePropertyChanged(() => ItemReceipts);
			}
		}

		public ShortItemReceiptInfoDto SelectedItemReceipt
		{
			get => _selectedItemReceipt;
			set
			{
				_selectedItemReceipt = value;
				RaisePropertyChanged(() => SelectedItemReceipt);
			}
		}

		/// <summary>
		/// A null param or a null list gives an empty list, so SelectedItemReceipt becomes null and
		/// selection is disabled.
		/// </summary>
		public void InitByModel(SelectItemReceiptInputParam param)
		{
			ItemReceipts = param?.ItemReceipts ?? new List<ShortItemReceiptInfoDto>();
			SelectedItemReceipt = ItemReceipts.FirstOrDefault();
		}

		private bool CanSelectDialog(BaseDialogContent dialog)
		{
			return SelectedItemReceipt is not null;
		}

		private void CancelDialog(BaseDialogContent dialog)
		{
			dialog?.DialogContainer.SetResult(null);
		}

		/// <summary>
		/// The result is the selected record itself, or null if the dialog has no content to close.
		/// </summary>
		private void SelectDialog(BaseDialogContent dialog)
		{
			dialog?.DialogContainer.SetResult(SelectedItemReceipt);
		}
	}
}
