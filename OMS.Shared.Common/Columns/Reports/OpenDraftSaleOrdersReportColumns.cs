/*
 * Holds the column-name strings and TableKey for an open draft sale orders report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class OpenDraftSaleOrdersReportColumns
{
    public const string TableKey = nameof(OpenDraftSaleOrdersReportColumns);

    public const string OrderDate = "Order Date";
    public const string OrderNumber = "Order Number";
    public const string Customer = "Customer";
    public const string Store = "Store";
    public const string OrderAmount = "Order Amount";
    /// <summary>
    /// Discount, OrderAmount and OrderTotal are separate columns.
    /// </summary>
    public const string Discount = "Discount";
    public const string OrderTotal = "Order Total";
    public const string OrderPayment = "Order Payment";
    public const string OpenBalance = "Open Balance";
}
