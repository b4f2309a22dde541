namespace OMS.Models.Shared.ExcelModels;

/// <summary>
/// One bill line per row. The bill header fields repeat on every line that belongs to the same
/// bill.
/// </summary>
public class BillItemExcelInfo
{
    /// <summary>
    /// The row's key in an import: the server's report sheet carries it, a row read from the user's
    /// file has none until one is given.
    /// </summary>
    public Guid Id { get; set; }

    public string Vendor { get; set; }
    public long? VendorId { get; set; }

    public string BillNumber { get; set; }
    public long? BillId { get; set; }

    public string PaymentTerm { get; set; }
    public long? PaymentTermId { get; set; }

    public DateTime? BillDate { get; set; }
    public DateTime? DueDate { get; set; }

    public string Warehouse { get; set; }
    public long? WarehouseId { get; set; }

    public string ItemName { get; set; }
    public long? ItemId { get; set; }
    public long? ItemUnitOfMeasureId { get; set; }
    public decimal? ItemQty { get; set; }
    public string ItemLocation { get; set; }
    public long? ItemLocationId { get; set; }
    public decimal? ItemCost { get; set; }

    /// <summary>
    /// Expense lines fill Account and ExpenseAmount, while item lines fill the Item fields.
    /// </summary>
    public string Account { get; set; }
    public long? AccountId { get; set; }
    public decimal? ExpenseAmount { get; set; }

    /// <summary>
    /// Accounting-sync identifiers, needed to update a record that already exists there.
    /// </summary>
    public string QbId { get; set; }
    public string QbSyncToken { get; set; }

    public bool Error { get; set; }
    public string ErrorReason { get; set; }

    /// <summary>
    /// The row's outcome as the import reports it (for a row in error, why).
    /// </summary>
    public string Status { get; set; }
}
