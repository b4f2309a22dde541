using OMS.Models.Shared.WorkOrder.Simple;

namespace OMS.ViewModels.WorkOrder.Simple.Dialogs;

/// <summary>
/// Input of the quantity-complete dialog of a job task: the task's manual task and station, and the
/// items the task covers.
/// </summary>
public class SimpleJobTaskDialogParameters
{
    public long ManualTaskId { get; set; }

    public string ManualTaskName { get; set; }

    public long WorkOrderStationId { get; set; }

    public IList<SimpleWorkOrderItemDto> Items { get; set; }
}
