/*
 * Holds the header texts of a sales-by-store summary report: store, net sales, gift card sales,
 * voucher sales and a total. TableKey repeats the class name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SalesByStoreSummaryReportColumns
{
    public const string TableKey = "SalesByStoreSummaryReportColumns";

    public const string Store = "Store";
    public const string NetSales = "Net Sales";
    public const string GiftCardSales = "Gift Card Sales";
    public const string VoucherSales = "Voucher Sales";
    public const string Total = "Total";
}
