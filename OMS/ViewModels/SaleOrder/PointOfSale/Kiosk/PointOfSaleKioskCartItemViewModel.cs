/*
 * Keeps one line of the kiosk cart: its quantity, its amount and its tax code. When the line is
 * initialized, it reads the company setting that forbids zero-price sales, then may open the
 * variation dialog, and afterwards checks the rate for a zero value. Later quantity changes, from
 * the commands or from typing, go through the Qty setter into ChangeQty. ChangeQty recomputes the
 * amount and then tells the parent kiosk view model either to update the line or to remove it. The
 * parent is held through a weak reference, so each call to it is skipped when the parent is gone.
 */
using OMS.Core.Providers;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Taxes;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Kiosk;

public partial class PointOfSaleKioskCartItemViewModel : EditViewModel<SellingItemModel>
{
    /// <summary>
    /// Weak reference, so the cart line does not keep the kiosk screen alive; ParentViewModel
    /// returns null once the target is gone.
    /// </summary>
    private WeakReferenceEx<PointOfSaleKioskViewModel> _parentViewModel;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private decimal? _qty;
    private decimal _amount;
    private TaxCodeDto _selectedTaxCode;
    private bool _isCanceled;
    private bool _hasRateValidationError;
    private bool _skipVariationSelection;
    private bool _requiresNotNullRateValidation;

    public PointOfSaleKioskCartItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CompanySettingsProvider companySettingsProvider)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _companySettingsProvider = companySettingsProvider;
    }

    /// <summary>
    /// The commands are created through GetCommand, keyed by the property expression.
    /// </summary>
    public DelegateCommand IncrementCountCommand => GetCommand(() => IncrementCountCommand, Increment);
    public DelegateCommand DecrementCountCommand => GetCommand(() => DecrementCountCommand, Decrement);
    public DelegateCommand RemoveItemFromCartCommand => GetCommand(() => RemoveItemFromCartCommand, RemoveItemFromCart);
    public SimpleAsyncDelegateCommand CheckVariationCommand => GetAsyncCommand(() => CheckVariationCommand, CheckVariation);

    public PointOfSaleKioskViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleKioskViewModel>(value);
    }

    public string Name => Model.Name;
    public string Description => Model.Description;
    public decimal? Qty
    {
        get => _qty;
        set
        {
            // A quantity typed in the cart line reaches the line's amount, its tile and the totals.
            if (SetProperty(() => Qty, ref _qty, value) && IsInitialized)
                ChangeQty(value.GetValueOrDefault());
        }
    }
    public Guid? InternalUniqueId => base.Model.InternalUniqueId;
    /// <summary>
    /// The zero-rate rule runs only when RequiresNotNullRateValidation is true, which
    /// InitializeInternal takes from the company settings.
    /// </summary>
    [NotZeroQtyRule(Order = 0, IsEnableValidationProperty = nameof(RequiresNotNullRateValidation))]
    public decimal Rate => base.Model.Rate;
    public bool HasRateValidationError => _hasRateValidationError;
    public decimal Amount => _amount;
    public TaxCodeDto SelectedTaxCode { get => _selectedTaxCode; set => SetProperty(() => SelectedTaxCode, ref _selectedTaxCode, value); }
    public bool IsCanceled => _isCanceled;
    public bool SkipVariationSelection => _skipVariationSelection;
    public bool RequiresNotNullRateValidation => _requiresNotNullRateValidation;

    protected override async Task<bool> InitializeInternal()
    {
        // Read before base initialization, so the flag that turns the zero-rate rule on is already
        // set when OnInitialized validates Rate.
        _requiresNotNullRateValidation = (await _companySettingsProvider.Get()).CannotSellOnPosWithZeroPrice;

        if (!SkipVariationSelection)
        {
            // The variation dialog may raise Model.Rate, so it runs before the rate is validated.
            await CheckVariation();
        }

        return await base.InitializeInternal();
    }

    protected override void OnInitialized()
    {
        Validate(() => Rate);
        // The rate error is found by matching this exact message among the errors for Rate.
        var validationErrors = ValidationManager.GetErrors(nameof(Rate));
        _hasRateValidationError = validationErrors != null && validationErrors.Contains("Value cannot be 0.");
    }

    /// <summary>
    /// Whether the cart line is picked on the cart screen.
    /// </summary>
    public bool Selected { get; set; }

    /// <summary>
    /// The item of the cart line.
    /// </summary>
    public SellingItemModel Item => Model;

    /// <summary>
    /// One more of the line's item; the tile and the totals follow.
    /// </summary>
    private void Increment()
    {
        Qty = Qty.GetValueOrDefault() + 1;
    }

    /// <summary>
    /// One less of the line's item; at zero the line leaves the cart.
    /// </summary>
    private void Decrement()
    {
        // The guard keeps the command from pushing the quantity below zero; from 1 it goes to 0,
        // and the setter then removes the line.
        if (Qty.GetValueOrDefault() <= 0)
        {
            return;
        }

        Qty = Qty.GetValueOrDefault() - 1;
    }

    private void ChangeQty(decimal qty)
    {
        // The amount is the rate times the quantity, rounded by RoundTotal; for example, a rate of
        // 2.50 and a quantity of 3 give 7.50.
        _amount = OMS.Shared.Common.Helpers.RoundHelper.RoundTotal(Rate * qty);
        RaisePropertyChanged(nameof(Amount));

        // The amount is updated before the removal, so a removed line shows 0.
        if (qty == 0)
        {
            RemoveItemFromCart();
            return;
        }

        ParentViewModel?.ChangeCartItemQty(InternalUniqueId, qty);
    }

    private void RemoveItemFromCart()
    {
        ParentViewModel?.RemoveItemFromCart(InternalUniqueId);
    }

    private async Task CheckVariation()
    {
        if (Model.AdditionalInfo != null
            && Model.AdditionalInfo.HasVariations)
        {
            // These ViewParams entries describe the item to PosItemVariationsDialog, asking it to
            // allow several selections, to skip custom selectors and to show the amount.
            ViewParams["ItemId"] = Model.Id;
            ViewParams["SOItemDescription"] = Description;
            ViewParams["Name"] = Name;
            ViewParams["ImageId"] = Model.ImageId;
            ViewParams["IsMultiple"] = true;
            ViewParams["SkipCustomSelectors"] = true;
            ViewParams["ShowAmount"] = true;

            var dialog = new DialogControl<object>(typeof(PosItemVariationsDialog));

            // Any result that is not a SaleOrderItemVariationResultModel, including a dismissed
            // dialog, marks the line as canceled.
            if (await dialog.ShowDialog<object>(null, Resources.Dictionary.t_ItemDetails, null, true) is not SaleOrderItemVariationResultModel result)
            {
                _isCanceled = true;
            }
            else
            {
                Model.Description = result.ItemVariationDescription;
                if (result.AdditionalChargesAmount != 0)
                {
                    // Extra charges from the chosen variation are added to the rate itself. For
                    // example, a rate of 10, charges of 2 and a quantity of 3 give a rate of 12
                    // and an amount of 36.
                    Model.Rate += result.AdditionalChargesAmount;
                    _amount = OMS.Shared.Common.Helpers.RoundHelper.RoundTotal(Rate * Qty.GetValueOrDefault());
                }
            }
        }
    }
}
