/*
 * Defines the column-name strings for import result sheets, grouped by the comments above each
 * block: bills, invoices, customers, payments, products, vendors, serials, expense items, proforma
 * invoices and invoices. Every member is a public const string, so its value is compiled into each
 * caller, and a changed label only reaches other assemblies once they are rebuilt. The class has
 * no TableKey constant.
 */
namespace OMS.Shared.Common.Columns.Reports;

/// <summary>
/// The group comments only mark where labels are listed. All members are public, so code for any
/// import can read any constant.
/// </summary>
public class ExcelResultAfterImportColumns
{
    // Common
    public const string Vendor = "Vendor";

    // Multi Bill import
    public const string BillNumber = "Bill #";
    /// <summary>
    /// The value is the singular "Payment Term". PaymentTerms further down holds "Payment Terms",
    /// which is a different string, so the two are not interchangeable.
    /// </summary>
    public const string PaymentTerm = "Payment Term";
    public const string BillDate = "Bill Date";
    public const string DueDate = "Due Date";
    /// <summary>
    /// The visible text is "Store", not the member name.
    /// ReceivingByVendorDetailReportColumns.WarehouseName uses the same text.
    /// </summary>
    public const string Warehouse = "Store";
    /// <summary>
    /// The lower-case "item" is part of the value. A case-sensitive string comparison with "Parent
    /// Item" would not match it.
    /// </summary>
    public const string ParentItemName = "Parent item";
    public const string ItemName = "Item Name";
    public const string Barcode = "Barcode";
    /// <summary>
    /// As with "Bill #" and "Invoice #", the space before the "#" is part of the label.
    /// </summary>
    public const string ManufacturerPartNumber = "MP #";
    public const string ItemQty = "Item Qty";
    public const string ItemLocation = "Item Location";
    public const string ItemCost = "Item Cost";
    public const string ItemAmount = "Item Amount";
    public const string ItemTaxCode = "Item Tax Code";
    /// <summary>
    /// The member is named Account, but its text is "Expense Account". It is listed beside
    /// ExpenseAmount and ExpenseTaxCode.
    /// </summary>
    public const string Account = "Expense Account";
    public const string ExpenseAmount = "Expense Amount";
    public const string ExpenseTaxCode = "Expense Tax Code";
    /// <summary>
    /// QbId and QbSyncToken are two separate columns with their own labels.
    /// </summary>
    public const string QbId = "QB Id";
    public const string QbSyncToken = "QB Sync Token";
    public const string VariableTax = "Variable Tax";
    /// <summary>
    /// Error and ErrorReason are two distinct labels, "Error" and "Error Reason".
    /// </summary>
    public const string Error = "Error";
    public const string ErrorReason = "Error Reason";

    // Multi Invoice import
    public const string SalesRepresentative = "Sales Representative";
    public const string ReturnQty = "Return Qty";
    /// <summary>
    /// "Item Price" is also the text of Rate in ItemNotReservedReportColumns and
    /// ItemSoldHistoryReportColumns.
    /// </summary>
    public const string ItemPrice = "Item Price";
    public const string TaxRate = "Tax Rate";

    // Multi Customer import
    public const string Company = "Company";
    public const string DisplayName = "Display Name";
    public const string LastName = "Last Name";
    public const string FirstName = "First Name";
    public const string JobTitle = "Job Title";
    /// <summary>
    /// MainPhone reads only "Phone". Mobile, ShipPhone and the vendor WorkPhone and MobilePhone
    /// each have their own text.
    /// </summary>
    public const string MainPhone = "Phone";
    public const string Mobile = "Mobile";
    public const string Email = "Email";
    public const string Website = "Website";
    public const string Notes = "Notes";
    public const string CustomerType = "Customer Type";
    public const string BillingAddress1 = "Billing Address 1";
    public const string BillingAddress2 = "Billing Address 2";
    public const string BillingCity = "Billing City";
    public const string BillingState = "Billing State";
    public const string BillingZip = "Billing Zip";
    public const string ShipDisplayName = "Ship Display Name";
    /// <summary>
    /// ShipCustomerName's text is the shorter "Ship Name", which differs from ShipDisplayName's
    /// "Ship Display Name".
    /// </summary>
    public const string ShipCustomerName = "Ship Name";
    public const string ShipAddress1 = "Ship Address 1";
    public const string ShipAddress2 = "Ship Address 2";
    public const string ShipCity = "Ship City";
    public const string ShipState = "Ship State";
    public const string ShipZip = "Ship Zip";
    public const string ShipPhone = "Ship Phone";
    public const string ShipNotes = "Ship Notes";
    /// <summary>
    /// The "(Yes / No)" suffix, with spaces around the slash, is part of the value. The vendor
    /// labels further down use "(Yes/No)" with no spaces, so the two styles are different strings.
    /// </summary>
    public const string SyncToQb = "Sync to QB (Yes / No)";
    public const string CreditLimit = "Credit Limit";
    /// <summary>
    /// DiscountRate's label ends in "%" rather than spelling out the word.
    /// </summary>
    public const string DiscountRate = "Discount %";
    public const string PriceLevel = "Price Level";
    public const string Taxable = "Tax (Yes / No)";
    /// <summary>
    /// TaxId reads "Tax Exempt ID", while Taxable is the "(Yes / No)" column above it.
    /// </summary>
    public const string TaxId = "Tax Exempt ID";

