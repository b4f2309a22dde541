/*
 * Runs a merchant pay, reserve or refund through a modal dialog that hosts
 * DevicePaymentDialogContent, passing it the operation, the save model and the terminal settings,
 * then turns the dialog's untyped result into a typed one. All three methods have the same shape
 * and differ only in the operation value they send.
 */
using System.Threading.Tasks;
using OMS.Managers.DevicePayment.Dialog;
using OMS.Managers.DevicePayment.Models;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Utils.Settings.Terminal;
using OMS.View.Core.Controls.Dialog;

namespace JALNOTIA.Managers.DevicePayment
{
	public static class DevicePaymentService
	{
		public static async Task<MerchantOperationResult<T>> Pay<T>(MerchantPaymentSaveModel model, TerminalSetting terminal)
		{
			var dialog = new DialogControl<MerchantOperationResult>(typeof(DevicePaymentDialogContent));
			var dialogResult = await dialog.ShowDialog(new DevicePaymentInputModel(DevicePaymentOperation.Pay, model, terminal));

			// A null dialog result returns default, which is null for this reference type, so
			// callers must tell null apart from a cancel.
			if (dialogResult == null)
			{
				return default;
			}

			// A cancel returns a new typed result with only UserCanceled set, rather than casting
			// the dialog's own result.
			if (dialogResult.UserCanceled)
			{
				return new MerchantOperationResult<T>
				{
					UserCanceled = true
				};
			}

			// The as cast gives null when the dialog produced a result that is not a
			// MerchantOperationResult<T>.
			return dialogResult as MerchantOperationResult<T>;
		}

		public static async Task<MerchantOperationResult<T>> Reserve<T>(MerchantPaymentSaveModel model, TerminalSetting terminal)
		{
			var dialog = new DialogControl<MerchantOperationResult>(typeof(DevicePaymentDialogContent));
			var dialogResult = await dialog.ShowDialog(new DevicePaymentInputModel(DevicePaymentOperation.Reserve, model, terminal));

			if (dialogResult == null)
			{
				return default;
			}

			if (dialogResult.UserCanceled)
			{
				return new MerchantOperationResult<T>
				{
					UserCanceled = true
				};
			}

			return dialogResult as MerchantOperationResult<T>;
		}

		public static async Task<MerchantOperationResult<T>> Refund<T>(MerchantPaymentSaveModel model, TerminalSetting terminal)
		{
			var dialog = new DialogControl<MerchantOperationResult>(typeof(DevicePaymentDialogContent));
			var dialogResult = await dialog.ShowDialog(new DevicePaymentInputModel(DevicePaymentOperation.Refund, model, terminal));

			if (dialogResult == null)
			{
				return default;
			}

			if (dialogResult.UserCanceled)
			{
				return new MerchantOperationResult<T>
				{
					UserCanceled = true
				};
			}

			return dialogResult as MerchantOperationResult<T>;
		}
	}
}
