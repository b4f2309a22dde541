/*
 * Header texts for a work order raw material inventory report, with one table key for the detail
 * columns and one for a summary column set.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class WorkOrderRawMaterialInventoryReportColumns
    {
        public const string TableKey = "WorkOrderRawMaterialInventoryReportColumns";
        /// <summary>
        /// Second key; the Total and WO Count headers at the end are listed apart from the other
        /// headers.
        /// </summary>
        public const string SummaryTableKey = "WorkOrderRawMaterialInventorySummaryReportColumns";

        /// <summary>
        /// Work order fields: number, produced item, ordered quantity and its unit of measure.
        /// </summary>
        public const string WorkOrderNumber = "WO #";
        public const string ProducedItemName = "Produced Item";
        public const string WoOrderedQty = "WO Qty";
        public const string WoUnitOfMeasureName = "WO UM";
        /// <summary>
        /// Material fields follow, with quantities required, in stock, allocated, available and on
        /// hand.
        /// </summary>
        public const string MaterialItemName = "Material Item";
        public const string Description = "Description";
        public const string RequiredQty = "Required Qty";
        public const string InStockQty = "Stock";
        public const string AllocatedQty = "Allocated";
        public const string AvailableQty = "Available";
        public const string OnHandQty = "On Hand Qty";
        public const string UnitOfMeasureName = "UM";
        public const string BomStatus = "BOM Status";
        public const string WorkOrderStatus = "WO Status";
        /// <summary>
        /// Order# has no space before the sign, unlike WO # above.
        /// </summary>
        public const string OrderNumber = "Order#";
        public const string CustomerPo = "Customer PO";
        public const string CustomerName = "Customer";
        public const string DateRequest = "Date Request";
        public const string ShippingDate = "Shipping Date";
        public const string ProductionStore = "Production Store";
        public const string Store = "Store";

        public const string TotalRequiredQty = "Total Required Qty";
        public const string TotalAllocatedQty = "Total Allocated Qty";
        public const string WorkOrderCount = "WO Count";
    }
}
