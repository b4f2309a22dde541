/*
 * Lets the user review and set the allocation type for a work order's bill of materials lines. The
 * input model arrives in ViewParams under InputModel. Initialization sends one allocation request
 * per line to the allocation manager service for the given warehouse and builds a row view model
 * for each result, pairing result i with input line i. Save copies each row's allocation type back
 * onto the input lines and closes the window with them as the result.
 */
using System.Linq;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.AllocationManager;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core;
using OMS.Resources;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;

namespace OMS.ViewModels.WorkOrder.ProductionLine.AllocationManagement;

public class WorkOrderAllocationManagementViewModel : EditViewModel
{
    /// <summary>
    /// When true, the quantity a row can take is capped at the work order quantity.
    /// </summary>
    public bool IsNotClosed { get; set; } = true;

    private readonly AllocationManagerService _allocationManagerService;

    #region Private fields

    private WorkOrderAllocationManagerInputModel _inputModel;

    private ObservableRangeCollection<WorkOrderAllocationManagementItemViewModel> _items;
    private WorkOrderAllocationManagementItemViewModel _selectedItem;

    #endregion

    public WorkOrderAllocationManagementViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, AllocationManagerService allocationManagerService) : base(validationManager,
        viewParams, navigationManager, messenger)
    {
        _allocationManagerService = allocationManagerService;
    }

    #region Properties
    public ObservableRangeCollection<WorkOrderAllocationManagementItemViewModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public WorkOrderAllocationManagementItemViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            _selectedItem = value;
            RaisePropertyChanged(() => SelectedItem);
        }
    }

    public WorkOrderAllocationManagerInputModel InputModel => _inputModel;

    #endregion

    #region Commands

    #endregion

    #region Methods

    /// <summary>
    /// Refresh allocation info
    /// </summary>
    /// <returns></returns>
    public async Task RefreshAllocationInfo()
    {
        // Runs the save path with no window; the returned result is not used.
        var result = await Save(null);
    }

    #endregion

    #region Override methods

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<WorkOrderAllocationManagerInputModel>("InputModel"))
        {
            _inputModel = ViewParams.Get<WorkOrderAllocationManagerInputModel>("InputModel");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();
        Items = new ObservableRangeCollection<WorkOrderAllocationManagementItemViewModel>();
        var selectedIndex = -1;

        var filter = new List<WorkOrderBillOfMaterialAllocationParam>();
        foreach (var bom in _inputModel.Items)
        {
            // Ordered falls back to zero when the line has no quantity; the item id must be
            // present, while the unit of measure may be null.
            var bomModel = new WorkOrderBillOfMaterialAllocationParam()
            {
                WorkOrderBillOfMaterialId = bom.Model.Id,
                ItemId = bom.Model.Item.Id.Value, Ordered = bom.Qty.GetValueOrDefault(),
                UnitOfMeasureId = bom.Model.UnitOfMeasure?.Id
            };
            filter.Add(bomModel);
        }

        if (_inputModel.SelectedItem != null)
        {
            // The selected line's position is kept so the matching row can be selected after
            // loading; it stays -1 when there is no selection or the line is not in the list.
            selectedIndex = _inputModel.Items.IndexOf(_inputModel.SelectedItem);
        }

        var loadResult = await _allocationManagerService.LoadWorkOrderAllocationInfo(filter, _inputModel.WarehouseId);
        // Rows are matched to input lines by index, so the service result is expected in the same
        // order as the filter, with no more entries than there are input lines.
        for (int i = 0; i < loadResult.Count; i++)
        {
            var newItem = DependencyLocatorBase.Resolve<WorkOrderAllocationManagementItemViewModel>();
            newItem.ParentViewModel = this;
            newItem.Initialize().Forget();
            newItem.Model = loadResult[i];
            newItem.ItemViewModel = _inputModel.Items[i];
            newItem.AllocationType = newItem.ItemViewModel.AllocationType;

            // Example: 5 on hand plus 3 allocated is 8; with 6 on the work order the row can take
            // 6, with 10 it can take 8. A closed work order always gets the plain sum.
            if (IsNotClosed)
            {
                //Maximum available Qty for a selected item = Qty On Hand + Summary Allocated.Needed for Allocated initial qty
                if (newItem.Model.QuantityOnHand + newItem.Model.SummaryAllocated > newItem.Model.QuantityOnWorkOrder)
                {
                    newItem.QuantityAvailable = newItem.Model.QuantityOnWorkOrder; //Maximum allocated Qty is "Ordered"
                }
                else
                {
                    newItem.QuantityAvailable = newItem.Model.QuantityOnHand + newItem.Model.SummaryAllocated;
                }
            }
            else
            {
                newItem.QuantityAvailable = newItem.Model.QuantityOnHand + newItem.Model.SummaryAllocated;
            }

            newItem.InitStatus();

            Items.Add(newItem);
        }

        // The bound check covers a service result with fewer rows than input lines; without a
        // match the first row is selected, or null for an empty list.
        if (selectedIndex != -1 && selectedIndex < Items.Count)
        {
            SelectedItem = Items[selectedIndex];
        }
        else
        {
            SelectedItem = Items.FirstOrDefault();
        }

        return result;
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
        var workOrderAllocationCloseParameter = new CloseParameter
        {
            IsCancel = false
        };

        // With no preselected line, saving is refused while any row still has allocation type
        // None: that row is selected and the window stays open.
        if (_inputModel.SelectedItem == null)
        {
            var selectedZeroItem = Items.FirstOrDefault(x => x.AllocationType == AllocationType.None);
            if (selectedZeroItem != null)
            {
                SelectedItem = selectedZeroItem;
                return Task.FromResult(false);
            }
        }
        // Writes back by index, which relies on Items and the input lines being in the same order.
        for (var i = 0; i < Items.Count; i++)
        {
            _inputModel.Items[i].AllocationType = Items[i].AllocationType;
        }

        workOrderAllocationCloseParameter.Result = _inputModel.Items;
        NavigationManager.CloseWindow(window, workOrderAllocationCloseParameter);
        return Task.FromResult(true);
    }

    #endregion
}
