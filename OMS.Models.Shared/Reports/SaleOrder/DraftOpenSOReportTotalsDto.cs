/*
 * Aggregates sales order totals by status bucket, each bucket with a count and an amount,
 * alongside discount, order amount, payment and open balance sums. TotalAmounts and TotalCount are
 * computed on every read from the bucket properties, and Newtonsoft.Json skips both.
 */
using Newtonsoft.Json;
namespace OMS.Models.Shared.Reports.SaleOrder;

public class DraftOpenSOReportTotalsDto
{
    /// <summary>
    /// Adds seven bucket amounts and leaves out HoldOrderAmount, so with DraftAmount 100 and
    /// HoldOrderAmount 50 it returns 100.
    /// </summary>
    [JsonIgnore]
    public decimal TotalAmounts => DraftAmount + PendingApprovalAmount + CreditHoldAmount + ReadyToProcessAmount + ReadyToShipAmount + InProcessAmount + BackorderAmount;

    public decimal TotalDiscounts { get; set; }
    public decimal TotalOrderAmounts { get; set; }
    public decimal TotalPayments { get; set; }
    public decimal TotalOpenBalances { get; set; }

    public int DraftCount { get; set; }
    public decimal DraftAmount { get; set; }

    public int PendingApprovalCount { get; set; }
    public decimal PendingApprovalAmount { get; set; }

    public int CreditHoldCount { get; set; }
    public decimal CreditHoldAmount { get; set; }

    public int ReadyToProcessCount { get; set; }
    public decimal ReadyToProcessAmount { get; set; }

    public int ReadyToShipCount { get; set; }
    public decimal ReadyToShipAmount { get; set; }

    public int HoldOrderCount { get; set; }
    public decimal HoldOrderAmount { get; set; }

    public int InProcessCount { get; set; }
    public decimal InProcessAmount { get; set; }

    public int BackorderCount { get; set; }
    public decimal BackorderAmount { get; set; }

    /// <summary>
    /// Sums the same seven buckets as TotalAmounts, without HoldOrderCount.
    /// </summary>
    [JsonIgnore]
    public int TotalCount => DraftCount + PendingApprovalCount + CreditHoldCount + ReadyToProcessCount + ReadyToShipCount + InProcessCount + BackorderCount;
}
