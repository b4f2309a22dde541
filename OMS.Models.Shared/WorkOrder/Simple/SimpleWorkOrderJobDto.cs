/*
 * One job of a simple work order, with its number, name, assembly job, note, completion date,
 * tasks and items. AssemblyJobId is kept out of JSON, and the AssemblyJob object is sent instead.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.WorkOrder.Simple;

public class SimpleWorkOrderJobDto : BaseDto
{
    public string Number { get; set; }
    public string Name { get; set; }

    [JsonIgnore]
    public long? AssemblyJobId { get; set; }
    public AssemblyJobListDto AssemblyJob { get; set; }
    public string Note { get; set; }
    public DateTime? CompletedDate { get; set; }
    /// <summary>
    /// These tasks use the full SimpleWorkOrderTaskDto, unlike the edit view, which lists
    /// SimpleWorkOrderTaskListDto entries.
    /// </summary>
    public IList<SimpleWorkOrderTaskDto> Tasks { get; set; }
    public IList<SimpleWorkOrderItemDto> Items { get; set; }
}
