/*
 * Request body carrying the status to set on a production job item.
 */
using OMS.Models.Schedule.Production.Enums;
using OMS.Models.Shared.Base;

namespace OMS.Models.Schedule.Production.Contracts
{
    public class ChangeProductionJobItemStatusContract : BaseDto
    {
        public ProductionJobItemStatus Status { get; set; }
    }
}
