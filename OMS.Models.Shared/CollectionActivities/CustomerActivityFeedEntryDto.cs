/*
 * A single entry in a customer's activity feed, plus the response that wraps a list of entries
 * with a TotalCount.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;

public class CustomerActivityFeedEntryDto
{
    /// <summary>
    /// EventId, EventType, Status and SourceType are strings, not enums, so any value passes
    /// through unchecked.
    /// </summary>
    public string EventId { get; set; }

    public long CustomerId { get; set; }

    public string EventType { get; set; }

    public DateTime EventDateTime { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    public decimal? Amount { get; set; }

    public string Status { get; set; }

    public string SourceType { get; set; }

    public string SourceId { get; set; }

    /// <summary>
    /// InvoiceId and ActivityId are both optional links; an entry may carry either one, both or
    /// neither.
    /// </summary>
    public long? InvoiceId { get; set; }

    public Guid? ActivityId { get; set; }

    public string ActivityNumber { get; set; }

    public long? UserId { get; set; }
}

public class CustomerActivityFeedResponseDto
{
    /// <summary>
    /// Uses fully qualified names because this file imports only System; the list starts empty.
    /// </summary>
    public System.Collections.Generic.IList<CustomerActivityFeedEntryDto> Entries { get; set; }
        = new System.Collections.Generic.List<CustomerActivityFeedEntryDto>();

    /// <summary>
    /// A separate value, not the length of Entries.
    /// </summary>
    public int TotalCount { get; set; }
}
