/*
 * Filter for new production: today and tomorrow flags, an optional date range, batch, order and PO
 * text, customer, item, item set and marker ids, statuses and stations.
 */
using OMS.Models.Schedule.Production.Enums;
using OMS.Models.Shared.Base.Filter;
using System;

namespace OMS.Models.Schedule.Production.Filters
{
    public class NewProductionFilter : BaseFilter
    {
        public bool Today { get; set; }
        public bool Tomorrow { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string BatchNumber { get; set; }
        public string OrderNumber { get; set; }
        public long? CustomerId { get; set; }
        public string CustomerPO { get; set; }
        public long? ItemId { get; set; }
        /// <summary>
        /// These arrays have no initializer, so they are null until set.
        /// </summary>
        public NewProductionStatus[] ProductionStatuses { get; set; }
        public long[] WorkOrderStationIds { get; set; }
        public long? ItemSetId { get; set; }
        public long? MarkerId { get; set; }
    }
}
