/*
 * Pairs an invoice id with the amount recorded as paid outside.
 */
namespace OMS.Models.Shared.CollectionActivities;

public class ArrangementInvoiceOutsidePaidDto
{
    public long InvoiceId { get; set; }

    public decimal OutsideAmount { get; set; }
}
