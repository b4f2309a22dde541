/*
 * Data for a customer payment page: whether the link has expired, which payment methods and credit
 * card fee display options apply, the customer and company details, and the orders being paid. Its
 * identifier comes from BaseUidDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Payment.CustomerPayment;

public class CustomerPaymentInfoModel : BaseUidDto
{
    public bool IsExpired { get; set; }
    public bool SupportMerchant { get; set; }
    public bool SupportAch { get; set; }
    public bool UseCreditCardFee { get; set; }
    public bool DisplayPaymentOptions { get; set; }
    public bool DisplayMessageForPayingByCCFee { get; set; }
    public string ProcessingFeeName { get; set; }
    public bool DoNotDisplayAmountDue { get; set; }
    public decimal? CreditCardFeePercent { get; set; }
    public CustomerPaymentCustomerInfo Customer { get; set; }
    public CustomerPaymentCompanyInfo Company { get; set; }
    public IList<OrderForPaymentDto> Orders { get; set; }
}
