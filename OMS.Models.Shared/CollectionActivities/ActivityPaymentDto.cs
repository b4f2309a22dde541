/*
 * Summarizes one payment shown against an activity: who recorded it, its method, and its
 * allocations to each invoice.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using System.Collections.Generic;

public class ActivityPaymentDto
{
    public long PaymentId { get; set; }

    public string PaymentNumber { get; set; }

    public string Method { get; set; }

    public string MethodIcon { get; set; }

    public decimal Amount { get; set; }

    /// <summary>
    /// A nullable id paired with a display name, so a payment can exist with no recording user.
    /// </summary>
    public long? RecordedByUserId { get; set; }

    public string RecordedByUserName { get; set; }

    public DateTime PaymentDate { get; set; }

    public int InvoiceCount { get; set; }

    public string Memo { get; set; }

    /// <summary>
    /// Starts as an empty list; InvoiceCount is a separate field and is not computed from this
    /// list.
    /// </summary>
    public IList<ActivityPaymentAllocationDto> Allocations { get; set; } = new List<ActivityPaymentAllocationDto>();
}
