/*
 * Payment link request paid by credit card, adding the card, the fee amount and percent, and the
 * payer's company name, email and phone.
 */
using OMS.Models.Shared.Customer.CreditCard;

namespace OMS.Models.Shared.Payment.CustomerPayment;

public class CustomerPaymentLinkByCardModel : CustomerPaymentLinkModelBase
{
    public CustomerCreditCardDto CreditCard { get; set; }
    public decimal? CreditCardFeeAmount { get; set; }
    public decimal? CreditCardFeePercent { get; set; }
    public string CompanyName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
}
