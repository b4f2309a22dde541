/*
 * Mutable request shape for a Cardknox terminal operation: the payment, the terminal, the API
 * access settings, a command name, and whether it is a payment or a refund.
 */
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Cardknox;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Utils.Settings.Terminal;

namespace OMS.Managers.DevicePayment.Services.Models
{
	public class CardknoxPaymentRequestModel
	{
		public MerchantPaymentSaveModel Model { get; set; }

		public TerminalSetting Terminal { get; set; }

		public CardknoxApiAccessSettings Config { get; set; }

		public string Command { get; set; }

		public MerchantPaymentType PaymentType { get; set; }
	}
}
