/*
 * Credit card payment part over a PaymentCreditCardModel, adding card type, display name, saved
 * card id, charge and fee amounts, and a block of merchant charge details.
 */
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Enums.Payment;

namespace OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

public interface IPaymentCreditCardViewModel : IBasePaymentElementViewModel
{
    PaymentCreditCardModel Model { get; set; }

    CreditCardTypes CardType { get; set; }

    string DisplayName { get; set; }

    long? CreditCardId { get; set; }

    decimal? CreditCardChargeAmount { get; set; }

    /// <summary>
    /// Get-only, like CreditCardChargePercent and SendEmail, so only the implementation sets it;
    /// CreditCardChargeAmount beside it is settable.
    /// </summary>
    decimal? CreditCardFeeAmount { get; }

    bool RecentlyAdded { get; set; }

    decimal? CreditCardChargePercent { get; }

    bool SendEmail { get; }

    #region Merchant charge details

    string CardNumber { get; set; }

    string ApprovalCode { get; set; }

    long? ServiceTypeId { get; set; }

    System.Guid? InstanceId { get; set; }

    bool IsPayFromEcom { get; set; }

    string TextReceiptUrl { get; set; }

    string SendReceiptType { get; set; }

    /// <summary>
    /// Tip settings: a nullable value paired with a DiscountType, plus a separate nullable
    /// transaction amount.
    /// </summary>
    decimal? TipConfigValuePercentage { get; set; }

    OMS.Shared.Common.Discount.Data.Enums.DiscountType TipConfigValueType { get; set; }

    decimal? TipTransactionAmount { get; set; }

    string RequestOrigin { get; set; }

    string Signature { get; set; }

    string EmvApplicationId { get; set; }

    string TerminalName { get; set; }

    #endregion
}
