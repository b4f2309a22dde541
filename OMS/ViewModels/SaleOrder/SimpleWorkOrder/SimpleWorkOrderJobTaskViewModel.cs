/*
 * Wraps a work order task DTO so a view can bind to and edit it. Status, quantities, assignee and
 * due date write straight through to the model and raise change notifications. Overdue is derived
 * from the due date. Id and Name also satisfy INameModel by reading and writing the model
 * directly.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Shared.Common.Enums.WorkOrder.Simple;
using System.Collections.ObjectModel;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.SaleOrder.SimpleWorkOrder;

public class SimpleWorkOrderJobTaskViewModel : NotificationObject<SimpleWorkOrderTaskListDto>, INameModel
{
    private ObservableCollection<SimpleWorkOrderItemDto> _items;

    public SimpleWorkOrderJobTaskViewModel(SimpleWorkOrderTaskListDto model)
    {
        Model = model;

        // Normalises a null item list on the DTO itself, so the collection built on the next line
        // and any later reader of Model.Items see an empty list instead of null.
        if (Model.Items == null)
            Model.Items = new List<SimpleWorkOrderItemDto>();
        
        // The ObservableCollection constructor copies the elements, so adding or removing entries
        // in Items later does not change Model.Items.
        Items = new ObservableCollection<SimpleWorkOrderItemDto>(Model.Items);
    }



    public SimpleWorkOrderTaskStatus Status
    {
        get => Model.Status;
        set => SetProperty(() => Status, () => Model.Status, Model, value);
    }

    public decimal? Qty
    {
        get => Model.Qty;
        set => SetProperty(() => Qty, () => Model.Qty, Model, value);
    }

    public decimal? CompleteQty
    {
        get => Model.CompleteQty;
        set => SetProperty(() => CompleteQty, () => Model.CompleteQty, Model, value);
    }

    public string AssignedUser
    {
        get => Model.AssignedUser;
        set => SetProperty(() => AssignedUser, () => Model.AssignedUser, Model, value);
    }

    public DateTime? DueDate
    {
        get => Model.DueDate;
        set
        {
            // Overdue is computed from DueDate, so it is re-announced only when SetProperty
            // returns true for a change of value.
            if (SetProperty(() => DueDate, () => Model.DueDate, Model, value))
                RaisePropertyChanged(() => Overdue, false);
        }
    }

    /// <summary>
    /// A null DueDate compares as false, so the task is not overdue. A due date of yesterday gives
    /// true. Any time today is not before DateTime.Today at midnight, so it gives false.
    /// </summary>
    public bool Overdue => DueDate < DateTime.Today;


    public ObservableCollection<SimpleWorkOrderItemDto> Items { get => _items; private set => _items = value; }

    #region INameModel
    /// <summary>
    /// Id and Name write to the model without raising change notifications, unlike the properties
    /// above.
    /// </summary>
    public long? Id
    {
        get => Model.Id;
        set => Model.Id = value;
    }

    public string Name
    {
        get => Model.Name;
        set => Model.Name = value;
    }

    /// <summary>
    /// These two values live only on the view model and are never copied to Model.
    /// </summary>
    public string ExtendedName { get; set; }
    public BusinessObjectType BusinessObjectType { get; set; }
    #endregion
}
