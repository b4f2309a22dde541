/*
 * Describes one logged event in a user's activity list, joining the event with its activity, its
 * customer and optional note or invoice details.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using OMS.Shared.Common.Enums.CollectionActivities;

public class ARUserActivityRowDto
{
    /// <summary>
    /// Id belongs to this row itself, while CollectionActivityId points at the activity that the
    /// event belongs to.
    /// </summary>
    public Guid Id { get; set; }

    public Guid CollectionActivityId { get; set; }

    public string ActivityNumber { get; set; }

    public CollectionActivityType ActivityType { get; set; }

    public long CustomerId { get; set; }

    public string CustomerName { get; set; }

    public CollectionActivityEventType EventType { get; set; }

    public int GroupSize { get; set; }

    public string Payload { get; set; }

    /// <summary>
    /// Uses the same structured data shape as CollectionActivityLogDto.Data.
    /// </summary>
    public CollectionActivityLogDataDto Data { get; set; }

    public string NoteBody { get; set; }

    public string InvoiceNumber { get; set; }

    public DateTime CreateDate { get; set; }
}
