/*
 * Wraps one tax code as a row in the tax code list, exposing its fields read-only except Id,
 * tracking row selection, and holding a sync status and last sync date that are set only through
 * the sync interface. The parent list is held weakly and is told of each change made through the
 * Selected setter, so it can recompute select-all and command state.
 */
using OMS.Domain.Base.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Models.Shared.Taxes;
using MireDex.Client.ViewModels;


namespace OMS.ViewModels.Dictionary.TaxCode;

public class TaxCodeListModel : NotificationObject<TaxCodeDto>, IBaseListItemModel, IIdModel, ISyncEntityViewModel, ISelectableItemViewModel
{
    /// <summary>
    /// Held weakly, so the getter reads Target and callers use ?. because the parent may be gone.
    /// </summary>
    private WeakReferenceEx<TaxCodeListViewModel> _parentViewModel;

    private bool _selected;
    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;

    public TaxCodeListModel(TaxCodeDto model, TaxCodeListViewModel parentViewModel)
    {
        Model = model;
        ParentViewModel = parentViewModel;
    }

    public TaxCodeListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<TaxCodeListViewModel>(value);
    }

    /// <summary>
    /// Changes go through SetSelected so the change notification is raised; a tick re-checks the list's commands.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelected(value); ParentViewModel?.SelectionChanged(); } }
    /// <summary>
    /// The explicit interface setter routes through Selected so the parent is notified as well.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }
    
    public long? Id { get => Model.Id; set => Model.Id = value; }
    
    public string Code => Model.Code;

    public string Description => Model.Description;

    public TaxCodeType Type => Model.Type;

    public string TaxItemName => Model.TaxItem?.Name;

    public bool IsInactive => Model.IsInactive;
    public BusinessObjectType BusinessObjectType => BusinessObjectType.TaxCode;

    public EntitySyncStatus SyncStatus => _syncStatus;
    /// <summary>
    /// The public SyncStatus is read-only; only this interface setter changes it and raises the
    /// change.
    /// </summary>
    EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }

    public DateTime? LastSyncDate => _lastSyncDate;
    DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }
    
    /// <summary>
    /// Unlike the Selected setter, this raises the property change but does not call the parent's
    /// SelectionChanged.
    /// </summary>
    public void SetSelected(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
