/*
 * A list row for an assembly job, in which Tasks is a single string rather than the task list of
 * AssemblyJobDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.WorkOrder.AssemblyJob
{
    public class AssemblyJobListDto : NameDto
    {
        public string Description { get; set; }

        public string Tasks { get; set; }
    }
}
