/*
 * Holds the column-name strings and TableKey for an inventory valuation detail report. Several
 * members have texts that differ from their names.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class InventoryValuationDetailReportColumns
{
    public const string TableKey = nameof(InventoryValuationDetailReportColumns);

    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string OrderType = "Order Type";
    public const string OrderNumber = "Order Number";
    public const string InvoiceNumber = "Invoice #";
    public const string BillNumber = "Bill #";
    public const string BillReference = "Bill Reference #";
    public const string ShippedDate = "Shipped Date";
    public const string Name = "Name";
    public const string Qty = "Qty";
    public const string OnHand = "On Hand";
    public const string Uom = "UOM";
    /// <summary>
    /// The member is named Cost, but its text is "Landed Unit Cost". UnitCost below holds "Unit
    /// Cost".
    /// </summary>
    public const string Cost = "Landed Unit Cost";
    public const string UnitCost = "Unit Cost";
    public const string AvgCogs = "Avg COGS";
    /// <summary>
    /// The naming is crossed: TransactionAmount reads "Transaction Amount Base", while
    /// TransactionAmountWithLanded reads plain "Transaction Amount".
    /// </summary>
    public const string TransactionAmount = "Transaction Amount Base";
    public const string TransactionAmountWithLanded = "Transaction Amount";
    public const string AssetValue = "Asset Value";
    public const string LandedCost = "Landed Cost";
    /// <summary>
    /// LandedCostTotal's text is "Total Landed", which is distinct from LandedCost's "Landed Cost".
    /// </summary>
    public const string LandedCostTotal = "Total Landed";
    public const string InvSourceDocument = "Inv. Source Document";
    public const string QbStatus = "QB Status";
    public const string ReasonNotInQb = "Reason Not In QB";
    public const string QbMatch = "QB Match";
}
