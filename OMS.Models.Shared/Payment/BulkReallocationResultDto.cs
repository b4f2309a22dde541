/*
 * Result of a bulk payment reallocation: a success flag, a failure reason, the issues found, and
 * the refreshed payments and invoices.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Payment;

public class BulkReallocationResultDto
{
    /// <summary>
    /// Each list starts empty rather than null, so callers can add to it or loop over it directly.
    /// </summary>
    public IList<ValidationIssueDto> Issues { get; set; } = new List<ValidationIssueDto>();

    public bool Succeeded { get; set; }

    public string FailedReason { get; set; }

    public IList<PaymentForReallocationDto> RefreshedPayments { get; set; } = new List<PaymentForReallocationDto>();

    public IList<OrderForPaymentDto> RefreshedInvoices { get; set; } = new List<OrderForPaymentDto>();
}
