/*
 * Describes one call event for clients: its user, optional customer, vendor and task links,
 * direction, status, numbers, extension and provider, and its start, answer and end times. It also
 * carries the matched display name and candidate PhoneMatchResult entries. The remaining fields
 * repeat the figures and document lists of CallContextSnapshot, flattened onto the event.
 */
using System.Text.Json.Serialization;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Call;

namespace OMS.Models.Shared.Call;

public class CallEventDto
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public long? CustomerId { get; set; }
    public long? VendorId { get; set; }
    public long? UserTaskId { get; set; }
    public CallDirection Direction { get; set; }
    public CallStatus Status { get; set; }
    public string? CallerNumber { get; set; }
    public string? CalledNumber { get; set; }
    public string? Extension { get; set; }
    public string? Provider { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? AnswerDate { get; set; }
    public DateTime? EndDate { get; set; }
    /// <summary>
    /// DurationSeconds is its own field and is not derived from the dates here.
    /// </summary>
    public int? DurationSeconds { get; set; }
    public string? MatchedDisplayName { get; set; }
    /// <summary>
    /// PotentialMatches may be null; an entry counts as matched only when both its MatchType and
    /// its EntityId are set.
    /// </summary>
    public IList<PhoneMatchResult>? PotentialMatches { get; set; }
    public IDictionary<string, string>? Metadata { get; set; }
    public decimal? OpenBalance { get; set; }
    public int? OpenTasksCount { get; set; }
    public int? OrdersCount90d { get; set; }
    public string? LastOrderSummary { get; set; }
    public string? ContactEmail { get; set; }
    public int? SaleOrdersCount120d { get; set; }
    public int? InvoicesCount120d { get; set; }
    public int? PaymentsCount120d { get; set; }
    public int? ShipOrdersCount120d { get; set; }
    public IList<CallDocumentSnapshotItem> SaleOrders120d { get; set; }
    public IList<CallDocumentSnapshotItem> Invoices120d { get; set; }
    public IList<CallDocumentSnapshotItem> Payments120d { get; set; }
    public IList<CallDocumentSnapshotItem> ShipOrders120d { get; set; }
}
