/*
 * Describes one bill-of-material line of a scheduled item: the component, its type, needed,
 * allocated and in-stock quantities, availability, unit, default and chosen locations, the
 * production requests it serves, related customers, orders and categories, and an optional
 * adjustment.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common
{
    public class ScheduleItemBillOfMaterialInfoDto
    {
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public ItemType ItemType { get; set; }
        public decimal Qty { get; set; }
        public decimal AllocatedQty { get; set; }
        public long? UnitOfMeasureId { get; set; }
        /// <summary>
        /// The unit is held as a plain string beside its id, not as a unit-of-measure object.
        /// </summary>
        public string UnitOfMeasure { get; set; }
        public decimal InStock { get; set; }
        public InventoryAvailabilityType InventoryAvailability { get; set; }
        public InventoryLocationDto DefaultLocation { get; set; }
        public IList<ScheduleItemBillOfMaterialProductionRequestInfo> ProductionRequestsInfo { get; set; }
        public IList<NameDto> Customers { get; set; }
        public IList<NameDto> Orders { get; set; }
        public IList<NameDescriptionDto> Categories { get; set; }
        public IList<NameDto> RelatedOrders { get; set; }
        /// <summary>
        /// Adjustment quantity and cost are nullable, so null (no adjustment given) stays distinct
        /// from zero.
        /// </summary>
        public decimal? AdjustmentQty { get; set; }
        public decimal? AdjustmentCost { get; set; }
        /// <summary>
        /// Location is a separate field from DefaultLocation; nothing in this class copies one into
        /// the other.
        /// </summary>
        public InventoryLocationDto Location { get; set; }
    }
}
