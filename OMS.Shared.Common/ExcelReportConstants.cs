/*
 * Number and date formats, file extension, MIME type and default row height for generated Excel
 * workbooks.
 */
namespace OMS.Shared.Common
{
    public class ExcelReportConstants
    {
        // Excel Number formats: https://support.office.com/en-us/article/Number-format-codes-5026bbd6-04bc-48cd-bf33-80f18b4eae68
        public const string AmountFormat = "$#,##0.00";
        /// <summary>
        /// Rate shows at least two and at most five decimals: 1234.5 renders as $1,234.50, and
        /// 0.123456 as $0.12346.
        /// </summary>
        public const string RateFormat = "$#,###0.00###";
        public const string PriceFormat = "$#,##0.00";
        public const string QtyFormat = "#,##0.#####";
        public const string DateFormat = "mm/dd/yyyy";
        public const string TextFormat = "@";

        public const string FileExtension = ".xlsx";
        public const string ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

        public const int DefaultRowHeightInPixels = 20;
    }
}