    // Multi Payment import
    public const string Customer = "Customer";
    public const string InvoiceNumber = "Invoice #";
    public const string InvoiceDate = "Invoice Date";
    public const string OpenBalance = "Open Balance";
    public const string PaymentDate = "Payment Date";
    public const string Payment = "Payment";
    public const string Memo = "Memo";
    public const string Type = "Type";
    public const string Tag = "Tag";

    /// <summary>
    /// These five measure and swing labels follow the payment group without a group comment of
    /// their own.
    /// </summary>
    public const string HeightUnitOfMeasure = "Height Unit Of Measure";
    public const string WidthUnitOfMeasure = "Width Unit Of Measure";
    public const string Jam = "Jam";
    public const string JamUnitOfMeasure = "Jam Unit Of Measure";
    public const string Swing = "Swing";

    // Products_Outgoing_v2
    public const string Upc = "UPC";
    /// <summary>
    /// This value includes " #". ExpirationDateReportColumns.Sku is plain "SKU", so the two do not
    /// match.
    /// </summary>
    public const string Sku = "SKU #";
    public const string ImageLink = "Image Link";
    public const string NewDescription = "New Description";
    public const string Description = "Description";
    public const string Keywords = "Keywords";
    public const string ItemClass = "Item Class";
    public const string Orderable = "Orderable";
    public const string DepartmentName = "Department Name";
    public const string Brand = "Brand";
    public const string Category = "Category";
    public const string MarkVendorAsPreferred = "Mark Vendor As Preferred";
    public const string SafetyStock = "Safety Stock";
    public const string StockItem = "Stock Item";
    public const string CreatePoRequest = "Create PO Request";
    public const string SyncItemAs = "Sync Item As";
    /// <summary>
    /// The member is ReplaceOnSyncItem, but the text drops "Item" and reads "Replace On Sync".
    /// </summary>
    public const string ReplaceOnSyncItem = "Replace On Sync";
    public const string IsDropShip = "Is DropShip";
    /// <summary>
    /// "Serialized item" and "Raw material" keep a lower-case second word, unlike most labels here.
    /// </summary>
    public const string SerializedItem = "Serialized item";
    public const string Package = "Package";
    public const string RawMaterial = "Raw material";
    public const string VendorName = "Vendor Name";
    public const string ManufacturerSku = "Manufacturer SKU";
    /// <summary>
    /// ManufacturerSku ("Manufacturer SKU") and this one ("Manufacturing SKU #") differ in both
    /// wording and the "#", so they name two columns.
    /// </summary>
    public const string ManufacturerSkuNumber = "Manufacturing SKU #";
    public const string OrderCost = "Order Cost";
    public const string ListCost = "List Cost";
    public const string MSRP = "MSRP";
    /// <summary>
    /// Three fixed price levels, A to C, are listed as separate columns. This is apart from the
    /// single PriceLevel label in the customer group.
    /// </summary>
    public const string PriceLevelA = "Price Level A";
    public const string PriceLevelB = "Price Level B";
    public const string PriceLevelC = "Price Level C";
    public const string TaxCode = "Tax Code";
    public const string TaxItem = "Tax Item";
    public const string UomSet = "UOM Set";
    public const string LowestCaseUom = "Lowest Case UOM";
    public const string LowestQtyInCase = "Lowest Qty in Case UOM";
    /// <summary>
    /// Weight, Length, Width and Height all carry the "Per Unit" suffix. This keeps them apart from
    /// the CaseWeight, CaseLength, CaseWidth and CaseHeight labels below.
    /// </summary>
    public const string Weight = "Weight Per Unit";
    public const string Length = "Length Per Unit";
    public const string Width = "Width Per Unit";
    public const string Height = "Height Per Unit";
    public const string PiecesPerUnit = "Pieces per Unit";
    public const string UnitsPerCase = "Units per Case";
    public const string CaseLength = "Case Length";
    public const string CaseWidth = "Case Width";
    public const string CaseHeight = "Case Height";
    public const string CaseWeight = "Case Weight";
    public const string CasePerPallet = "Case Per Pallet";
    public const string SqFtPerCase = "Sq Ft per Case";
    public const string SqFtPerPallet = "Sq Ft per Pallet";
    public const string WeightPerPallet = "Weight Per Pallet";
    public const string IsDefaultCaseRule = "Is Default Case Rule";
    public const string RoundupCaseRule = "Roundup Case Rule";
    public const string ItemType = "Item Type";
    public const string IncomeAccount = "Income Account";
    public const string CogsAccount = "COGS Account";
    public const string AssetAccount = "Asset Account";

