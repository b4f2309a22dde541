/*
 * Check part of a received payment. Type always reads Check, and the PDF label is "Check" followed
 * by the check number.
 */
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Payment.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment;

public class PaymentCheckDto : BasePaymentPartDto, IPaymentCheck, IPaymentPartBase
{
    public string CheckNumber { get; set; }

    public long? ChartOfAccountId { get; set; }

    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public override PaymentType Type => PaymentType.Check;

    public long? DepositVendorId { get; set; }

    public long? VendorCheckId { get; set; }

    /// <summary>
    /// For example, CheckNumber 1045 gives "Check 1045", and a null CheckNumber gives "Check " with
    /// a trailing space.
    /// </summary>
    public override string GetPdfName => $"Check {CheckNumber}";
}
