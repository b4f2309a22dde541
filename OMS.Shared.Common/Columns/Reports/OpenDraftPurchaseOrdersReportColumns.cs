/*
 * Holds the column-name strings and TableKey for an open draft purchase orders report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class OpenDraftPurchaseOrdersReportColumns
{
    public const string TableKey = nameof(OpenDraftPurchaseOrdersReportColumns);

    public const string Vendor = "Vendor";
    public const string OrderDate = "Order Date";
    public const string OrderNumber = "Order Number";
    public const string Store = "Store";
    public const string OrderAmount = "Order Amount";
    public const string OrderPayment = "Order Payment";
    /// <summary>
    /// OrderAmount, OrderPayment and OpenBalance are three separate columns.
    /// </summary>
    public const string OpenBalance = "Open Balance";
}
