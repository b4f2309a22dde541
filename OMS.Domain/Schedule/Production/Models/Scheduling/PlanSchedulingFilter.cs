using OMS.Models.Schedule.Common;

namespace OMS.Schedule.Production.Models.Scheduling
{
    /// <summary>
    /// What the production scheduling panel sends: the scheduling infos it plans for and the plan
    /// of each day it schedules.
    /// </summary>
    public class PlanSchedulingFilter
    {
        public IList<SchedulingInfoDto> ScheduleInfos { get; set; } = new List<SchedulingInfoDto>();

        public IList<ProductionPlanSchedulingModel> PlanSchedulingModel { get; set; } = new List<ProductionPlanSchedulingModel>();
    }

    /// <summary>
    /// The server's answer when a plan cannot be fitted in the scheduling window: the scheduling
    /// infos with the dates it moved them to.
    /// </summary>
    public class CheckPlanAvailabilityOutOfSchedulingException
    {
        public PlanSchedulingFilter Items { get; set; } = new PlanSchedulingFilter();
    }
}
