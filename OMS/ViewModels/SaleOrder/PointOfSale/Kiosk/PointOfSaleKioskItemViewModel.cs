/*
 * Drives one item tile of the kiosk catalog. Tapping the tile marks it selected, and for items
 * with variations a later tap starts a new cart line with quantity 1. Quantity changes pass
 * through the Qty setter into TryAddToCart. TryAddToCart recomputes the amount, then adds the tile
 * to the parent's cart and refreshes the totals, or removes the tile's line when the quantity is
 * not positive. Rate and InternalUniqueId write through to the underlying model.
 */
using OMS.Core.Providers;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Taxes;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using System;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Kiosk;

public partial class PointOfSaleKioskItemViewModel : EditViewModel<SellingItemModel>
{
    /// <summary>
    /// Weak reference to the kiosk screen, so ParentViewModel can become null.
    /// </summary>
    private WeakReferenceEx<PointOfSaleKioskViewModel> _parentViewModel;
    private decimal? _qty;
    private decimal _amount;
    private bool _selected;
    private TaxCodeDto _selectedTaxCode;
    private string _appliedVariation;

    public PointOfSaleKioskItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public DelegateCommand IncrementCountCommand => GetCommand(() => IncrementCountCommand, Increment);
    public DelegateCommand DecrementCountCommand => GetCommand(() => DecrementCountCommand, Decrement);
    public SimpleAsyncDelegateCommand CheckSelectionCommand => GetAsyncCommand(() => CheckSelectionCommand, CheckSelection);

    public PointOfSaleKioskViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleKioskViewModel>(value);
    }

    public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }
    public decimal? Qty
    {
        get => _qty;
        set
        {
            // A quantity typed in the tile, or set by the cart, puts the item in the cart or takes it out.
            if (SetProperty(() => Qty, ref _qty, value) && IsInitialized)
                TryAddToCart().Forget();
        }
    }
    /// <summary>
    /// Writes go to the model's identifier, which is the key that the parent uses to find and
    /// remove the cart line.
    /// </summary>
    public Guid? InternalUniqueId { get => base.Model.InternalUniqueId; set => SetProperty(() => InternalUniqueId, () => Model.InternalUniqueId, Model, value); }
    public TaxCodeDto SelectedTaxCode { get => _selectedTaxCode; set => SetProperty(() => SelectedTaxCode, ref _selectedTaxCode, value); }
    public string Name => Model.Name;
    public string Description => Model.Description;
    public string ImageUrl => Model.ImageUrl;
    public string AppliedVariation => _appliedVariation;
    public decimal Rate { get => base.Model.Rate; set => SetProperty(() => Rate, () => Model.Rate, Model, value); }
    public decimal Amount => _amount;

    private async Task CheckSelection()
    {
        var qty = 1;

        // The first tap only marks the tile as selected. A later tap adds a line, but only for
        // items with variations; for other items it does nothing.
        if (Selected)
        {
            if (Model.AdditionalInfo != null
                && Model.AdditionalInfo.HasVariations)
            {
                // A fresh identifier makes each tap add a separate cart line, so two different
                // variations of one item do not merge.
                Model.InternalUniqueId = Guid.NewGuid();
                // The field is set directly and not through Qty, so the setter does not also start
                // its own TryAddToCart; the single awaited call below handles the add.
                _qty = qty;
                RaisePropertyChanged(nameof(Qty));

                await TryAddToCart();
            }
        }
        else
        {
            this._selected = true;
            RaisePropertyChanged(nameof(Selected));
        }
    }

    /// <summary>
    /// One more of the item goes to the cart.
    /// </summary>
    private void Increment()
    {
        Qty = Qty.GetValueOrDefault() + 1;
    }

    /// <summary>
    /// One less of the item; at zero it leaves the cart.
    /// </summary>
    private void Decrement()
    {
        if (Qty.GetValueOrDefault() <= 0)
        {
            return;
        }

        // From 1 this sets 0, and TryAddToCart then takes the item out of the cart.
        Qty = Qty.GetValueOrDefault() - 1;
    }

    private async Task TryAddToCart()
    {
        // Computed first, so it is current in both branches; for example, a rate of 4.20 and a
        // quantity of 2 give 8.40.
        _amount = RoundHelper.RoundTotal(Rate * Qty.GetValueOrDefault());

        // A null quantity fails this comparison and follows the removal branch.
        if (Qty > 0)
        {
            _selected = true;

            if (ParentViewModel != null)
            {
                // The cart is awaited before the totals and the command states are refreshed, so
                // both already count this item.
                await ParentViewModel.AddItemToCart(this);
                ParentViewModel.UpdateTotalAmount();
                ParentViewModel.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(Selected));
            }
        }
        else
        {
            ParentViewModel.RemoveItemFromCart(InternalUniqueId);
        }
    }
}
