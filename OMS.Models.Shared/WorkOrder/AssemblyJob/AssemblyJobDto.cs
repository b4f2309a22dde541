/*
 * Describes an assembly job, or a template for one, with its description and its list of tasks.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.WorkOrder.AssemblyJob
{
    public class AssemblyJobDto : NameDto
    {
        public string Description { get; set; }

        public bool IsTemplate { get; set; }

        public IList<AssemblyJobTaskDto> Tasks { get; set; }
    }
}
