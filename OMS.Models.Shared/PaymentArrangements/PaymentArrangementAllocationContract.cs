/*
 * Amount of an arrangement applied to one invoice.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class PaymentArrangementAllocationContract
{
    public long InvoiceId { get; set; }
    public decimal Amount { get; set; }
}
