/*
 * Contract the payment dialog uses to pay, reserve or refund a merchant payment on a given
 * terminal, each awaiting a MerchantOperationResult. It also offers a synchronous cancel of the
 * current operation that returns a result too.
 */
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Utils.Settings.Terminal;
using System.Threading.Tasks;

namespace OMS.Managers.DevicePayment
{
	public interface IDevicePaymentManager
	{
		Task<MerchantOperationResult> Pay(MerchantPaymentSaveModel model, TerminalSetting terminal);

		Task<MerchantOperationResult> Reserve(MerchantPaymentSaveModel model, TerminalSetting terminal);

		Task<MerchantOperationResult> Refund(MerchantPaymentSaveModel model, TerminalSetting terminal);

		MerchantOperationResult CancelCurrentOperation();
	}
}
