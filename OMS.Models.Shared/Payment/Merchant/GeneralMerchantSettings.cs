/*
 * Holds general merchant flags: merchant and ACH support, hiding the charge popup, and an optional
 * default merchant id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class GeneralMerchantSettings : BaseDto
    {
        public bool SupportMerchant { get; set; }

        public bool DoNotShowChargePaymentPopup { get; set; }

        public long? DefaultMerchantId { get; set; }

        public bool SupportAch { get; set; }
    }
}
