/*
 * Holds one flat row of a bulk bill import. Each text value (vendor, payment term, warehouse,
 * item, location, account) is paired with a nullable id, and bill header fields sit beside item
 * and expense line fields in the same row. Error and ErrorReason let each row carry its own
 * failure state, so a batch can report rows one by one.
 */
namespace OMS.Models.Shared.Bill;

public class BulkCreateBillsModel 
{
    public string? Vendor { get; set; }
    public long? VendorId { get; set; }
    public string? BillNumber { get; set; }
    public long? BillId { get; set; }
    public string? PaymentTerm { get; set; }
    public long? PaymentTermId { get; set; }
    public DateTime BillDate { get; set; }
    public DateTime DueDate { get; set; }
    public string? Warehouse { get; set; }
    public long? WarehouseId { get; set; }
    public string? ItemName { get; set; }
    public long? ItemId { get; set; }
    public long? ItemUnitOfMeasureId { get; set; }
    public decimal? ItemQty { get; set; }
    public string? ItemLocation { get; set; }
    public long? ItemLocationId { get; set; }
    public decimal? ItemCost { get; set; }
    public string? Account { get; set; }
    public long? AccountId { get; set; }
    public decimal? ExpenseAmount { get; set; }
    public string? QbId { get; set; }
    public string? QbSyncToken { get; set; }
    public bool Error { get; set; }
    public string? ErrorReason { get; set; }
}
