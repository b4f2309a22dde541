/*
 * Holds the column-name strings and TableKey for a receiving-by-item detail report. Several labels
 * pair two values in one column, separated by " / ".
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ReceivingByItemDetailReportColumns
{
    public const string TableKey = nameof(ReceivingByItemDetailReportColumns);

    public const string OrderType = "Order Type";
    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string Uom = "UOM";
    public const string VendorName = "Vendor Name";
    public const string PoDate = "PO Date";
    public const string PoNumber = "PO #";
    /// <summary>
    /// PoNumber, SltNumber and VendorPoNumber are three separate number columns.
    /// </summary>
    public const string SltNumber = "SLT #";
    public const string VendorPoNumber = "Vendor PO #";
    public const string ExpectedDate = "Expected Date";
    /// <summary>
    /// A single label names both quantities joined by " / ". The whole phrase, including the spaces
    /// around the slash, is the value.
    /// </summary>
    public const string QtyOnPoAndOpenOnOrderQty = "Qty on PO / Open on Order Qty";
    public const string PoAmountAndReceivedAmount = "PO Amount / Received Amount";
    public const string PoStatus = "PO Status";
    /// <summary>
    /// This label also pairs two numbers: "Bill # / VC #".
    /// </summary>
    public const string BillNumberAndVendorCreditNumber = "Bill # / VC #";
    public const string ReferenceNumber = "Reference #";
    public const string ReceivedQty = "Received Qty";
    public const string ReceivedAmount = "Received Amount";
    public const string QtyReturn = "Qty Return";
    public const string ReturnAmount = "Return Amount";
    public const string LandedCost = "Landed Cost";
    public const string TotalCost = "Total Cost";
    public const string QtyAvailableInStock = "Qty Available in Stock";
    public const string QtyAllocated = "Qty Allocated";
    /// <summary>
    /// The text includes "in-stock" with a hyphen.
    /// </summary>
    public const string TotalCostOnInStockItems = "Total Cost on in-stock Items";
    public const string TotalSold = "Total Sold";
    public const string Store = "Store";
}
