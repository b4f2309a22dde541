using OMS.Models.Schedule.Common.Enums;
using OMS.Models.Shared.Base.Filter;
using System;
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common.Filters
{
    /// <summary>
    /// Filter for the production line schedule; Tab selects which stage's rows are returned.
    /// </summary>
    public class ProductionLineScheduleFilter: BaseFilter
    {
        public ProductionLineScheduleTabs Tab { get; set; }
        /// <summary>
        /// StartDate/EndDate and the Requested pair are separate ranges; either end may be null for
        /// an open range.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string SchedulingNumber { get; set; }
        public string OrderNumber { get; set; }
        public long? CustomerId { get; set; }
        public string CustomerPO { get; set; }
        public DateTime? StartDateRequested { get; set; }
        public DateTime? EndDateRequested { get; set; }
        public long? ItemId { get; set; }
        public string WorkOrderNumber { get; set; }
        public IList<long> Ids { get; set; }

        /// <summary>
        /// The department whose performers the schedule is limited to, when set.
        /// </summary>
        public long? DepartmentId { get; set; }

        /// <summary>
        /// Warehouse where sale order was entered. Required for demo flow 
        /// </summary>
        public long? WarehouseId { get; set; }
        /// <summary>
        /// Warehouse where production is allowed. Required for demo flow 
        /// </summary>
        public long? ProductionWarehouseId { get; set; }
    }
}
