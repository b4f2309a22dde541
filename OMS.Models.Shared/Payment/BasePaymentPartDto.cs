/*
 * Common base for the parts of a received payment, such as cash, check, credit card and customer
 * credit. Subclasses override Type or GetPdfName to identify themselves and to give the label
 * printed on PDFs.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Payment;

public class BasePaymentPartDto : BaseDto
{
    /// <summary>
    /// Newtonsoft skips this property, so it is never written to or read from JSON.
    /// </summary>
    [JsonIgnore]
    public bool IsPaymentSplited { get; set; }

    public long ReceivePaymentId { get; set; }

    public Guid? UniqueIdentifier { get; set; }

    public decimal? OriginalAmount { get; set; }

    public decimal Amount { get; set; }

    public DateTime CreateDate { get; set; }

    public DateTime? PaymentDate { get; set; }

    public string AddedByUserName { get; set; }

    public virtual PaymentType Type { get; set; }

    public decimal? CreditCardChargePercent { get; set; }

    public decimal? CreditCardChargeAmount { get; set; }

    public virtual string CardName { get; set; }

    /// <summary>
    /// Returns null on this class, and every subclass shown overrides it.
    /// </summary>
    public virtual string GetPdfName { get; }

    public virtual string PdfDisplayName { get; set; }
}
