/*
 * Constant header texts for the email log grid: recipient and subject, linked customer, vendor and
 * order, create, update and scheduled dates, user, and send status with a failure reason.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class EmailLogsReportColumns
    {
        public const string TableKey = "EmailLogsReportColumns";
        public const string To = "To";
        public const string Subject = "Subject";
        public const string Customer = "Customer";
        public const string Vendor = "Vendor";
        public const string OrderType = "Order Type";
        public const string OrderNumber = "Order #";
        public const string CreateDate = "Create Date";
        public const string UpdateDate = "Update Date";
        public const string ScheduledDate = "Scheduled Date";
        public const string User = "User";
        public const string Status = "Status";
        public const string FailedReason = "Failed Reason";
    }
}
