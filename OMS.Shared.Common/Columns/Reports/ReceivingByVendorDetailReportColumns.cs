/*
 * Holds the column-name strings and TableKey for a receiving-by-vendor detail report. The columns
 * cover PO, bill, return, expense and balance details.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ReceivingByVendorDetailReportColumns
{
    public const string TableKey = nameof(ReceivingByVendorDetailReportColumns);

    public const string OrderType = "Order Type";
    public const string PurchaseOrderDate = "PO Date";
    public const string PoNumber = "PO #";
    public const string SltNumber = "SLT #";
    public const string VendorName = "Vendor Name";
    public const string VendorPoNumber = "Vendor PO #";
    public const string ExpectedDate = "Expected Date";
    public const string QtyOnPoAndOpenOnOrderQty = "Qty on PO / Open on Order Qty";
    /// <summary>
    /// The member is PoAndReceivedAmount, but its text matches PoAmountAndReceivedAmount in the
    /// receiving-by-item classes.
    /// </summary>
    public const string PoAndReceivedAmount = "PO Amount / Received Amount";
    public const string PoStatus = "PO Status";
    public const string BillNumberAndVendorCreditNumber = "Bill # / VC #";
    public const string ReferenceNumber = "Reference #";
    public const string ReceivedQty = "Received Qty";
    public const string ReceivedAmount = "Received Amount";
    public const string QtyReturn = "Qty Return";
    public const string ReturnAmount = "Return Amount";
    public const string TotalExpenses = "Total Expenses";
    public const string LandedCost = "Landed Cost";
    public const string TotalCost = "Total Cost";
    /// <summary>
    /// WarehouseName reads "Store".
    /// </summary>
    public const string WarehouseName = "Store";
    public const string VendorOpenBalance = "Vendor Open Balance";
}
