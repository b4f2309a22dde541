/*
 * Request sent to the SequelPay engine process: the payment, the terminal, the selected access
 * settings, the command name (Sale, Auth or Refund in the service) and the payment type.
 */
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.SequelPay;
using OMS.Utils.Settings.Terminal;

namespace OMS.Managers.DevicePayment.Services.Models
{
	public class SequelPayPaymentRequestModel
	{
		public MerchantPaymentSaveModel Model { get; set; }

		public TerminalSetting Terminal { get; set; }

		public SequelPayApiAccessSettings Config { get; set; }

		public string Command { get; set; }

		public MerchantPaymentType PaymentType { get; set; }
	}
}
