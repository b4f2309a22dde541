/*
 * Request to create a collection activity for a customer, naming its type, invoices, due date,
 * assignee, and an optional source activity and action type.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums.CollectionActivities;

public class CollectionActivityCreateContract
{
    public long CustomerId { get; set; }

    public CollectionActivityType ActivityType { get; set; }

    public DateTime? ActivityDueDate { get; set; }

    public string Reason { get; set; }

    public string Note { get; set; }

    public long? AssignedUserId { get; set; }

    /// <summary>
    /// Starts empty, so a request that omits invoices deserializes to an empty list rather than
    /// null; an explicit null in the request still replaces it.
    /// </summary>
    public IList<long> InvoiceIds { get; set; } = new List<long>();

    public Guid? SourceActivityId { get; set; }

    public bool RequireNote { get; set; }

    public bool IsFollowUp { get; set; }

    /// <summary>
    /// Defaults to Normal when the request does not set a priority.
    /// </summary>
    public CollectionActivityPriority Priority { get; set; } = CollectionActivityPriority.Normal;

    /// <summary>
    /// Nullable, so an activity can be created without an action type.
    /// </summary>
    public long? ActionTypeId { get; set; }

    public bool NeedsFieldVisit { get; set; }
}
