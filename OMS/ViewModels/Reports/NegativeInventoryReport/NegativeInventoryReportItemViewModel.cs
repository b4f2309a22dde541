/*
 * Wraps one negative-inventory report row DTO for display in a list. The row's fields are exposed
 * as read-only pass-throughs to Model, and a selection flag is kept beside it. Selecting through
 * the ISelectableItemViewModel interface also calls the parent report's SelectionChanged, so the
 * parent can recompute its aggregate selection state.
 */
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.NegativeInventoryReport;

public class NegativeInventoryReportItemViewModel : NotificationObject<NegativeInventoryReportListItemDto>, IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// Holds the parent report through WeakReferenceEx; the getter yields null until a parent has
    /// been assigned.
    /// </summary>
    private WeakReferenceEx<NegativeInventoryReportViewModel> _parentViewModel;
    public NegativeInventoryReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<NegativeInventoryReportViewModel>(value);
    }
    
    public long? Id
    {
        get => Model.Id;
        // Writes the new value into Model.Id through SetProperty, not into a field of its own.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string ItemName => Model.Name;
    public long? ItemId => Model.ItemId;
    public string ItemDescription => Model.Description;
    public decimal? Qty => Model.Qty;
    public long? InventoryLocationId => Model.InventoryLocationId;
    public string InventoryLocation => Model.InventoryLocation;
    public decimal? QtyToReallocate => Model.QtyToReallocate;
    public string WarehouseName => Model.WarehouseName;
    
    private bool _selected;
    public bool Selected => _selected;
    
    /// <summary>
    /// Changes the flag and raises the notification without telling the parent; only the interface
    /// setter does that.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
}
