/*
 * Wraps one work order item DTO for display. It exposes read-only fields from the model and keeps
 * the task view models linked to the item, and its command opens a chosen task.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.WorkOrder.Simple;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.WorkOrder.Simple;

public class SimpleWorkOrderItemViewModel : NotificationObject<SimpleWorkOrderItemDto>
{
    public ObservableCollection<SimpleWorkOrderTaskViewModel> Tasks { get; set; } = new ();

	public DelegateCommand OpenTaskCommand => GetCommand<DelegateCommand, SimpleWorkOrderTaskViewModel>(() => OpenTaskCommand, OpenTask);
    
    public string Name => Model.Name;

    public string Description => Model.Description;

    public decimal? Qty => Model.Qty;

    public string Uom => Model.UnitOfMeasure?.Abbreviation;

    /// <summary>
    /// Runs the task's own open command; a null task, or a null command, does nothing.
    /// </summary>
    private void OpenTask(SimpleWorkOrderTaskViewModel task)
	{
		((DelegateCommand)task?.OpenTaskCommand)?.Execute(null);
    }
}
