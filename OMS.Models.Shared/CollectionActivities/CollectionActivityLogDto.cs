/*
 * Models an activity log entry. CollectionActivityLogDto records which event happened, who did it
 * and when, and its Data property holds a CollectionActivityLogDataDto with optional detail
 * fields. Almost every data field is nullable or a string, so an entry can carry any subset of
 * them.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums.CollectionActivities;

/// <summary>
/// One flat class of optional details that serves every event type, rather than one class per
/// event.
/// </summary>
public class CollectionActivityLogDataDto
{
    public long? AssignedUserId { get; set; }

    public string AssignedUserName { get; set; }

    public long? InvoiceId { get; set; }

    public string InvoiceNumber { get; set; }

    /// <summary>
    /// InvoiceIds and InvoiceCount are independent; the count is not computed from the list.
    /// </summary>
    public IList<long> InvoiceIds { get; set; }

    public int? InvoiceCount { get; set; }

    public Guid? ItemId { get; set; }

    public Guid? ToActivityId { get; set; }

    public string ToActivityType { get; set; }

    public string Reason { get; set; }

    public string Note { get; set; }

    public Guid? NoteId { get; set; }

    public string Body { get; set; }

    public decimal? Amount { get; set; }

    /// <summary>
    /// Seq, Of and SequenceNo are separate nullable integers, set independently.
    /// </summary>
    public int? Seq { get; set; }

    public int? Of { get; set; }

    public int? SequenceNo { get; set; }

    /// <summary>
    /// A string rather than a DateTime, so its format is whatever the code that writes the log put
    /// in.
    /// </summary>
    public string DueDate { get; set; }

    public bool? Outside { get; set; }

    /// <summary>
    /// From and To are plain strings with no fixed type.
    /// </summary>
    public string From { get; set; }

    public string To { get; set; }

    public int? DelayDays { get; set; }

    public string Type { get; set; }

    public long? EmailId { get; set; }

    public string Recipient { get; set; }

    public string FailedReason { get; set; }
}

public class CollectionActivityLogDto
{
    public Guid Id { get; set; }

    public Guid CollectionActivityId { get; set; }

    public CollectionActivityEventType EventType { get; set; }

    /// <summary>
    /// Nullable, with UserName alongside, so an entry can have no acting user.
    /// </summary>
    public long? UserId { get; set; }

    public string UserName { get; set; }

    /// <summary>
    /// The same data shape is used by ARUserActivityRowDto.Data.
    /// </summary>
    public CollectionActivityLogDataDto Data { get; set; }

    public DateTime CreateDate { get; set; }
}