    // Multi Vendor import
    public const string CompanyName = "Legal Company Name";
    public const string VendorType = "Vendor Type";
    /// <summary>
    /// The vendor address labels have no "Billing" prefix, unlike the customer group's "Billing
    /// Address 1". City, State and Zip below are likewise unprefixed.
    /// </summary>
    public const string BillingAddressLine1 = "Address Line 1";
    public const string BillingAddressLine2 = "Address Line 2";
    public const string City = "City";
    public const string State = "State";
    public const string Zip = "Zip";
    public const string ShippingAddressLine1 = "Ship Address Line 1";
    public const string ShippingAddressLine2 = "Ship Address Line 2";
    public const string WorkPhone = "Work Phone";
    public const string MobilePhone = "Mobile Phone";
    /// <summary>
    /// EmailNotification, Consignment and CashPayout put "(Yes/No)" directly after the word, with
    /// no spaces.
    /// </summary>
    public const string EmailNotification = "Email Notification(Yes/No)";
    public const string Consignment = "Consignment(Yes/No)";
    public const string CashPayout = "Cash Payout(Yes/No)";

    // Serials_2
    public const string Qty = "Qty";
    /// <summary>
    /// Tags ("Tags") and Tag ("Tag") in the payment group are separate values.
    /// </summary>
    public const string Tags = "Tags";

    // ExpenseItems_Incoming
    public const string Rate = "Rate";

    // ProformaInvoices_v1
    public const string ExpanseItemName = "Expense Item";
    /// <summary>
    /// These Expanse members carry "Expense ..." texts. They stay apart from ItemName, ItemQty and
    /// ItemPrice, so a row can label an expense line and an item line separately.
    /// </summary>
    public const string ExpanseItemQty = "Expense Qty";
    public const string ExpanseItemPrice = "Expense Price";

    /// <summary>
    /// Cost sits outside any group comment.
    /// </summary>
    public const string Cost = "Cost";

    // Multi Invoice, Multi Customer
    public const string CustomerPO = "Customer PO #";

    // Invoice_v3
    public const string CreditNumber = "Credit #";
    public const string ReturnDate = "Return Date";
    public const string SONumber = "SO #";
    public const string SODate = "SO Date";
    public const string QtyToShip = "Qty to Ship";
    public const string DateShipped = "Date Shipped";
    /// <summary>
    /// PaymentTerms, Terms and the earlier PaymentTerm are three distinct strings. Likewise,
    /// SalesRep is separate from SalesRepresentative.
    /// </summary>
    public const string PaymentTerms = "Payment Terms";
    public const string Terms = "Terms";
    public const string SalesRep = "Sales Rep";
    /// <summary>
    /// Unlike the customer Ship* group, this ShipTo set includes a country column.
    /// </summary>
    public const string ShipToAddressName = "Ship To Address Name";
    public const string ShipToAddressLine1 = "Ship To Address Line 1";
    public const string ShipToCity = "Ship To City";
    public const string ShipToState = "Ship To State";
    public const string ShipToZip = "Ship To Zip";
    public const string ShipToCountry = "Ship To Country";
    public const string ShipToPhone = "Ship To Phone";

    /// <summary>
    /// The constants from here to the end of the class have no group comment.
    /// </summary>
    public const string PaymentAmount = "Payment Amount";
    public const string WriteOff = "Write Off";
    public const string ChartOfAccount = "Chart of Account";
    /// <summary>
    /// "PO #" is also the text of PoNumber in the purchase order and receiving report classes.
    /// </summary>
    public const string PurchaseOrderNumber = "PO #";
    public const string PurchaseOrderDate = "PO Date";
    public const string ExpectedDate = "Expected Date";
    public const string ReferenceNumber = "Reference #";
    public const string Name = "Name";
    public const string Values = "Values";
}
