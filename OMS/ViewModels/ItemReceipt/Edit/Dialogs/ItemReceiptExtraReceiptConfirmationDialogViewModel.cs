/*
 * Asks for a reason for an extra receipt. Title, message and confirm label come once from the
 * ViewParams entry "InputModel". Confirm checks the reason against ExtraReceiptReasonPolicy and
 * closes the dialog with the normalized reason. Cancel closes it with null.
 */
using MireDex.Client.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using System.Windows;

namespace OMS.ViewModels.ItemReceipt.Edit.Dialogs
{
	public class ItemReceiptExtraReceiptConfirmationDialogViewModel : BaseViewModel
	{
		private string _title;
		private string _message;
		private string _confirmLabel;
		private string _reason;
		private string _reasonError;

		public ItemReceiptExtraReceiptConfirmationDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
		{

		}

		public DelegateCommand ConfirmCommand =>
			GetCommand<DelegateCommand, BaseDialogContent>(() => ConfirmCommand, Confirm, CanConfirm);

		public DelegateCommand CancelCommand =>
			GetCommand<DelegateCommand, BaseDialogContent>(() => CancelCommand, Cancel);

		/// <summary>
		/// Title, Message and ConfirmLabel are set only in InitViewParamsInternal and raise no
		/// change notification.
		/// </summary>
		public string Title => _title;

		public string Message => _message;

		public string ConfirmLabel => _confirmLabel;

		public string Reason
		{
			get => _reason;
			set
			{
				_reason = value;
				RaisePropertyChanged(() => Reason);
			}
		}

		public string ReasonError
		{
			get => _reasonError;
			private set
			{
				_reasonError = value;
				RaisePropertyChanged(() => ReasonError);
			}
		}

		/// <summary>
		/// Without an "InputModel" entry the three texts stay null.
		/// </summary>
		protected override void InitViewParamsInternal()
		{
			if (!ViewParams.HasValue<ItemReceiptExtraReceiptConfirmationInput>("InputModel"))
			{
				return;
			}

			var input = ViewParams.Get<ItemReceiptExtraReceiptConfirmationInput>("InputModel");
			_title = input.Title;
			_message = input.Message;
			_confirmLabel = input.ConfirmLabel;
		}

		private bool CanConfirm(BaseDialogContent dialog)
		{
			return ExtraReceiptReasonPolicy.IsValid(Reason);
		}

		/// <summary>
		/// On an invalid reason this shows the policy's message in ReasonError and keeps the dialog
		/// open.
		/// </summary>
		private void Confirm(BaseDialogContent dialog)
		{
			if (!ExtraReceiptReasonPolicy.IsValid(Reason))
			{
				ReasonError = ExtraReceiptReasonPolicy.ValidationMessage;
				return;
			}

			// The result is the policy's normalized reason, not the raw text typed.
			dialog?.DialogContainer.SetResult(ExtraReceiptReasonPolicy.Normalize(Reason));
		}

		private void Cancel(BaseDialogContent dialog)
		{
			dialog?.DialogContainer.SetResult(null);
		}
	}
}
