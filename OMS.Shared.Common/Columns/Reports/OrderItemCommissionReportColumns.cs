/*
 * Holds three column keys for an order item commission report: two from nameof and "Order #" as a
 * literal.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class OrderItemCommissionReportColumns
{
    public const string OrderId = nameof(OrderId);
    public const string OrderType = nameof(OrderType);
    public const string OrderNumber = "Order #";
}
