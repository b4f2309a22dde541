/*
 * Compact view of a child activity listed under another activity, with its invoices, amount,
 * status, creator, due date and place in an arrangement.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums.CollectionActivities;

public class CollectionActivityChildDto
{
    public Guid Id { get; set; }

    public string Number { get; set; }

    public CollectionActivityType ActivityType { get; set; }

    public int InvoiceCount { get; set; }

    public decimal Amount { get; set; }

    public CollectionActivityStatus Status { get; set; }

    public DateTime CreateDate { get; set; }

    public long? CreatedByUserId { get; set; }

    public string CreatedByUserName { get; set; }

    public DateTime? ActivityDueDate { get; set; }

    /// <summary>
    /// Group id and sequence number are both nullable, so an activity with no arrangement group
    /// leaves them empty.
    /// </summary>
    public Guid? ArrangementGroupId { get; set; }

    public int? ArrangementSequenceNo { get; set; }

    /// <summary>
    /// Starts empty; InvoiceCount is a separate value and is not derived from this list.
    /// </summary>
    public IList<long> InvoiceIds { get; set; } = new List<long>();

    public int PaymentCount { get; set; }

    /// <summary>
    /// Stored as given, unlike CollectionActivityDto.Balance, which is computed.
    /// </summary>
    public decimal RemainingAmount { get; set; }
}
