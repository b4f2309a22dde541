/*
 * Credit card part of a received payment. Type always reads CreditCard, and the part carries the
 * card type, a display name, a stored card id, an account and vendor links.
 */
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Payment;

public class PaymentCreditCardsDto : BasePaymentPartDto, IPaymentCreditCard, IPaymentPartBase
{
    public CreditCardTypes CardType { get; set; }

    public string DisplayName { get; set; }

    public long? CreditCardId { get; set; }

    public long? ChartOfAccountId { get; set; }

    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public long? DepositVendorId { get; set; }

    public long? VendorCheckId { get; set; }

    public override PaymentType Type => PaymentType.CreditCard;

    /// <summary>
    /// Uses DisplayName first and falls back to the card type's enum description only when it is
    /// null, so an empty DisplayName still wins.
    /// </summary>
    public override string GetPdfName => DisplayName ?? CardType.GetEnumDescription();
}
