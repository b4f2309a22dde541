/*
 * Extends the scheduling plan base with an unread flag, a picked status and an optional assembly
 * order. It also holds the landed cost amount, the landed cost per quantity, related orders and
 * item lines.
 */
using System.Collections.Generic;
using OMS.Domain.Models.Schedule.Common.Base;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Schedule.Production.Models
{
    public class ProductionScheduleListModel : SchedulingModelPlanBase
    {
        public bool UnRead { get; set; }
        public PickedStatus PickedStatus { get; set; }
        public long? AssemblyOrderId { get; set; }
        public decimal? LandedCostAmount { get; set; }
        public decimal? LandedCostAmountPerQty { get; set; }
        public IList<NameDto> RelatedOrders { get; set; }
        public IList<NameQtyDescriptionDto> Items { get; set; }
    }
}
