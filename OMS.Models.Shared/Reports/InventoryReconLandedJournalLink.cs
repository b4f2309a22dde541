/*
 * Holds a QbId with optional bill and vendor credit ids.
 */
namespace OMS.Models.Shared.Reports;

public class InventoryReconLandedJournalLink
{
    public string? QbId { get; set; }
    public long? BillId { get; set; }
    public long? VendorCreditId { get; set; }
}
