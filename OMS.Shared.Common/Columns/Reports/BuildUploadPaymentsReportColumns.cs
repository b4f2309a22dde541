/*
 * Constant header texts for the build and upload payments report. The set starts with PO, invoice,
 * payment, write-off and account columns, then amount and result columns. Unlike most sets here,
 * it has no TableKey.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class BuildUploadPaymentsReportColumns
    {
        public const string CustomerPO = "Customer PO #";
        public const string InvoiceNumber = "Invoice #";
        public const string Payment = "Payment";
        public const string WriteOff = "Write Off";
        public const string ChartOfAccount = "Chart Of Account";
        /// <summary>
        /// The text ends in "$", unlike "Invoice #" for InvoiceNumber, so the two columns have
        /// distinct headers.
        /// </summary>
        public const string AppliedToInvoiceNumber = "Applied To Invoice $";
        public const string OriginalAmount = "Original Amount";
        public const string OpenBalance = "Open Balance";
        /// <summary>
        /// Original Amount, Open Balance, Amount Applied and Write Off Applied are four separate
        /// texts ahead of Discrepancy and Error.
        /// </summary>
        public const string AmountApplied = "Amount Applied";
        public const string WriteOffApplied = "Write Off Applied";
        public const string Discrepancy = "Discrepancy";
        public const string Error = "Error";
    }
}
