using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Enums.Payment;

namespace OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

/// <summary>
/// Card payment part; the charge and fee amounts are null when no surcharge applies.
/// </summary>
public interface IPaymentCreditCardViewModel : IBasePaymentElementViewModel
{
    PaymentCreditCardModel Model { get; set; }

    CreditCardTypes CardType { get; set; }

    string DisplayName { get; set; }

    long? CreditCardId { get; set; }

    decimal? CreditCardChargeAmount { get; set; }

    decimal? CreditCardFeeAmount { get; }

    /// <summary>
    /// Marks a card that was just added in this session.
    /// </summary>
    bool RecentlyAdded { get; set; }
}
