/*
 * Input naming one item, the production-request lines whose quantities apply, and an optional
 * warehouse.
 */
using System.Collections.Generic;
using OMS.Models.Schedule.Common;

namespace OMS.Models.Schedule.Production.Contracts
{
    public class LoadSubstitutedBillOfMaterialsModel
    {
        public long ItemId { get; set; }
        public IList<ScheduleItemBillOfMaterialProductionRequestInfo> ProductionRequestsInfo { get; set; }
        public long? WarehouseId { get; set; }
    }
}
