/*
 * Header texts and TableKey for the order checklist grid: title, brands, categories and order
 * types.
 */
namespace OMS.Shared.Common.Columns
{
    public class OrderChecklistColumns
    {
        public const string TableKey = "OrderChecklistColumns";

        public const string Title = "Title";
        public const string Brands = "Brands";
        public const string Categories = "Categories";
        public const string OrderTypes = "Order Types";
    }
}
