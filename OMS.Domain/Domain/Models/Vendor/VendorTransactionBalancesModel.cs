/*
 * Holds a total and an open balance for a vendor's transactions.
 */
namespace OMS.Domain.Models.Vendor;

public class VendorTransactionBalancesModel
{
    public decimal Total { get; set; }
    public decimal OpenBalance { get; set; }
}
