/*
 * Links one installment to one invoice with the InsideAmount assigned to that pair.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;

public class ArrangementSlotInvoiceSplitDto
{
    public Guid InstallmentId { get; set; }

    public long InvoiceId { get; set; }

    public decimal InsideAmount { get; set; }
}
