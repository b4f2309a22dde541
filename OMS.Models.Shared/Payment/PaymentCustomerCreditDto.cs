/*
 * Customer credit part of a payment. Its PDF label is CreditName, and Type is not fixed here, so
 * it keeps the settable base value.
 */
using OMS.Shared.Common.Enums.Payment;

namespace OMS.Models.Shared.Payment;

public class PaymentCustomerCreditDto : BasePaymentPartDto
{
    public CreditPaymentType CreditPaymentType { get; set; }

    public string CreditName { get; set; }

    public override string GetPdfName => CreditName;

    public override string PdfDisplayName { get; set; }
}
