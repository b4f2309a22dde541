/*
 * One input row for creating vendor credits in bulk. Vendor, warehouse, item, location and account
 * each come as a text value plus a nullable id, and item fields and expense fields sit side by
 * side in the same row. ReturnDate is non-nullable, so an unset one is DateTime.MinValue.
 */
namespace OMS.Models.Shared.VendorCredit;

public class BulkCreateVendorCreditsModel
{
    public string Vendor { get; set; }
    public long? VendorId { get; set; }
    public string CreditNumber { get; set; }
    public string ReferenceNumber { get; set; }
    public long? CreditId { get; set; }
    public DateTime ReturnDate { get; set; }

    public string Warehouse { get; set; }
    public long? WarehouseId { get; set; }

    public string ItemName { get; set; }
    public long? ItemId { get; set; }
    public long? ItemUnitOfMeasureId { get; set; }
    public decimal? ItemQty { get; set; }
    public string ItemLocation { get; set; }
    public long? ItemLocationId { get; set; }
    public decimal? ItemCost { get; set; }
    
    public string Account { get; set; }
    public long? AccountId { get; set; }
    public decimal? ExpenseAmount { get; set; }
    
    public string QbId { get; set; }
    public string QbSyncToken { get; set; }
}
