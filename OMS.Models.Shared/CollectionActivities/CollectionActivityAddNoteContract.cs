/*
 * Request to add a note to an activity, optionally tied to specific invoices or to one
 * installment.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;
using System.Collections.Generic;

public class CollectionActivityAddNoteContract
{
    public Guid CollectionActivityId { get; set; }

    public string Body { get; set; }

    /// <summary>
    /// Unlike the list in the create contract, this one has no default and may be null.
    /// </summary>
    public IList<long> InvoiceIds { get; set; }

    public Guid? InstallmentId { get; set; }
}
