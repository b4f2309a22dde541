/*
 * Holds one customer credit row of a spreadsheet. Each named lookup (customer, warehouse, sales
 * representative, item, location) sits beside its nullable id, next to the credit number, return
 * date, item quantity, price, amount, tax ids and rate, Qb identifiers and the row's error state.
 * ReturnQty, ItemPrice, ItemAmount and TaxRate are non-nullable, so they read 0 when never set.
 */
namespace OMS.Models.Shared.ExcelModels;

public class CustomerCreditInfo
{
    public long? Id { get; set; }

    public long? CustomerId { get; set; }

    public string Customer { get; set; }

    public string CreditNumber { get; set; }

    public DateTime? ReturnDate { get; set; }

    public long? WarehouseId { get; set; }

    public string Warehouse { get; set; }

    public long? SalesRepresentativeId { get; set; }

    public string SalesRepresentative { get; set; }

    public long? ItemId { get; set; }
    public string ItemName { get; set; }
    public decimal ReturnQty { get; set; }
    public long? InventoryLocationId { get; set; }
    public string ItemLocation { get; set; }
    public decimal ItemPrice { get; set; }
    public decimal ItemAmount { get; set; }

    public long? TaxCodeId { get; set; }
    public long? TaxItemId { get; set; }
    public decimal TaxRate { get; set; }

    public string QBId { get; set; }
    public string QBSyncToken { get; set; }

    public bool Error { get; set; }
    public string ErrorReason { get; set; }
}
