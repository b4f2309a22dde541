/*
 * Data shapes for an A/R action feed. ARActionFeedResponseDto is the outer envelope: a total
 * count, an as-of calendar date, a KPI block, the feed rows and a count per queue.
 * ARActionFeedActivityDto describes a collection activity with its snooze, follow-up, arrangement
 * and eligible-amount data. ARActionFeedRowDto is the per-customer row the feed returns. The two
 * lists on the response and the invoice-id list on a row start out empty, so a newly built
 * instance enumerates and serializes them as empty collections.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Json;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.ARDashboard;

/// <summary>
/// Pairs one invoice's id and number with the amount applied to it.
/// </summary>
public class AppliedInvoiceDto
{
    public long InvoiceId { get; set; }
    public string InvoiceNumber { get; set; }
    public decimal AppliedAmount { get; set; }
}

/// <summary>
/// A collection activity as read for the feed, including snooze state, arrangement grouping (group
/// id plus sequence number) and the open amount it may act on.
/// </summary>
public class ARActionFeedActivityDto
{
    public Guid Id { get; set; }
    public string Number { get; set; }
    public long CustomerId { get; set; }

    public OMS.Shared.Common.Enums.CollectionActivities.CollectionActivityType ActivityType { get; set; }
    public DateTime? ActivityDueDate { get; set; }
    public DateTime? SnoozedUntil { get; set; }
    public int SnoozeCount { get; set; }

    public bool IsFollowUp { get; set; }
    public long? ActionTypeId { get; set; }
    public bool NeedsFieldVisit { get; set; }
    public OMS.Shared.Common.Enums.PaymentArrangements.PaymentHandlingMethod? HandlingMethod { get; set; }
    public string Reason { get; set; }
    public decimal? AmountArranged { get; set; }
    public long? AssignedUserId { get; set; }
    public DateTime? WorkedAt { get; set; }
    public DateTime? NextWorkDate { get; set; }
    public Guid? ArrangementGroupId { get; set; }
    public int? ArrangementSequenceNo { get; set; }
    public OMS.Shared.Common.Enums.PaymentArrangements.ArrangementPaymentStatus? ArrangementPaymentStatus { get; set; }
    public OMS.Shared.Common.Enums.CollectionSettings.CollectionStartingMethod StartingMethod { get; set; }

    public decimal EligibleOpenAmount { get; set; }

    /// <summary>
    /// Holds the activity's invoices as a single string, unlike ARActionFeedRowDto.InvoiceIds,
    /// which is a list of longs.
    /// </summary>
    public string InvoiceIdList { get; set; }

    public bool HasLegacySplitChildren { get; set; }
}

public class ARActionFeedKpisDto
{
    public decimal ForecastThisWeekAmt { get; set; }
    public int ForecastCustomerCount { get; set; }
    public decimal CollectedMtd { get; set; }
    public decimal OverdueAllAmt { get; set; }
    public int OverdueCustomerCount { get; set; }
}

/// <summary>
/// Pairs a queue with the number of feed items in it; the response carries one of these per queue
/// it reports.
/// </summary>
public class ARActionFeedQueueCount
{
    public ARActionQueue Queue { get; set; }
    public int Count { get; set; }
}

/// <summary>
/// Feed response from the A/R Action API: rows, headline figures and per-queue counts.
/// </summary>
public class ARActionFeedResponseDto
{
    /// <summary>
    /// Set on its own, apart from Rows, so it can count more items than the Rows list holds.
    /// </summary>
    public int TotalCount { get; set; }
    /// <summary>
    /// Read and written through CalendarDateJsonConverter rather than Newtonsoft's default DateTime
    /// handling.
    /// </summary>
    [JsonConverter(typeof(CalendarDateJsonConverter))]
    public DateTime AsOfDate { get; set; }
    public ARActionFeedKpisDto Kpis { get; set; }
    /// <summary>
    /// Starts as an empty list, but a caller or a JSON payload can still set it to null.
    /// </summary>
    public IList<ARActionFeedRowDto> Rows { get; set; } = new List<ARActionFeedRowDto>();
    public IList<ARActionFeedQueueCount> QueueCounts { get; set; } = new List<ARActionFeedQueueCount>();
}

public class ARActionFeedRowDto
{
    // Identity
    public long? CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string DisplayName { get; set; }
    public string ContactName { get; set; }
    public string Phone { get; set; }

    // Linked activity
    public Guid? ActivityId { get; set; }
    public string ActivityNumber { get; set; }
    public OMS.Shared.Common.Enums.CollectionActivities.CollectionActivityType? ActivityType { get; set; }

    // Queue + AR context
    public ARActionQueue Queue { get; set; }
    public string Reason { get; set; }
    public decimal AmountToDiscuss { get; set; }
    /// <summary>
    /// Uses the same calendar-date converter as AsOfDate.
    /// </summary>
    [JsonConverter(typeof(CalendarDateJsonConverter))]
    public DateTime? DueDate { get; set; }
    public int DaysOverdue { get; set; }
    public DateTime? LastContactDate { get; set; }
    public DateTime? SnoozedUntil { get; set; }
    public int SnoozeCount { get; set; }
    public long? AssigneeUserId { get; set; }

    // Flags
    public bool AssignedToMe { get; set; }
    public bool DueThisWeek { get; set; }
    public bool IsOverdue { get; set; }
    public bool WorkedToday { get; set; }
    public DateTime? NextWorkDate { get; set; }

    public OMS.Shared.Common.Enums.PaymentArrangements.ArrangementPaymentStatus? ArrangementPaymentStatus { get; set; }

    public IList<long> InvoiceIds { get; set; } = new List<long>();
}
