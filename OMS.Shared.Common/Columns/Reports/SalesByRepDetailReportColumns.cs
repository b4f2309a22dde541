/*
 * Defines the header texts of a per-order sales-by-rep detail report as constants, with TableKey
 * equal to the class name. It carries order, customer and rep columns and money totals, but no
 * cost columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByRepDetailReportColumns
{
    public const string TableKey = "SalesByRepDetailReportColumns";

    public const string SalesRep = "Sales Rep";
    /// <summary>
    /// AlternativeRep has the same text, "Alternative Rep", as the AltRep constants in the other
    /// classes.
    /// </summary>
    public const string AlternativeRep = "Alternative Rep";
    public const string OrderType = "Order Type";
    public const string OrderDate = "Order Date";
    public const string OrderNumber = "Order Number";
    public const string Customer = "Customer";
    public const string QtySold = "Qty Sold";
    public const string QtyReturned = "Qty Returned";
    public const string ExcludedItemSales = "Excluded Item Sales";
    public const string OrdersTotalAmount = "Orders Total Amount";
    public const string Discount = "Discount";
    public const string OpenBalance = "Open Balance";
    public const string CustomerType = "Customer Type";
    public const string Store = "Store";
}
