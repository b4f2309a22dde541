/*
 * Constant header texts for the shipping routes grid: delivery date, truck driver, order count,
 * total weight and status, under a TableKey equal to the class name.
 */
namespace OMS.Shared.Common.Columns
{
    public class ShippingRoutesColumns
    {
        public const string TableKey = "ShippingRoutesColumns";
        public const string DeliveryDate = "Delivery Date";
        public const string TruckDriver = "Truck Driver";
        public const string OrdersCount = "Orders Count";
        public const string TotalWeight = "Total Weight";
        public const string Status = "Status";
    }
}
