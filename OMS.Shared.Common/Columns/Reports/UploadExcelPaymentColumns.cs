/*
 * Header texts for a payment Excel upload: customer, date, amount, memo, QB id and sync token, and
 * error and error reason columns.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelPaymentColumns
    {
        public const string Customer = "Customer";
        public const string PaymentDate = "Payment Date";
        public const string Payment = "Payment";
        public const string Memo = "Memo";
        public const string QBId = "QB Id";
        public const string QBSyncToken = "QB Sync Token";
        public const string Error = "Error";
        public const string ErrorReason = "Error Reason";
    }
}
