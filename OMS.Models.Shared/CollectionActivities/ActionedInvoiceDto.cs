/*
 * Describes one invoice that an activity acted on, with its open balance, the activity's type and
 * number, and when it happened.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using OMS.Shared.Common.Enums.CollectionActivities;

public class ActionedInvoiceDto
{
    public long InvoiceId { get; set; }

    public string InvoiceNumber { get; set; }

    public decimal OpenBalance { get; set; }

    public CollectionActivityType ActivityType { get; set; }

    public string ActivityNumber { get; set; }

    public DateTime When { get; set; }

    public bool IsPartiallyPaid { get; set; }

    /// <summary>
    /// Nullable, so an invoice can appear here without any arrangement group.
    /// </summary>
    public Guid? ArrangementGroupId { get; set; }
}
