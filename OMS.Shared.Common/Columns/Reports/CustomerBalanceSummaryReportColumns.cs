/*
 * Constant header texts for the customer balance summary: customer and parent customer, phone, two
 * reps, open balance and customer type, under a TableKey equal to the class name.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class CustomerBalanceSummaryReportColumns
    {
        public const string TableKey = "CustomerBalanceSummaryReportColumns";
        public const string Customer = "Customer";
        public const string ParentCustomer = "Parent Customer";
        public const string Phone = "Phone";
        public const string Rep = "Rep";
        public const string AltRep = "Alternative Rep";
        public const string OpenBalance = "Open Balance";
        public const string CustomerType = "Customer Type";
    }
}
