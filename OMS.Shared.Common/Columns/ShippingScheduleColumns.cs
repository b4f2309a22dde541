/*
 * Constant header texts for the shipping schedule grid. The columns span order identity and dates,
 * customer and store, totals and invoice balance, shipping steps, zone, pickers and truck, order
 * and inventory status, pallets, carrier and credit hold, item grouping, reference numbers and
 * creator.
 */
namespace OMS.Shared.Common.Columns
{
    public class ShippingScheduleColumns
    {
        /// <summary>
        /// The key here is "Shipping Schedule", with a space, rather than the class name as in most
        /// sets. The grouped-by-zone grid uses its own key, "Shipping Schedule Grouped by Zone".
        /// </summary>
        public const string TableKey = "Shipping Schedule";

        public const string OrderNumber = "Order #";
        public const string OrderDate = "Order Date";
        /// <summary>
        /// RequestedShipDate and RequestedDateDisplayName hold two texts: the full "Requested Ship
        /// Date" and the shorter "Requested Date".
        /// </summary>
        public const string RequestedShipDate = "Requested Ship Date";
        public const string RequestedDateDisplayName = "Requested Date";
        public const string CustomerPo = "Customer PO";
        /// <summary>
        /// The ship order header is "SHO#" here and in the not-reserved items set, but "Ship Order
        /// #" in the grouped-by-zone set.
        /// </summary>
        public const string ShipOrderNumber = "SHO#";
        public const string ShippingRouteNumber = "Route #";
        public const string CreateDate = "Create Date";
        public const string Customer = "Customer";
        public const string Store = "Store";
        public const string PaymentTerm = "Payment Term";
        public const string Total = "Total";
        public const string InvoiceTotal = "Invoice Total";
        public const string InvoiceOpenBalance = "Invoice Open Balance";
        public const string ShipTo = "Ship To";
        public const string PreShipping = "Pre-Shipping";
        /// <summary>
        /// Several headers are cut short with a period, such as "Shipping Sched.", "Confirm." and
        /// "Invent. Avail". Any exact comparison must include the period.
        /// </summary>
        public const string ShippingSchedule = "Shipping Sched.";
        public const string Confirm = "Confirm.";
        public const string Zone = "Zone";
        public const string Pickers = "Pickers";
        public const string TruckAndDriver = "Truck / Driver";
        public const string Stop = "Stop";
        public const string OrderStatus = "Order Status";
        public const string AwaitingPO = "Awaiting PO";
        public const string Note = "Note";
        public const string InventoryStatus = "Inventory Status";
        public const string PickedStatus = "Picked Status";
        public const string Project = "Project";
        public const string Pallet = "Pallet";
        public const string PalletAssign = "Pallet Assign";
        public const string Carrier = "Carrier";
        public const string LtlStatus = "LTL Status";
        public const string CreditHold = "Credit Hold";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string InventAvail = "Invent. Avail";
        public const string PurchaseOrderNumber = "Purchase Order #";
        public const string RefNumber = "Reference #";
        public const string AmountToCollect = "Amount To Collect";
        public const string CreatedBy = "Created By";
        /// <summary>
        /// ItemColumns holds "Item Columns", a header text of its own; the vendor credit list has
        /// the same constant.
        /// </summary>
        public const string ItemColumns = "Item Columns";
    }
}
