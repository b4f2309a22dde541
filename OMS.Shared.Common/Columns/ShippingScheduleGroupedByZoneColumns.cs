/*
 * Constant header texts for the shipping schedule grouped by zone: ship order and order numbers,
 * customer and ship-to, total quantity, pallets, weight, cases, CBM and zone.
 */
namespace OMS.Shared.Common.Columns
{
    public class ShippingScheduleGroupedByZoneColumns
    {
        public const string TableKey = "Shipping Schedule Grouped by Zone";

        public const string ShipOrderNumber = "Ship Order #";
        public const string OrderNumber = "Order #";
        public const string Customer = "Customer";
        public const string ShipTo = "Ship To";
        public const string TotalQty = "Total Qty";
        public const string Pallets = "Pallets";
        public const string Weight = "Weight";
        public const string Cases = "Cases";
        public const string Cbm = "CBM";
        public const string Zone = "Zone";
    }
}
