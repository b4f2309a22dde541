/*
 * Gives the header texts of an Amazon payment upload sheet, with Error and Error Reason headers
 * after a blank line. Unlike the report classes, it has no TableKey.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class UploadExcelAmazonPaymentColumns
{
    public const string InvoiceNumber = "Invoice #";
    public const string CustomerPO = "Customer PO #";
    public const string PaymentAmount = "Payment Amount";
    public const string WriteOff = "Write Off";
    public const string ChartOfAccount = "Chart of Account";

    public const string Error = "Error";
    public const string ErrorReason = "Error Reason";
}
