/*
 * A bindable wrapper around one work order item DTO. The constructor leaves Tasks as an empty
 * collection, so any task view models must be added by whoever holds the instance after
 * construction.
 */
using System.Collections.ObjectModel;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.ViewModels.SaleOrder.SimpleWorkOrder;

public class SimpleWorkOrderJobItemViewModel : NotificationObject<SimpleWorkOrderItemDto>
{
    private ObservableCollection<SimpleWorkOrderJobTaskViewModel> _tasks;

    public SimpleWorkOrderJobItemViewModel(SimpleWorkOrderItemDto model)
    {
        Model = model;
        Tasks = new ObservableCollection<SimpleWorkOrderJobTaskViewModel>();
    }

    public ObservableCollection<SimpleWorkOrderJobTaskViewModel> Tasks { get => _tasks; private set => _tasks = value; }
}
