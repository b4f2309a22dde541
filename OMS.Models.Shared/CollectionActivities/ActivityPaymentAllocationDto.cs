/*
 * One invoice's share of a payment, including any discount and the account that discount posts to.
 */
namespace OMS.Models.Shared.CollectionActivities;

public class ActivityPaymentAllocationDto
{
    public long InvoiceId { get; set; }

    public string InvoiceNumber { get; set; }

    public decimal Amount { get; set; }

    public decimal DiscountAmount { get; set; }

    /// <summary>
    /// Nullable, so an allocation without a discount need not name an account.
    /// </summary>
    public long? DiscountChartOfAccountId { get; set; }

    public string DisputeReason { get; set; }
}
