/*
 * Counts a vendor's open items, purchase orders, bills, credits and payments, with a Total and
 * OpenBalance pair in Balances.
 */
namespace OMS.Domain.Models.Vendor;

public class VendorTransactionCounters
{
    public int OpenCount { get; set; }
    public int PurchaseOrdersCount { get; set; }
    public int BillsCount { get; set; }
    public int CreditsCount { get; set; }
    public int PaymentsCount { get; set; }

    public VendorTransactionBalancesModel Balances { get; set; }
}
