/*
 * Holds one invoice line. Customer, warehouse, item, tax item and tax code appear as names or as
 * nullable ids. Item quantity, price, amount, tax rate and open balance are plain decimals, so an
 * unset value reads as 0. Error and ErrorReason carry row-level status, and QBId and QBSyncToken
 * hold the accounting identifiers as text.
 */
using System;
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Models.Shared.ExcelModels;

public class InvoiceInfo
{
    //Invoice
    public long? Id { get; set; }
    public long? CustomerId { get; set; }
    public string Customer { get; set; }
    public string InvoiceNumber { get; set; }
    public InvoiceType InvoiceType { get; set; }
    public DateTime? InvoiceDate { get; set; }
    public long? WarehouseId { get; set; }
    public string Warehouse { get; set; }

    //Invoice item
    public long? ItemId { get; set; }
    public string ItemName { get; set; }
    public decimal ItemQty { get; set; }
    public decimal ItemPrice { get; set; }
    public decimal ItemAmount { get; set; }
    public long? TaxItemId { get; set; }
    public long? TaxCodeId { get; set; }
    public decimal TaxRate { get; set; }
    /// <summary>
    /// Not nullable here, while ExcelResultAfterImportInfo declares OpenBalance as decimal?.
    /// </summary>
    public decimal OpenBalance { get; set; }
    public string QBId { get; set; }
    public string QBSyncToken { get; set; }
    public bool Error { get; set; }
    public string ErrorReason { get; set; }
}
