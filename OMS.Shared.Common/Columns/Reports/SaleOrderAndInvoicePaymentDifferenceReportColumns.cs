/*
 * Declares the header texts for a report that puts sale order totals and open balances beside
 * invoice totals and open balances, with a Discrepancy column and a TableKey equal to the class
 * name.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class SaleOrderAndInvoicePaymentDifferenceReportColumns
{
    public const string TableKey = "SaleOrderAndInvoicePaymentDifferenceReportColumns";

    public const string SO = "SO #";
    public const string SOTotal = "SO Total";
    public const string SOOpenBalance = "SO Open Balance";

    public const string Invoice = "Invoice #";
    public const string InvoiceTotal = "Invoice Total";
    public const string InvoiceOpenBalance = "Invoice Open Balance";
    public const string Discrepancy = "Discrepancy";
}
