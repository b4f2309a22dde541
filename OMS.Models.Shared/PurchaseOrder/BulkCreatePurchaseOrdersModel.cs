/*
 * Holds one flattened row for bulk purchase order creation, mixing order header fields with a
 * single item line and a single expense line.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class BulkCreatePurchaseOrdersModel
{
    /// <summary>
    /// Vendor, warehouse, payment term, item and expense account each come as a text value with a
    /// nullable id beside it.
    /// </summary>
    public string Vendor { get; set; }
    public long? VendorId { get; set; }

    public string PurchaseOrderNumber { get; set; }
    public long? PurchaseOrderId { get; set; }
    /// <summary>
    /// This field is not nullable, so an unset value is DateTime.MinValue.
    /// </summary>
    public DateTime PurchaseOrderDate { get; set; }
    public DateTime? ExpectedDate { get; set; }

    public string Warehouse { get; set; }
    public long? WarehouseId { get; set; }

    public string PaymentTerm { get; set; }
    public long? PaymentTermId { get; set; }

    public string ReferenceNumber { get; set; }

    public string ItemName { get; set; }
    public long? ItemId { get; set; }
    public long? ItemUnitOfMeasureId { get; set; }

    public decimal? ItemQty { get; set; }
    public decimal? ItemCost { get; set; }
    public decimal? ItemAmount { get; set; }

    public string ExpenseAccount { get; set; }
    public long? ExpenseAccountId { get; set; }
    public decimal? ExpenseAmount { get; set; }

    public string QbId { get; set; }
    public string QbSyncToken { get; set; }
}
