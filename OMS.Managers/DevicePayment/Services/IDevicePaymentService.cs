/*
 * Contract for a provider-specific terminal service. In the SequelPay implementation, Initialize
 * picks the access settings that later Pay, Reserve and Refund requests carry. CancelOperation
 * returns nothing, so callers get no cancel result from it.
 */
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Utils.Settings.Terminal;
using System.Threading.Tasks;

namespace OMS.Managers.DevicePayment.Services
{
	public interface IDevicePaymentService
	{
		void Initialize(PaymentConfig config, string accessSettingId);

		Task<MerchantOperationResult> Pay(MerchantPaymentSaveModel model, TerminalSetting terminal);

		Task<MerchantOperationResult> Reserve(MerchantPaymentSaveModel model, TerminalSetting terminal);

		Task<MerchantOperationResult> Refund(MerchantPaymentSaveModel model, TerminalSetting terminal);

		void CancelOperation();
	}
}
