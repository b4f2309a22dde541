/*
 * Lists the column labels of a per-store tax report: item sales, returns, discount, net sales,
 * then taxable, non-taxable and tax-exempt sales, gift card, voucher and tax. TableKey repeats the
 * class name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class TaxReportColumns
{
    public const string TableKey = "TaxReportColumns";

    public const string Store = "Store";
    public const string ItemSales = "Item Sales";
    public const string Returns = "Returns";
    public const string Discount = "Discount";
    public const string NetSales = "Net Sales";
    public const string TaxableSales = "Taxable Sales";
    public const string NonTaxableSales = "Non Taxable Sales";
    public const string TaxExemptSales = "Tax Exempt Sales";
    public const string GiftCard = "Gift Card";
    public const string Voucher = "Voucher";
    public const string Tax = "Tax";
}
