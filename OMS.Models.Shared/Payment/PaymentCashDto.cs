/*
 * Cash part of a received payment. Type always reads Cash and the PDF label is always "Cash". It
 * also carries an optional check number, an account and vendor deposit links.
 */
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Payment.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment;

public class PaymentCashDto : BasePaymentPartDto, IPaymentCash, IPaymentPartBase
{
    public string CheckNumber { get; set; }

    public long? ChartOfAccountId { get; set; }

    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public long? DepositVendorId { get; set; }

    public long? VendorCheckId { get; set; }

    public override PaymentType Type => PaymentType.Cash;

    public override string GetPdfName => "Cash";
}
