/*
 * Constant header texts for the not-reserved items view of the shipping schedule. Order fields
 * come first, then, after a blank line, item fields including Not Reserved Qty. There is no
 * TableKey.
 */
namespace OMS.Shared.Common.Columns
{
    public class ShippingScheduleNotReservedItemsColumns
    {
        public const string OrderNumber = "Order #";
        public const string OrderDate = "Order Date";
        public const string CustomerPo = "Customer PO";
        public const string ShipOrderNumber = "SHO#";
        public const string ShipDate = "Ship Date";
        public const string Customer = "Customer";
        public const string Store = "Store";
        public const string ShipTo = "Ship To";
        public const string Note = "Note";
        public const string RefNumber = "Reference #";

        /// <summary>
        /// Item fields start here. NumOfCases reads "Num Of Cases" without the period used in other
        /// sets, and UnitOfMeasureName reads "UOM".
        /// </summary>
        public const string ItemName = "Item Name";
        public const string ItemDescription = "Item Description";
        public const string Qty = "Qty";
        public const string NotReservedQty = "Not Reserved Qty";
        public const string UnitsPerCase = "Units Per Case";
        public const string NumOfCases = "Num Of Cases";
        public const string UnitOfMeasureName = "UOM";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string ItemStatus = "Item Status";
    }
}
