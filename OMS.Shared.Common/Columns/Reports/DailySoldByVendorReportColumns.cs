/*
 * Constant header texts for the daily sold-by-vendor report. It gives item name, MPN and
 * description with sold, return and Qty columns, then sale, return, discount and total amounts and
 * the vendor.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class DailySoldByVendorReportColumns
    {
        public const string TableKey = "DailySoldByVendorReportColumns";
        public const string Date = "Date";
        public const string Name = "Name";
        public const string Mpn = "MPN";
        public const string Description = "Description";
        public const string SoldQty = "Sold Qty";
        public const string ReturnQty = "Return Qty";
        public const string Qty = "Qty";
        public const string SaleAmount = "Sale Amount";
        public const string ReturnAmount = "Return Amount";
        public const string Discount = "Discount";
        public const string TotalAmount = "Total Amount";
        public const string Vendor = "Vendor";
    }
}
