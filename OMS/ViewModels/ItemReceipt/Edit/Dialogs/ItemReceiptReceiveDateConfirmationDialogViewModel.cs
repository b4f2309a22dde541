/*
 * Asks how to treat an item receipt's receive date. The existing date and "today" come from the
 * ViewParams entry "InputModel". Each button closes the dialog through its container. Keep and
 * change return the matching ItemReceiptReceiveDateConfirmationAction value, while cancel returns
 * null, so callers can tell a choice from a dismissal.
 */
using System;
using MireDex.Client.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs.Enums;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.ItemReceipt.Edit.Dialogs
{
	public class ItemReceiptReceiveDateConfirmationDialogViewModel : BaseViewModel
	{
		private DateTime _existingReceiveDate;
		/// <summary>
		/// Supplied by the caller in the input model; nothing here reads the clock.
		/// </summary>
		private DateTime _today;

		public ItemReceiptReceiveDateConfirmationDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
		{

		}

		public DelegateCommand KeepExistingDateCommand =>
			GetCommand<DelegateCommand, BaseDialogContent>(() => KeepExistingDateCommand, KeepExistingDate);

		public DelegateCommand ChangeToTodayCommand =>
			GetCommand<DelegateCommand, BaseDialogContent>(() => ChangeToTodayCommand, ChangeToToday);

		public DelegateCommand CancelCommand =>
			GetCommand<DelegateCommand, BaseDialogContent>(() => CancelCommand, Cancel);

		public DateTime ExistingReceiveDate => _existingReceiveDate;

		public DateTime Today => _today;

		/// <summary>
		/// Without an "InputModel" entry both dates keep their default DateTime value.
		/// </summary>
		protected override void InitViewParamsInternal()
		{
			if (!ViewParams.HasValue<ItemReceiptReceiveDateConfirmationInput>("InputModel"))
			{
				return;
			}

			var input = ViewParams.Get<ItemReceiptReceiveDateConfirmationInput>("InputModel");
			_existingReceiveDate = input.ExistingReceiveDate;
			_today = input.Today;
		}

		private void KeepExistingDate(BaseDialogContent dialog)
		{
			dialog?.DialogContainer.SetResult(ItemReceiptReceiveDateConfirmationAction.KeepExistingDate);
		}

		private void ChangeToToday(BaseDialogContent dialog)
		{
			dialog?.DialogContainer.SetResult(ItemReceiptReceiveDateConfirmationAction.ChangeToToday);
		}

		/// <summary>
		/// Null is the only result that is not an action value.
		/// </summary>
		private void Cancel(BaseDialogContent dialog)
		{
			dialog?.DialogContainer.SetResult(null);
		}
	}
}
