/*
 * Holds the column-name strings and TableKey for a receiving-by-item summary report. It repeats
 * most of the PO columns of the detail report and adds stock and request quantities.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ReceivingByItemSummaryReportColumns
{
    public const string TableKey = nameof(ReceivingByItemSummaryReportColumns);

    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string Uom = "UOM";
    public const string VendorName = "Vendor Name";
    public const string PoDate = "PO Date";
    public const string PoNumber = "PO #";
    public const string SltNumber = "SLT #";
    public const string VendorPoNumber = "Vendor PO #";
    public const string ExpectedDate = "Expected Date";
    /// <summary>
    /// Same paired " / " labels as in ReceivingByItemDetailReportColumns.
    /// </summary>
    public const string QtyOnPoAndOpenOnOrderQty = "Qty on PO / Open on Order Qty";
    public const string PoAmountAndReceivedAmount = "PO Amount / Received Amount";
    public const string PoStatus = "PO Status";
    /// <summary>
    /// Here the summary uses "Qty Received" and "Received". The detail report uses "Received Qty"
    /// and "Received Amount" instead.
    /// </summary>
    public const string QtyReceived = "Qty Received";
    public const string Received = "Received";
    public const string QtyReturnedFromVendor = "Qty Returned from Vendor";
    public const string ReturnedFromVendor = "Returned from Vendor";
    public const string QtySold = "Qty Sold";
    public const string QtyAvailableInStock = "Qty Available in Stock";
    public const string QtyAllocated = "Qty Allocated";
    /// <summary>
    /// The lower-case "not" is part of "Qty not Reserved".
    /// </summary>
    public const string QtyNotReserved = "Qty not Reserved";
    public const string QtyRequested = "Qty Requested";
    public const string LandedCost = "Landed Cost";
    public const string TotalCostInStock = "Total Cost in Stock";
    public const string TotalAmountInStock = "Total Amount in Stock";
}
