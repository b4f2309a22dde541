/*
 * Represents one pallet row of the dialog: it shows the pallet's name and on-hand quantity and
 * reads and writes the ship quantity directly on its ResolvePalletModel. The dialog sets Model and
 * ParentViewModel before calling Initialize, clears the AssignAll flag through UnSelect, and
 * collects GetModel results on save.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.Pallet;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ShipOrders.Edit.Dialogs.Model;

namespace OMS.ViewModels.ShipOrders.Edit.Dialogs.ResolvePallets;

public class ResolvePalletsItemViewModel : EditViewModel<ResolvePalletModel>
{
    private bool _assignAll;
    private WeakReferenceEx<ResolvePalletsDialogViewModel> _parentViewModel;
    
    public ResolvePalletsItemViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #region Properties

    public string Name => Model.Name;
    public decimal QtyOnPallet => Model.Qty;

    public decimal? ShipQty { get => Model.ShipQty; set => Model.ShipQty = value; }

    public bool AssignAll => _assignAll;

    public ResolvePalletsDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        // The parent is kept in a WeakReferenceEx wrapper and read back through its Target. The
        // getter yields null when no wrapper has been set.
        set => _parentViewModel = new WeakReferenceEx<ResolvePalletsDialogViewModel>(value);
    }

    #endregion

    public void UnSelect()
    {
        _assignAll = false;
        RaisePropertyChanged(() => AssignAll);
    }

    /// <summary>
    /// Model.Id must have a value, because reading Value on a null Id throws. A null ShipQty is
    /// returned as 0.
    /// </summary>
    public ResolvePalletQtyModel GetModel()
    {
        return new ResolvePalletQtyModel
        {
            PalletId = Model.Id!.Value,
            ShipQty = ShipQty ?? 0m
        };
    }
}
