/*
 * Holds one imported spreadsheet row as a flat set of settable properties, which the comments
 * group by record kind: bills and their items, credit memos, customers, invoices, bill payments,
 * sales orders, vendors, items, purchase orders and custom columns. There is no logic, so a row of
 * one kind leaves the other groups at their defaults: null for strings, nullable numbers and
 * dates; false for plain bools; zero for plain decimals; and the zero value for the non-nullable
 * enums. Orderable is the one field that starts at a non-default value. References such as vendor,
 * warehouse, account or tax code stay as text; ItemId and UnitOfMeasureId are the only id fields.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.ExcelModels;

public class ExcelResultAfterImportInfo
{
    //Invoice
    public string Vendor { get; set; }
    public string BillNumber { get; set; }
    public string PaymentTerm { get; set; }
    /// <summary>
    /// A nullable date can be null, meaning no date; a plain DateTime would instead hold its
    /// default, DateTime.MinValue.
    /// </summary>
    public DateTime? BillDate { get; set; }
    public DateTime? DueDate { get; set; }
    public string Warehouse { get; set; }

    //Invoice item
    public string ParentItemName { get; set; }
    public string ImageLink { get; set; }
    public bool MarkVendorAsPreferred { get; set; }
    /// <summary>
    /// SafetyStock can be null, but the flags after it are plain bool, so a missing flag cannot be
    /// told apart from false; ItemQbInfo declares the same flags as bool?.
    /// </summary>
    public decimal? SafetyStock { get; set; }
    public bool StockItem { get; set; }
    public bool CreatePoRequest { get; set; }
    /// <summary>
    /// Null means no sync rule was set. A plain enum would fall back to its zero member instead.
    /// </summary>
    public ItemSyncRuleType? SyncItemAs { get; set; }
    /// <summary>
    /// Only the name of the replacement item is held here. ItemQbInfo keeps this name and a
    /// resolved NameDto in separate properties.
    /// </summary>
    public string ReplaceOnSyncItem { get; set; }
    public bool IsDropShip { get; set; }
    public bool SerializedItem { get; set; }
    public bool Package { get; set; }
    public bool RawMaterial { get; set; }
    public string ItemName { get; set; }
    public decimal? ItemQty { get; set; }
    public string ItemLocation { get; set; }
    public decimal? ListCost { get; set; }
    public decimal? MSRP { get; set; }
    public decimal? ItemCost { get; set; }
    public string Account { get; set; }
    public decimal? ExpenseAmount { get; set; }
    public string ExpenseTaxCodeName { get; set; }
    public string QbId { get; set; }
    public string QbSyncToken { get; set; }
    public bool VariableTax { get; set; }
    /// <summary>
    /// The flag and the reason text are independent properties; setting one does not change the
    /// other.
    /// </summary>
    public bool Error { get; set; }
    public string ErrorReason { get; set; }

    //CreditMemo
    public string CreditNumber { get; set; }
    public DateTime? ReturnDate { get; set; }
    public string SalesRepresentative { get; set; }
    /// <summary>
    /// Unlike the nullable amounts above, these credit memo numbers are plain decimals, so an unset
    /// value reads as 0 and cannot be told from a real zero.
    /// </summary>
    public decimal ReturnQty { get; set; }
    public decimal ItemPrice { get; set; }
    public decimal ItemAmount { get; set; }
    public string ItemTaxCodeName { get; set; }
    public decimal TaxRate { get; set; }

    // Customers
    public string Company { get; set; }
    public string DisplayName { get; set; }
    public string LastName { get; set; }
    public string FirstName { get; set; }
    public string JobTitle { get; set; }
    public string MainPhone { get; set; }
    public string Mobile { get; set; }
    public string Email { get; set; }
    public string Website { get; set; }
    public string Notes { get; set; }
    public string CustomerType { get; set; }
    public string BillingAddress1 { get; set; }
    public string BillingAddress2 { get; set; }
    public string BillingCity { get; set; }
    public string BillingState { get; set; }
    public string BillingZip { get; set; }
    public string ShipDisplayName { get; set; }
    public string ShipCustomerName { get; set; }
    public string ShipAddress1 { get; set; }
    public string ShipAddress2 { get; set; }
    public string ShipCity { get; set; }
    public string ShipState { get; set; }
    public string ShipZip { get; set; }
    public string ShipPhone { get; set; }
    public string ShipNotes { get; set; }

    /// <summary>
    /// A three-state flag: true, false, or null when no value was set.
    /// </summary>
    public bool? SyncToQb { get; set; }
    public decimal? CreditLimit { get; set; }
    public decimal? DiscountRate { get; set; }
    public string PriceLevel { get; set; }
    public bool Taxable { get; set; }
    public string TaxItem { get; set; }
    public string TaxId { get; set; }

    //Invoices        
    public string Customer { get; set; }
    public string InvoiceNumber { get; set; }
    /// <summary>
    /// InvoiceType is not nullable, so a row that never sets it holds the enum's zero value, not
    /// null.
    /// </summary>
    public InvoiceType InvoiceType { get; set; }
    public DateTime? InvoiceDate { get; set; }
    public decimal? OpenBalance { get; set; }

    //BillPayments        
    public DateTime? PaymentDate { get; set; }
    public decimal? Payment { get; set; }
    /// <summary>
    /// Like InvoiceType, PaymentType defaults to the enum's zero value.
    /// </summary>
    public PaymentType PaymentType { get; set; }
    public string Memo { get; set; }

    //Sales Orders 
    public string SONumber { get; set; }
    public DateTime? SODate { get; set; }
    public string ShipToAddressName { get; set; }
    public string ShipToAddressLine1 { get; set; }
    public string ShipToCity { get; set; }
    public string ShipToState { get; set; }
    public string ShipToZip { get; set; }
    public string ShipToCountry { get; set; }
    public string ShipToPhone { get; set; }
    public string ExpanseItemName { get; set; }
    /// <summary>
    /// Expense line quantity, price and tax amount are plain decimals and default to 0.
    /// </summary>
    public decimal ExpanseItemQty { get; set; }
    public decimal ExpanseItemPrice { get; set; }
    public decimal TaxAmount { get; set; }

    //Vendors
    public string CompanyName { get; set; }
    public string VendorType { get; set; }
    public string BillingAddressLine1 { get; set; }
    public string BillingAddressLine2 { get; set; }
    public string ShippingAddressLine1 { get; set; }
    public string ShippingAddressLine2 { get; set; }
    public string ShippingCity { get; set; }
    public string ShippingState { get; set; }
    public string ShippingZip { get; set; }
    public string WorkPhone { get; set; }
    public string MobilePhone { get; set; }
    public bool EmailNotification { get; set; }
    public bool Consignment { get; set; }
    public bool CashPayout { get; set; }

    //Items
    public string Description { get; set; }
    public string Barcode { get; set; }
    public string ManufacturerPartNumber { get; set; }
    public string Tags { get; set; }
    public decimal? Qty { get; set; }
    public decimal? Rate { get; set; }
    public string SKU { get; set; }
    /// <summary>
    /// One of only two id fields in this type; the other references in the item group stay as
    /// names.
    /// </summary>
    public long? ItemId { get; set; }
    public string UPC { get; set; }
    public bool UPCNotOriginal { get; set; }
    public bool SKUNotOriginal { get; set; }
    /// <summary>
    /// The names are kept as single strings. ItemQbInfo pairs each of them with a list of resolved
    /// dtos.
    /// </summary>
    public string ItemClassNames { get; set; }
    public string DepartmentName { get; set; }
    public string BrandNames { get; set; }
    public string CategoryNames { get; set; }
    public string VendorName { get; set; }
    public string ManufacturingSku { get; set; }
    public decimal? PriceLevelA { get; set; }
    public decimal? PriceLevelB { get; set; }
    public decimal? PriceLevelC { get; set; }

    public string TaxCode { get; set; }
    public string UomSet { get; set; }
    public string LowestCaseUom { get; set; }
    public decimal? LowestQtyInCase { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public decimal? Height { get; set; }
    public decimal? Length { get; set; }
    public decimal? Width { get; set; }
    public decimal? Weight { get; set; }
    public decimal? Adjustment { get; set; }
    public decimal? PiecesPerUnit { get; set; }
    public decimal? UnitsPerCase { get; set; }
    public decimal? CaseLength { get; set; }
    public decimal? CaseWidth { get; set; }
    public decimal? CaseHeight { get; set; }
    public decimal? CaseWeight { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? SqFtPerCase { get; set; }
    public decimal? SqFtPerPallet { get; set; }
    public decimal? WeightPerPallet { get; set; }
    /// <summary>
    /// The case rule flags are nullable, so null means the rule was not given.
    /// </summary>
    public bool? IsDefaultCaseRule { get; set; }
    public bool? RoundupCaseRule { get; set; }
    public string AssetAccountName { get; set; }
    public string IncomeAccountName { get; set; }
    public string COGSAccountName { get; set; }
    public ItemType? ItemType { get; set; }
    public string CustomerPO { get; set; }
    public decimal? WriteOff { get; set; }
    public string ChartOfAccount { get; set; }

    // Purchase orders
    public string PurchaseOrderNumber { get; set; }
    public DateTime? PurchaseOrderDate { get; set; }
    public DateTime? ExpectedDate { get; set; }
    public string ReferenceNumber { get; set; }

    //CustomColumnsInfo
    public string Name { get; set; }
    public string Type { get; set; }
    public string Values { get; set; }

    /// <summary>
    /// Starts as true, so a row that never sets it reads as orderable. Because it is bool?, it can
    /// still be set to null.
    /// </summary>
    public bool? Orderable { get; set; } = true;
    public string Keywords { get; set; }

    //Colors
    public string Colors { get; set; }
    //Sizes
    public string Sizes { get; set; }
    /// <summary>
    /// QtyToShip is numeric, but DateShipped is held as a string, so no date parsing takes place at
    /// this level.
    /// </summary>
    public decimal? QtyToShip { get; set; }
    //Shipped Date
    public string DateShipped { get; set; }
    //Dynamic Items
    public string DynamicItems { get; set; }
    /// <summary>
    /// Has no initializer and is null until assigned, unlike the custom field lists in ItemInfo,
    /// which start empty.
    /// </summary>
    public Dictionary<string, string> CustomColumns { get; set; }
}
