/*
 * Pair of totals for a vendor's transactions: overall total and open balance.
 */
namespace OMS.Models.Shared.Vendor;

public class VendorTransactionBalancesDto
{
    public decimal Total { get; set; }
    public decimal OpenBalance { get; set; }
}
