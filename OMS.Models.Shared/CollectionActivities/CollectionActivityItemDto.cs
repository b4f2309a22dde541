/*
 * One invoice on an activity: its balance when added, its current and arranged amounts, removal
 * details, due date and days past due, email delivery and payment details.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Json;

public class CollectionActivityItemDto
{
    public Guid Id { get; set; }

    public Guid CollectionActivityId { get; set; }

    public long InvoiceId { get; set; }

    public string InvoiceNumber { get; set; }

    /// <summary>
    /// OpenBalanceAtTime is required while OpenBalance is nullable; they are independent fields and
    /// nothing here keeps them in step.
    /// </summary>
    public decimal OpenBalanceAtTime { get; set; }

    public decimal Total { get; set; }

    public decimal? OpenBalance { get; set; }

    public decimal? ArrangedAmount { get; set; }

    public DateTime? RemovedAt { get; set; }

    public string RemovedByUserName { get; set; }

    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Only this date goes through CalendarDateJsonConverter under Newtonsoft.Json; the other dates
    /// use the serializer's default handling.
    /// </summary>
    [JsonConverter(typeof(CalendarDateJsonConverter))]
    public DateTime? DueDate { get; set; }

    /// <summary>
    /// Stored separately and not computed from DueDate here.
    /// </summary>
    public int? DaysPastDue { get; set; }

    public DateTime? EmailedDate { get; set; }

    /// <summary>
    /// A failure flag plus a reason string; the two are separate fields.
    /// </summary>
    public bool EmailFailed { get; set; }

    public string EmailFailedReason { get; set; }

    public decimal? PaidAmount { get; set; }

    public DateTime? PaymentDate { get; set; }

    public string PaymentReference { get; set; }

    /// <summary>
    /// Nullable, so an unpaid item leaves it empty, as it does PaidAmount, PaymentDate and
    /// PaymentReference.
    /// </summary>
    public long? PaymentId { get; set; }
}
