/*
 * Payment link request paid by ACH, adding check details to the base link amounts.
 */
using OMS.Models.Shared.Payment.Merchant;

namespace OMS.Models.Shared.Payment.CustomerPayment;

public class CustomerPaymentLinkByAchModel : CustomerPaymentLinkModelBase
{
    public MerchantAchModel Check { get; set; }
}
