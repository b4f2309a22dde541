/*
 * Groups the ticket rows of one work order for the complete-production panel and carries header
 * values such as work order number, customer and ticket quantity. SetItems builds one row view
 * model per DTO through the dependency locator and links each row back to this group. Rows reach
 * the panel through the group's ParentViewModel, so row edits and ticks can refresh the panel's
 * commands. Both SetItems and DeleteSelectedItems replace the whole collection instead of editing
 * it, so bindings receive a new Items value.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Models.Schedule.Production.CompleteProduction;
using System.Collections.Generic;
using System.Linq;
using OMS.ViewModels.Core.Locators;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CompleteProduction;

public class CompleteProductionWorkOrderFlowGroupViewModel : NotificationObject
{
    #region Private fields
    private ObservableRangeCollection<CompleteProductionWorkOrderFlowItemViewModel> _items;

    private WeakReferenceEx<CompleteProductionPanelViewModel> _parentViewModel;
    #endregion

    #region Public properties
    public CompleteProductionPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CompleteProductionPanelViewModel>(value);
    }

    public ObservableRangeCollection<CompleteProductionWorkOrderFlowItemViewModel> Items
    {
        get => _items;
        private set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public string WorkOrderNumber { get; set; }

    public long? WorkOrderId { get; set; }

    public string CustomerName { get; set; }

    public string TicketFlow { get; set; }

    public decimal TicketQty { get; set; }
    #endregion

    #region Public methods
    public void SetItems(IList<CompleteProductionTicketItemDto> items)
    {
        var itemsList = items.Select(x =>
            {
                var item = DependencyLocatorBase.Initialize<CompleteProductionWorkOrderFlowItemViewModel>();
                item.Model = x;
                item.ParentViewModel = this;
                return item;
            })
            .ToList();
    
        Items = new ObservableRangeCollection<CompleteProductionWorkOrderFlowItemViewModel>(itemsList);
    }

    public void DeleteSelectedItems()
    {
        // This needs SetItems to have run first, because _items is null until then. With three
        // rows and one ticked, the new collection holds the two unticked rows in their original
        // order.
        var items = _items.Where(x => !x.Selected).ToList();
        Items = new ObservableRangeCollection<CompleteProductionWorkOrderFlowItemViewModel>(items);
    }
    #endregion
}
