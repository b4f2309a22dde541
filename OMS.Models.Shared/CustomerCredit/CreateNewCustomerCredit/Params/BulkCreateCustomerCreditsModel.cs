/*
 * One flat row for bulk credit creation. It pairs each optional id (customer, warehouse, sales
 * rep, item, location) with a display string, and it adds quantity, price and tax figures.
 */
namespace OMS.Models.Shared.CustomerCredit.CreateNewCustomerCredit.Params;

public class BulkCreateCustomerCreditsModel
{
    /// <summary>
    /// Nullable, so a row can arrive without an existing credit id.
    /// </summary>
    public long? Id { get; set; }
    /// <summary>
    /// Id and name travel side by side, so a row can carry the text even when the id was not
    /// resolved.
    /// </summary>
    public long? CustomerId { get; set; }
    public string Customer { get; set; }
    public string CreditNumber { get; set; }
    public DateTime ReturnDate { get; set; }
    public long? WarehouseId { get; set; }
    public string Warehouse { get; set; }
    public long? SalesRepresentativeId { get; set; }
    public string SalesRepresentative { get; set; }
    public long? ItemId { get; set; }
    public string ItemName { get; set; }
    public decimal ItemAmount { get; set; }
    public decimal ReturnQty { get; set; }
    public long? InventoryLocationId { get; set; }
    public string ItemLocation { get; set; }
    public decimal ItemPrice { get; set; }
    public long? TaxCodeId { get; set; }
    public long? TaxItemId { get; set; }
    public decimal TaxRate { get; set; }
    /// <summary>
    /// Both are plain strings carried through unchanged by this type.
    /// </summary>
    public string QBId { get; set; }
    public string QBSyncToken { get; set; }
}
