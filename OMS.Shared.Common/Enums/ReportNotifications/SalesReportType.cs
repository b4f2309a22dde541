/*
 * Names the sales report types used by report notifications, numbered 1 to 5 with text in a Name
 * attribute. None is 0 with empty text.
 */
namespace OMS.Shared.Common.Enums.ReportNotifications
{
    public enum SalesReportType
    {
        [Attributes.Name("")]
        None = 0,

        [Attributes.Name("Sold by vendor")]
        SoldByVendor = 1,

        [Attributes.Name("Sales transactions")]
        SalesTransactions = 2,

        [Attributes.Name("Sales Dashboard")]
        SalesDashboard = 3,

        [Attributes.Name("My Tasks")]
        MyTasks = 4,

        [Attributes.Name("Expiration Date")]
        ExpirationDate = 5
    }
}
