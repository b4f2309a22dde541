/*
 * Lets the user split one item's ship quantity across several pallets and hands the split back
 * when saved. InitViewParamsInternal reads the input model from the "InputModel" view parameter,
 * and InitializeInternal then builds one ResolvePalletsItemViewModel per pallet. Each row wraps
 * the same ResolvePalletModel instance found in the input list, so quantities set through a row or
 * by AutoAssign land in those shared models. Saving is allowed only while the rows' total does not
 * exceed ShipQty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ShipOrders.Edit.Dialogs.Model;

namespace OMS.ViewModels.ShipOrders.Edit.Dialogs.ResolvePallets;

public class ResolvePalletsDialogViewModel : EditViewModel
{
    #region Fields

    private readonly PalletService _palletService;

    private ObservableRangeCollection<ResolvePalletsItemViewModel> _pallets;

    private ResolvePalletsDialogInputModel _initModel;

    /// <summary>
    /// The lines and pallets the dialog resolves, handed in under the "InputModel" view parameter.
    /// </summary>
    public ResolvePalletsDialogInputModel InputModel => _initModel;

    private string _itemName;
    private string _itemDescription;

    #endregion

    #region ..ctor

    public ResolvePalletsDialogViewModel(ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        PalletService palletService,
        IValidationManager validationManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _palletService = palletService;
        _pallets = [];
    }

    #endregion

    #region Properties
    
    public string ItemName
    {
        get => _itemName;
        set => _itemName = value;
    }

    public string ItemDescription
    {
        get => _itemDescription;
        set => _itemDescription = value;
    }

    public decimal ShipQty
    {
        get;
        set;
    }
    
    public ObservableRangeCollection<ResolvePalletsItemViewModel> Pallets
    {
        get => _pallets;
        set => _pallets = value;
    }

    /// <summary>
    /// Unassigned rows (null ShipQty) count as zero. With ShipQty 10 and rows holding 6 and 5, the
    /// sum of 11 fails, and CanSave turns false.
    /// </summary>
    public bool QtyValid
    {
        get => _pallets.Sum(x => x.ShipQty ?? 0m) <= ShipQty;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gives the chosen pallet as much of the whole ShipQty as it holds and clears the AssignAll
    /// flag on every other row. It then spreads the remainder over the other pallets in input
    /// order. For ShipQty 10, a current pallet of 6 and others of 3 and 5, this gives current 6
    /// with 4 left, then 3 and 1.
    /// </summary>
    public void AssignAll(ResolvePalletsItemViewModel current)
    {
        decimal left = ShipQty;

        // assign current
        if (left >= current.QtyOnPallet)
        {
            current.ShipQty = current.QtyOnPallet;
            left -= current.QtyOnPallet;
        }
        else
        {
            current.ShipQty = left;
            left = 0m;
        }
        
        // reset others
        foreach (var other in _pallets.Where(x => !x.Equals(current)))
        {
            other.UnSelect();
        }

        // auto assign others
        AutoAssign(_initModel.Pallets.Where(x => x.Id != current.Model.Id).ToList(), left);
    }

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        // Without this parameter _initModel stays null, and InitializeInternal throws.
        if (ViewParams.HasValue<ResolvePalletsDialogInputModel>("InputModel"))
        {
            _initModel = ViewParams.Get<ResolvePalletsDialogInputModel>("InputModel");
        }
    }

    protected async override Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        if (_initModel != null)
        {
            ItemName = _initModel.ItemName;
            ItemDescription = _initModel.ItemDescription;
            ShipQty = _initModel.ShipQty;
            
            List<ResolvePalletsItemViewModel> vms = new List<ResolvePalletsItemViewModel>();
            foreach (var palletModel in _initModel.Pallets)
            {
                var vm = DependencyLocatorBase.Resolve<ResolvePalletsItemViewModel>();
                vm.ParentViewModel = this;
                // The row wraps this very instance, so its ShipQty setter writes straight into
                // _initModel.Pallets.
                vm.Model = palletModel;

                await vm.Initialize();

                vms.Add(vm);
            }

            Pallets = new ObservableRangeCollection<ResolvePalletsItemViewModel>(vms);

            // Preset quantities are kept as given unless their total already exceeds ShipQty. In
            // that case they are all overwritten, filling pallets in list order.
            if (_initModel.Pallets.Sum(x => x.ShipQty ?? 0m) > ShipQty)
            {
                AutoAssign(_initModel.Pallets, ShipQty);
            }
        }
        else
        {
            throw new ArgumentNullException("AssignPalletsDialogViewModel -> ViewParamsDefaultKeys.InputModel must not equal null");
        }

        return true;
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
        // The result holds one entry per row, unused pallets included, because GetModel turns a
        // null quantity into 0.
        NavigationManager.CloseWindow(window,
            new CloseParameter { IsCancel = false, Result = Pallets.Select(x => x.GetModel()).ToList() });

        return Task.FromResult(true);
    }

    protected override bool CanSave(BaseChildControl window) 
        => base.CanSave(window) && QtyValid;

    /// <summary>
    /// Fills pallets greedily in the order of qtys, giving each the smaller of its Qty and what is
    /// left. Once left reaches zero, every later pallet is set to 0. Entries with no matching row
    /// are skipped and use up none of the quantity.
    /// </summary>
    private void AutoAssign(IList<ResolvePalletModel> qtys,
        decimal left)
    {
        foreach (var nameQtyDto in qtys)
        {
            ResolvePalletsItemViewModel current = _pallets.FirstOrDefault(x => x.Model.Id == nameQtyDto.Id);

            if (current != null)
            {
                if (left <= 0m)
                {
                    current.ShipQty = 0m;
                }
                else
                {
                    if (nameQtyDto.Qty >= left)
                    {
                        current.ShipQty = left;
                        left = 0m;
                    }
                    else if (left > nameQtyDto.Qty)
                    {
                        current.ShipQty = nameQtyDto.Qty;
                        left -= nameQtyDto.Qty;
                    }
                }
            }
        }
    }

    #endregion
}
