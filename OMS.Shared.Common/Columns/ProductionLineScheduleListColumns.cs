/*
 * Header texts for the production line schedule list, which is shown in four tabs. Instead of one
 * TableKey, the class defines one key per tab (request, schedule, production and closed), so the
 * same column set is keyed four ways.
 */
namespace OMS.Shared.Common.Columns
{
    public class ProductionLineScheduleListColumns
    {
        /// <summary>
        /// All four keys share the same prefix and differ only in the tab suffix.
        /// </summary>
        public const string TableRequestKey = "ProductionLineScheduleListColumnsRequestTab";
        public const string TableScheduleKey = "ProductionLineScheduleListColumnsScheduleTab";
        public const string TableProductionKey = "ProductionLineScheduleListColumnsProductionTab";
        public const string TableClosedKey = "ProductionLineScheduleListColumnsClosedTab";

        public const string SchedulingNumber = "Scheduling #";
        public const string OrderNumber = "Order #";
        public const string WorkorderNumber = "Workorder #";
        public const string Customer = "Customer";
        public const string CustomerPo = "Customer PO";
        public const string Item = "Item";
        public const string Description = "Description";
        public const string UOM = "UOM";
        public const string RequestedQty = "Requested Qty";
        public const string Ordered = "Ordered";
        public const string Shipped = "Shipped";
        public const string ReadyToShip = "Ready to Ship";
        /// <summary>
        /// SchedQty and UnschedQty name the scheduled and unscheduled quantities, abbreviated in
        /// their texts as "Sched." and "Unsched.".
        /// </summary>
        public const string SchedQty = "Sched. Qty";
        public const string UnschedQty = "Unsched. Qty";
        public const string ShippingDate = "Shipping Date";
        public const string StockStatus = "Stock Status";
        public const string PurchaseOrderNumber = "Purchase Order #";
        public const string ExpectedFromPo = "Expected from PO";
        public const string Flow = "Flow";
        public const string InProduction = "In Production";
        public const string NeedToProduce = "Need to Produce";
        /// <summary>
        /// AvailableFromWorkOrder's text writes WorkOrder as one word, unlike WorkorderNumber's
        /// "Workorder #".
        /// </summary>
        public const string AvailableFromWorkOrder = "Available from WorkOrder";
        public const string DateRequested = "Date Requested";
        public const string DueInDays = "Due in days";
        /// <summary>
        /// ItemReceipt's text is "IR #". ProductionStore and Store below are two separate store
        /// columns.
        /// </summary>
        public const string ItemReceipt = "IR #";
        public const string ProductionStore = "Production Store";
        public const string Store = "Store";
    }
}
