/*
 * Wraps one location-movement history row for a list, exposing the model's fields read-only and
 * keeping a checked flag. Setting Selected stores the flag, raises change notification, then calls
 * the parent list's SelectionChanged; the ISelectableItemViewModel setter stores and notifies
 * without calling the parent. The open-linked-document command hands a name model's business
 * object type and id to the navigation helper.
 */
using OMS.Models.Shared.LocationMovement;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums.Movement;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.LocationMovement;
public class LocationMovementHistoryListItemViewModel : NotificationObject<LocationMovementHistoryListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    /// <summary>
    /// The command parameter is taken as an INameModel and passed to OpenLinkedDocument.
    /// </summary>
    public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

    private WeakReferenceEx<LocationMovementHistoryListViewModel> _parentViewModel;

    public LocationMovementHistoryListViewModel ParentViewModel
    {
        // Yields null when no parent was ever assigned, so callers use ?. on it.
        get => _parentViewModel?.Target; 
        set => _parentViewModel = new WeakReferenceEx<LocationMovementHistoryListViewModel>(value);
    }

    private bool _selected;

    public LocationMovementHistoryListItemViewModel(ITransactionNavigationHelper transactionNavigationHelper)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public System.Nullable<long> Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }

    /// <summary>
    /// Notifies the row first, then lets the parent recompute list-wide selection state.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

    public string BatchNumber => Model.BatchNumber;

    public System.Nullable<DateTime> Date => Model.Date;

    /// <summary>
    /// ToList builds a new list on each read.
    /// </summary>
    public List<OMS.Models.Shared.Base.NameDto> Sources => Model.Sources.ToList();

    public string ItemName => Model.ItemName;

    public string ItemDescription => Model.ItemDescription;

    public decimal Qty => Model.Qty;

    public string LocationFrom => Model.LocationFrom;

    public string LocationTo => Model.LocationTo;

    public string PalletFrom => Model.PalletFrom;

    public string PalletTo => Model.PalletTo;

    public string WarehouseFromName => Model.WarehouseFromName;

    public string WarehouseToName => Model.WarehouseToName;

    public string UserName => Model.UserName;

    public MovementType Type => Model.Type;

    public decimal? QtyPerCarton => Model.QtyPerCarton;

    public decimal? NumberOfCartons => Model.NumberOfCartons;

    /// <summary>
    /// Null when the model has no unit of measure.
    /// </summary>
    public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;

    public void SetSelection(bool value)
    {
        _selected = value;

        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Goes through SetSelection only, so the parent's SelectionChanged is not called from here.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }


    private void OpenLinkedDocument(INameModel model)
    {
        // A null parameter or one without an id does nothing.
        if (model == null || !model.Id.HasValue) { return; }

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }
}
