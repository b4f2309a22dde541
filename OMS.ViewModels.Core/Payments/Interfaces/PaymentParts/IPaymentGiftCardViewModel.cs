/*
 * Gift card payment part over a PaymentGiftCardModel, with a read-only applied amount, card id,
 * number and balance, and percentage and bonus values each paired with a DiscountType.
 */
using OMS.Domain.Models.Payment;

namespace OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

public interface IPaymentGiftCardViewModel : IBasePaymentElementViewModel
{
    PaymentGiftCardModel Model { get; set; }

    decimal? AppliedAmount { get; }

    long GiftCardId { get; set; }

    string GiftCardNumber { get; set; }

    decimal Balance { get; set; }

    decimal? PercentageAmount { get; set; }

    OMS.Shared.Common.Discount.Data.Enums.DiscountType PercentageType { get; set; }

    decimal? BonusAmount { get; set; }

    decimal? BonusPercentageAmount { get; set; }

    OMS.Shared.Common.Discount.Data.Enums.DiscountType BonusPercentageType { get; set; }
}
