/*
 * Constant header texts for the bills-by-vendor detail columns, from order type, date and number
 * to vendor, order total, open balance and store, with a TableKey equal to the class name.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class BillsByVendorDetailReportColumns
    {
        public const string TableKey = "BillsByVendorDetailReportColumns";
        public const string OrderType = "Order Type";
        public const string OrderDate = "Order Date";
        public const string OrderNumber = "Order Number";
        public const string Vendor = "Vendor";
        public const string OrderTotalAmount = "Order Total";
        public const string OpenBalance = "Open Balance";
        public const string Store = "Store";
    }
}
