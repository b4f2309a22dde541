namespace OMS.Models.Shared.CollectionActivities;

/// <summary>
/// Result of evaluating one customer's open invoices for a payment
/// request as of a date.
/// </summary>
public class PaymentRequestEvaluateResultDto
{
    /// <summary>The customer whose open invoices were evaluated.</summary>
    public long CustomerId { get; set; }

    /// <summary>The date the evaluation was performed against.</summary>
    public DateTime AsOfDate { get; set; }

    /// <summary>
    /// Invoices selected as of AsOfDate.
    /// </summary>
    public List<long> InvoiceIds { get; set; } = new();
}
