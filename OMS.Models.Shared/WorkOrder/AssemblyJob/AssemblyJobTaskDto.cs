/*
 * Links an assembly job to one manual task. The manual task id is hidden from JSON, so only the
 * ManualTask object is serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ManualTask;

namespace OMS.Models.Shared.WorkOrder.AssemblyJob
{
    public class AssemblyJobTaskDto : BaseDto
    {
        public long? AssemblyJobId { get; set; }

        [JsonIgnore]
        public long? ManualTaskId { get; set; }

        public ManualTaskDto ManualTask { get; set; }
    }
}
