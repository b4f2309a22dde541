/*
 * Header texts for a voucher history report: number, date, amount, open balance and a usage
 * restriction column.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class VoucherHistoryReportColumns
    {
        public const string TableKey = "VoucherHistoryReportColumns";
        public const string VoucherNumber = "Voucher #";
        public const string Date = "Date";
        public const string Amount = "Amount";
        public const string OpenBalance = "Open Balance";
        public const string CanBeUsedOnlyAt = "Can be used only at";
    }
}
