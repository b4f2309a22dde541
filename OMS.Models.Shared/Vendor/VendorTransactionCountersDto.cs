/*
 * Per-vendor transaction tallies by kind, with an open count and a nested balances pair that stays
 * null unless assigned.
 */
namespace OMS.Models.Shared.Vendor;

public class VendorTransactionCountersDto
{
    public int OpenCount { get; set; }
    public int PurchaseOrdersCount { get; set; }
    public int BillsCount { get; set; }
    public int CreditsCount { get; set; }
    public int PaymentsCount { get; set; }
    public int CommunicationsCount { get; set; }
    public VendorTransactionBalancesDto Balances { get; set; }
}
