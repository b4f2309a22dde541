/*
 * Header texts for a vendor balance detail report: vendor, order type, order and due dates, order
 * number, total, open balance and aging.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class VendorBalanceDetailReportColumns
    {
        public const string TableKey = "VendorBalanceDetailReportColumns";
        public const string Vendor = "Vendor";
        public const string OrderType = "Order Type";
        public const string OrderDate = "Order Date";
        public const string DueDate = "Due Date";
        public const string OrderNumber = "Order Number";
        public const string OrderTotal = "Order Total";
        public const string OpenBalance = "Open Balance";
        public const string Aging = "Aging";
    }
}
