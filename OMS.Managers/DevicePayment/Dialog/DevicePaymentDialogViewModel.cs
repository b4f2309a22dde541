/*
 * View model behind the device payment dialog. Process switches on the requested operation. Pay
 * and Reserve first run the similar-payment check and stop without a result if the user answers
 * No. Refund goes straight to the device payment manager. Each completed call sets the dialog's
 * result. CancelOperation shows the pending text before asking the manager to cancel.
 * LoadingMessage starts as the default loading text at initialization.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Core.Providers;
using OMS.Managers.DevicePayment.Models;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using ViewParams = MireDex.Client.Utils.ViewParams;

namespace OMS.Managers.DevicePayment.Dialog
{
	public class DevicePaymentDialogViewModel : BaseViewModel
	{
		private readonly IDevicePaymentManager _devicePaymentManager;
		private readonly CompanySettingsProvider _companySettingsProvider;
		private readonly MerchantPaymentService _merchantPaymentService;
		private readonly MerchantSettingsService _merchantSettingsService;
		private readonly MessageDialog _messageDialog;

		public DevicePaymentDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
			IDevicePaymentManager devicePaymentManager, CompanySettingsProvider companySettingsProvider,
			MerchantPaymentService merchantPaymentService, MerchantSettingsService merchantSettingsService,
			MessageDialog messageDialog)
			: base(navigationManager, messenger, viewParams)
		{
			_devicePaymentManager = devicePaymentManager;
			_companySettingsProvider = companySettingsProvider;
			_merchantPaymentService = merchantPaymentService;
			_merchantSettingsService = merchantSettingsService;
			_messageDialog = messageDialog;
		}

		/// <summary>
		/// The command parameter is the dialog content, and unlike window closing this path sets
		/// the manager's cancel result on the container.
		/// </summary>
		public DelegateCommand CancelOperationCommand
		{
			get
			{
				return GetCommand(() => CancelOperationCommand,
					(BaseDialogContent x) => CancelOperation(x, true));
			}
		}

		public string LoadingMessage { get; set; }

		#region Methods

		public async Task Process(BaseDialogContent dialog, DevicePaymentInputModel model)
		{
			switch (model.Operation)
			{
				case DevicePaymentOperation.Pay:
					await PayAsync(dialog, model);
					break;
				case DevicePaymentOperation.Reserve:
					await ReserveAsync(dialog, model);
					break;
				case DevicePaymentOperation.Refund:
					var result = await _devicePaymentManager.Refund(model.Model, model.Terminal);
					// With a null dialog the refund still runs but its result goes nowhere.
					dialog?.DialogContainer.SetResult(result);
					break;
			}
		}

		private async Task ReserveAsync(BaseDialogContent dialog, DevicePaymentInputModel model)
		{
			var message = await CheckSimilarPaymentAsync(model.Model);

			// Returning here sets no result on the dialog. Any other answer, including Yes from a
			// skipped check, continues to the reservation.
			if (message == MessageBoxResult.No)
				return;

			var result = await _devicePaymentManager.Reserve(model.Model, model.Terminal);
			dialog?.DialogContainer.SetResult(result);
		}

		private async Task PayAsync(BaseDialogContent dialog, DevicePaymentInputModel model)
		{
			var message = await CheckSimilarPaymentAsync(model.Model);

			if(message == MessageBoxResult.No)
				return;

			var result = await _devicePaymentManager.Pay(model.Model, model.Terminal);
			dialog?.DialogContainer.SetResult(result);
		}

		public void CancelOperation(BaseDialogContent dialog, bool setResult)
		{
			LoadingMessage = Dictionary.TerminalPendingMessage;
			// LoadingMessage is an auto-property, so the change is announced by hand.
			RaisePropertyChanged(() => LoadingMessage, false, true);

			// Cancellation runs in both modes. setResult only decides whether its result reaches
			// the container.
			var result = _devicePaymentManager.CancelCurrentOperation();
			if (setResult)
			{
				dialog.DialogContainer.SetResult(result);
			}
		}

		/// <summary>
		/// Yields Yes, meaning proceed, when the company setting turns the warning off or no
		/// similar payment is found. Otherwise the user's answer to a Yes/No prompt decides.
		/// </summary>
		private async Task<MessageBoxResult> CheckSimilarPaymentAsync(MerchantPaymentSaveModel saveModel)
		{
			var settings = await _companySettingsProvider.Get();

			if (!settings.ShowMessageAboutTheSimilarPayments)
				return MessageBoxResult.Yes;

			var similarPayment = await _merchantPaymentService.CheckBySimilarPaymentAsync(saveModel).ShowLoading(Wait);

			if (similarPayment == null)
				return MessageBoxResult.Yes;

			// The localized template is filled with the configured time window and the similar
			// payment's date, customer, order number and amount in the total format.
			return _messageDialog.Show(
				string.Format(Dictionary.MaxTimeToDisplayMessageSimilarPayment, settings.MaxTimeToDisplayMessage, similarPayment.Date,
				similarPayment.Customer,
				similarPayment.SaleOrderNumber,
				similarPayment.Amount.ToString(RoundConstants.TotalStringFormat)), MessageBoxButton.YesNo);
		}
		#endregion

		protected override Task<bool> InitializeInternal()
		{
			LoadingMessage = Resources.Dictionary.DefaultLoadingMessage;
			return base.InitializeInternal();
		}
	}
}
