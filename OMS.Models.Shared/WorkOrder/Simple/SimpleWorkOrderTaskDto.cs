/*
 * A full simple work order task, which can belong to a simple work order or to one of its jobs. It
 * carries the manual task, status, station, assigned user, due date, quantities, note, items, a
 * template flag and the item selection for an action. The raw ids are marked JsonIgnore, so the
 * JSON carries the related objects instead.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder.Simple;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ManualTask;
using OMS.Models.Shared.User;
using Newtonsoft.Json;

namespace OMS.Models.Shared.WorkOrder.Simple;

public class SimpleWorkOrderTaskDto : BaseDto
{
    public string Name { get; set; }

    /// <summary>
    /// The parent ids are neither written to nor read from JSON, so they are only set in code.
    /// </summary>
    [JsonIgnore]
    public long? SimpleWorkOrderId { get; set; }

    [JsonIgnore]
    public long? SimpleWorkOrderJobId { get; set; }

    [JsonIgnore]
    public long? ManualTaskId { get; set; }
    public ManualTaskDto ManualTask { get; set; }
    public SimpleWorkOrderTaskStatus Status { get; set; }
    [JsonIgnore]
    public long? WorkOrderStationId { get; set; }
    public NameDescriptionDto WorkOrderStation { get; set; }
    [JsonIgnore]
    public long? UserId { get; set; }
    /// <summary>
    /// The JSON carries the User object, not UserId.
    /// </summary>
    public UserDto User { get; set; }
    public DateTime? DueDate { get; set; }
    public decimal? Qty { get; set; }
    public decimal? CompleteQty { get; set; }
    public string Note { get; set; }
    public bool Template { get; set; }
    /// <summary>
    /// Items are the task's own lines, and ItemIdentifiers selects among them by their
    /// UniqueIdentifier Guids.
    /// </summary>
    public IList<SimpleWorkOrderItemDto> Items { get; set; }

    /// <summary>Какие Items выбрать с фронта для действия. Если null - все.</summary>
    public IList<Guid> ItemIdentifiers { get; set; }

    /// <summary>
    /// Используется, когда таск создается отдельно от SimpleWorkOrder и передается sale-order-id.
    /// </summary>
    public bool SaveWithOrder { get; set; }
}
