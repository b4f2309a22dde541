using OMS.Models.Shared.Payment.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment;

/// <summary>
/// Gift card part of a payment; Type is fixed to GiftCard.
/// </summary>
public class PaymentGiftCardDto : BasePaymentPartDto, IPaymentGiftCard, IPaymentPartBase
{
    public long GiftCardId { get; set; }

    public string GiftCardNumber { get; set; }

    public override PaymentType Type => PaymentType.GiftCard;
}
