/*
 * Extra details for one payment: its type, card type, masked and full card numbers, and check
 * number.
 */
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment;

public class PaymentAdditionalInfo
{
    public long PaymentId { get; set; }

    public PaymentType PaymentType { get; set; }

    public CreditCardTypes CardType { get; set; }

    public string MaskedCardNumber { get; set; }

    public string CardNumber { get; set; }

    public string CheckNumber { get; set; }
}
