using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment;

/// <summary>
/// One part of an earlier payment that can still be refunded, with the merchant transaction
/// behind it when it was charged through a processor.
/// </summary>
public class PaymentPartDto
{
    public long ReceivePaymentId { get; set; }

    public string PaymentNumber { get; set; }

    public PaymentType PaymentType { get; set; }

    public CreditCardTypes CardType { get; set; }

    public long? CreditCardId { get; set; }

    public decimal? Amount { get; set; }

    public decimal? RefundedAmount { get; set; }

    /// <summary>
    /// Null for parts not charged through a merchant processor.
    /// </summary>
    public ReceivePaymentMerchantModel MerchantPaymentInfo { get; set; }
}
