/*
 * Holds the fixed header texts for a receiving-by-vendor summary report as public string
 * constants, plus a TableKey that spells out the class name. Nothing here is computed, and each
 * value is the literal text of one column.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ReceivingByVendorSummaryReportColumns
{
    /// <summary>
    /// TableKey is a plain literal rather than nameof, so renaming the class leaves this string
    /// unchanged unless it is edited by hand.
    /// </summary>
    public const string TableKey = "ReceivingByVendorSummaryReportColumns";

    public const string VendorName = "Vendor Name";
    public const string QtyReceived = "Qty Received";
    public const string Received = "Received";
    public const string QtyOpenOnOrder = "Qty Open on Order";
    public const string OpenOnOrder = "Open on Order";
    public const string VendorCreditQty = "Vendor Credit Qty";
    public const string VendorCreditTotal = "Vendor Credit Total";
    public const string TotalExpenses = "Total Expenses";
    public const string LandedCost = "Landed Cost";
    public const string TotalCost = "Total Cost";
    public const string BillCount = "Bill Count";
    public const string PoCount = "PO Count";
    public const string VcCreditCount = "VC Credit Count";
    public const string QtyAvailable = "Qty Available";
    public const string QtySold = "Qty Sold";
    public const string QtyAllocated = "Qty Allocated";
    public const string QtyRequested = "Qty Requested";
    public const string VendorOpenBalance = "Vendor Open Balance";
}
