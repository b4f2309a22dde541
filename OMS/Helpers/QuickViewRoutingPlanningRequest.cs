using System;
using OMS.Shared.Common.Enums;

namespace OMS.Helpers
{
    /// <summary>
    /// Routing plan of one document edited in a quick view: the planned pickup date and shipping
    /// zone, with the version of the document the plan was made on.
    /// </summary>
    public class QuickViewRoutingPlanningRequest
    {
        public long? EntityId { get; set; }

        public BusinessObjectType EntityType { get; set; }

        public long EntityVersion { get; set; }

        public DateTime? PlannedShippingDate { get; set; }

        public long? PlannedShippingZoneId { get; set; }
    }
}
