/*
 * One line of an inventory reservation: the item, quantity and cost, location and unit, who added
 * it, and the linked production request info. A list is also kept for the ids of adjustments
 * created for it.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common.Contracts
{
    public class ReserveInventoryItemContract
    {
        /// <summary>
        /// The constructor starts the id list empty, so a consumer can add created adjustment ids
        /// without a null check. The public setter can still replace the list.
        /// </summary>
        public ReserveInventoryItemContract()
        {
            CreatedInventoryAdjustmentIds = new List<long>();
        }
        public IList<ScheduleItemBillOfMaterialProductionRequestInfo> ProductionRequestsInfo { get; set; }
        public InventoryAvailabilityType ReserveType { get; set; }
        public long ItemId { get; set; }
        public decimal? AdjustmentQty { get; set; }
        public decimal? AdjustmentCost { get; set; }
        public long? LocationId { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public long? AddedById { get; set; }
        public string OrderName { get; set; }
        public BusinessObjectType AddedByType { get; set; }
        public string AddedByPanel { get; set; }
        /// <summary>
        /// not required parameter use if you need and id's of created adjustments
        /// </summary>
        public IList<long> CreatedInventoryAdjustmentIds { get; set; }
    }
}
