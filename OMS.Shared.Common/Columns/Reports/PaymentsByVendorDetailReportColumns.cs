/*
 * Holds the column-name strings and TableKey for a payments-by-vendor detail report.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class PaymentsByVendorDetailReportColumns
{
    public const string TableKey = nameof(PaymentsByVendorDetailReportColumns);

    public const string Date = "Date";
    /// <summary>
    /// Here PaymentNumber reads "Payment #", not "Payment Number".
    /// </summary>
    public const string PaymentNumber = "Payment #";
    public const string Amount = "Amount";
    public const string Vendor = "Vendor";
    public const string Store = "Store";
}
