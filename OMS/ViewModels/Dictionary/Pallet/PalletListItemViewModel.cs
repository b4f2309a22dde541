/*
 * Wraps one row of the pallet list, exposing the row DTO's fields read-only except Id. It also
 * tracks a selection flag: changing it through Selected asks the parent list to re-check its
 * commands. The parent is held through a weak reference, so the row does not keep the list alive.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.Dictionary.Pallet;

public class PalletListItemViewModel: NotificationObject<PalletListDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private WeakReferenceEx<PalletListViewModel> _palletListViewModel;

    private bool _selected;

    public PalletListViewModel ParentViewModel
    {
        // Returns null if no parent was set or the parent has been collected.
        get => _palletListViewModel?.Target;
        set => _palletListViewModel = new WeakReferenceEx<PalletListViewModel>(value);
    }

    /// <summary>
    /// Selected notifies the parent after updating the flag. SetSelection alone updates the flag
    /// and raises the change without notifying the parent.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }

    public long? Id
    {
        get => base.Model.Id;
        set => base.Model.Id = value;
    }

    public string Name => base.Model.Name;
    
    public string WarehouseName => base.Model.WarehouseName;

    public string InventoryLocationName => base.Model.InventoryLocationName;

    public PalletStatus Status => base.Model.Status;

    public FreightPackingType Type => base.Model.Type;

    public IList<NameDto> ShipOrders => base.Model.ShipOrders;

    public PalletListItemViewModel(PalletListDto model, PalletListViewModel parentViewModel)
    {
        base.Model = model;
        _palletListViewModel = new WeakReferenceEx<PalletListViewModel>(parentViewModel);
    }

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged((() => Selected));
    }

    /// <summary>
    /// The interface member routes through Selected, so selecting via the interface still notifies
    /// the parent.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set => Selected = value; }
}
