/*
 * Holds one sales order row. Customer, warehouse, payment term, sales representative, item,
 * expense item and tax each appear as a name, a nullable id, or both. The ship-to address is plain
 * text. Quantities, prices, amounts and tax figures are plain decimals that read as 0 when unset.
 */
using System;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Models.Shared.ExcelModels;

public class SaleOrderInfo
{
    public long? Id { get; set; }
    public long? CustomerId { get; set; }
    public string Customer { get; set; }
    /// <summary>
    /// The order number and date identify the order that this row belongs to.
    /// </summary>
    public string SONumber { get; set; }
    public DateTime? SODate { get; set; }
    public long? WarehouseId { get; set; }
    public string Warehouse { get; set; }
    public long? PaymentTermId { get; set; }
    public string PaymentTerm { get; set; }
    public long? SalesRepresentativeId { get; set; }
    public string SalesRepresentative { get; set; }
    public string ShipToAddressName { get; set; }
    public string ShipToAddressLine1 { get; set; }
    public string ShipToCity { get; set; }
    public string ShipToState { get; set; }
    public string ShipToZip { get; set; }
    public string ShipToCountry { get; set; }
    public string ShipToPhone { get; set; }
    public long? ItemId { get; set; }
    public string ItemName { get; set; }
    /// <summary>
    /// Plain decimals, so a missing quantity or price reads as 0.
    /// </summary>
    public decimal ItemQty { get; set; }
    public decimal ItemPrice { get; set; }
    public decimal ItemAmount { get; set; }
    public string ItemTaxCodeName { get; set; }
    /// <summary>
    /// The expense line has its own nullable id, name, quantity, price, amount and tax code,
    /// separate from the item line.
    /// </summary>
    public long? ExpanseItemId { get; set; }
    public string ExpanseItemName { get; set; }
    public decimal ExpanseItemQty { get; set; }
    public decimal ExpanseItemPrice { get; set; }
    public decimal ExpenseAmount { get; set; }
    public string ExpenseTaxCodeName { get; set; }
    /// <summary>
    /// Both are nullable, so null means no tax code or tax item was resolved.
    /// </summary>
    public long? TaxCodeId { get; set; }
    public long? TaxItemId { get; set; }
    public decimal TaxRate { get; set; }
    public decimal TaxAmount { get; set; }
    /// <summary>
    /// Accounting id and sync token, held as plain strings.
    /// </summary>
    public string QBId { get; set; }
    public string QBSyncToken { get; set; }

    public bool Error { get; set; }
    public string ErrorReason { get; set; }
}
