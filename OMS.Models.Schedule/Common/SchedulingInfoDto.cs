/*
 * Row for the production scheduling view. It lists the production requests and orders covered,
 * item name, quantities and zone, and on the scheduled tab also the schedule ids, date, performer,
 * priority and production flow.
 */
using OMS.Models.Shared.Performer;
using OMS.Models.Shared.WorkOrder;
using System.Collections.Generic;
using System;

namespace OMS.Models.Schedule.Common
{
    public class SchedulingInfoDto
    {
        /// <summary>
        ///  Plan row id
        /// </summary>
        public IList<long> ProductionRequestIds { get; set; }

        /// <summary>
        /// Order ids, order numbers and customer names are separate lists; this class does not tie
        /// their positions together.
        /// </summary>
        public IList<long> OrderIds { get; set; }
        public IList<string> OrderNumbers { get; set; }
        public IList<string> CustomerNames { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Request qty
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// Request amount
        /// </summary>
        public decimal Amount { get; set; }
        public string ZoneName { get; set; }

        /// <summary>
        /// Filled on scheduled tab. 
        /// </summary>
        public IList<long> ProductionScheduleIds { get; set; }
        /// <summary>
        /// Filled On Schedule tab
        /// </summary>
        public decimal OrderedQty { get; set; }
        /// <summary>
        /// ScheduleDate is non-nullable, so a row where it is never set carries DateTime.MinValue.
        /// </summary>
        public DateTime ScheduleDate { get; set; }
        public PerformerDto Performer { get; set; }
        public int Priority { get; set; }
        public WorkOrderProductionFlowDto ProductionFlowDto { get; set; }
        public string Number { get; set; }
    }
}
