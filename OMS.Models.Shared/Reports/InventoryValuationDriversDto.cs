/*
 * Decimal amount per valuation driver: expense and vendor credits posted to inventory asset,
 * non-trackable amounts, COGS under-relief and tracked net.
 */
namespace OMS.Models.Shared.Reports;

public class InventoryValuationDriversDto
{
    public decimal MiscExpenseToInventoryAsset { get; set; }
    public decimal NonTrackableInInventoryAsset { get; set; }
    public decimal NonTrackableMovedToSeparateAccount { get; set; }
    public decimal VendorCreditExpenseToInventoryAsset { get; set; }
    public decimal CogsUnderRelief { get; set; }
    public decimal InventoryTrackedNet { get; set; }
}
