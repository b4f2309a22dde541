/*
 * Immutable bundle handed to the payment dialog: which operation to run, the payment being saved
 * and the terminal to run it on.
 */
using OMS.Models.Shared.Payment.Merchant;
using OMS.Utils.Settings.Terminal;

namespace OMS.Managers.DevicePayment.Models
{
	public class DevicePaymentInputModel
	{
		public DevicePaymentInputModel(DevicePaymentOperation operation, MerchantPaymentSaveModel model, TerminalSetting terminal)
		{
			Operation = operation;
			Model = model;
			Terminal = terminal;
		}

		public DevicePaymentOperation Operation { get; }

		public MerchantPaymentSaveModel Model { get; }

		public TerminalSetting Terminal { get; }
	}
}
