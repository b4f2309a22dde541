/*
 * Holds one row of a purchase order list. Each reference (vendor, purchase order, warehouse,
 * payment term, item, unit of measure, expense account) is kept as text, as a nullable id, or as
 * both. Item and expense quantities and amounts are nullable. QbId and QbSyncToken hold accounting
 * identifiers, and Error and ErrorReason carry row status.
 */
using System;

namespace OMS.Models.Shared.ExcelModels;

public class PurchaseOrderListExcelInfo
{
    public string Vendor { get; set; }
    public long? VendorId { get; set; }

    public string PurchaseOrderNumber { get; set; }
    public long? PurchaseOrderId { get; set; }
    public DateTime? PurchaseOrderDate { get; set; }
    public DateTime? ExpectedDate { get; set; }
    public string Warehouse { get; set; }
    public long? WarehouseId { get; set; }
    public string PaymentTerm { get; set; }
    public long? PaymentTermId { get; set; }
    public string ReferenceNumber { get; set; }

    //Items
    public string ItemName { get; set; }
    public long? ItemId { get; set; }
    /// <summary>
    /// An id with no matching text property, unlike the other references here.
    /// </summary>
    public long? ItemUnitOfMeasureId { get; set; }
    public decimal? ItemQty { get; set; }
    public decimal? ItemCost { get; set; }
    public decimal? ItemAmount { get; set; }

    //Expenses

    public string ExpenseAccount { get; set; }
    public long? ExpenseAccountId { get; set; }
    /// <summary>
    /// Expense amount is nullable, so null means no expense was given.
    /// </summary>
    public decimal? ExpenseAmount { get; set; }

    public string QbId { get; set; }
    public string QbSyncToken { get; set; }
    public bool Error { get; set; }
    public string ErrorReason { get; set; }
}
