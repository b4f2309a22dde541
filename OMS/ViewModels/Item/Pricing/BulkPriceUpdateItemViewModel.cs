/*
 * The view model for one row of a bulk price update grid. It holds the row's editable list cost,
 * discount price, prices A, B and C and a price-level selling price, and it reports a change
 * whenever any of these differs from the row's DTO. It also computes the markup of each price over
 * total cost. The row reaches the parent bulk view model through ParentViewModel, and the parent
 * owns the Items collection. Parent rows find their children in that collection through the DTO's
 * ParentIds and copy their price-level settings onto them.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Pricing;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.ItemCustomer;

namespace OMS.ViewModels.Item.Pricing;

public partial class BulkPriceUpdateItemViewModel : EditViewModel<BulkPriceUpdateItemDto>, ICustomerLinkedItemViewModel<BulkPriceUpdateItemDto>
{
    private WeakReferenceEx<BulkPriceUpdateViewModel> _parentViewModel;
    private bool _selected;
    private BulkPriceUpdateItemDto _model;
    private decimal? _listCost;
    private DiscountType _discountType;
    private decimal? _discountPrice;
    private decimal? _priceA;
    private decimal? _priceB;
    private decimal? _priceC;
    private decimal? _selectedPriceLevelSellingPrice;
    private PriceLevelType _selectedPriceLevelType;

    public BulkPriceUpdateItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public BulkPriceUpdateViewModel ParentViewModel
    {
        // Yields null until a parent has been assigned, so every caller that uses ?. tolerates a
        // detached row.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BulkPriceUpdateViewModel>(value);
    }

    public override void RaiseCanExecuteChanged()
    {
        // "Update items" reads the rows' prices, so a price typed here re-checks the parent's commands too.
        ParentViewModel?.RaiseCanExecuteChanged();
        base.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The parent is asked to re-evaluate its commands on every assignment, even when SetProperty
    /// sees no change.
    /// </summary>
    public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.RaiseCanExecuteChanged(); } }

    public bool IsParentItem { get; set; }

    public bool IsPriceSettingsReady => true;

    public decimal? SelectedPriceLevelDiscount { get; set; }

    public string Name => Model.Name;
    public string Description => Model.Description;
    public decimal? ListCost { get => _listCost; set => SetProperty(() => ListCost, ref _listCost, value); }
    public decimal? LastCost => Model.LastCost;
    public decimal AvgCost => Model.AvgCost;
    public decimal? LandedCost => Model.LandedCost;
    public decimal? TotalCost => Model.TotalCost;
    public decimal? DiscountPrice { get => _discountPrice; set => SetProperty(() => DiscountPrice, ref _discountPrice, value); }

    [RequiredRule]
    public decimal? PriceA { get => _priceA; set => SetProperty(() => PriceA, ref _priceA, value); }

    public decimal? TotalCostPriceADiffPercent
    {
        get
        {
            if (PriceA is not null && TotalCost is not null)
            {
                // Percentage markup over total cost: PriceA 120 and TotalCost 100 give (120 - 100)
                // / 100 * 100 = 20. A zero total cost divides by 1 instead, so PriceA 5 gives 500.
                return (PriceA.Value - TotalCost.Value) / (TotalCost.Value != 0 ? TotalCost.Value : 1) * 100;
            }
            return null;
        }
    }

    [RequiredRule]
    public decimal? PriceB { get => _priceB; set => SetProperty(() => PriceB, ref _priceB, value); }

    public decimal? TotalCostPriceBDiffPercent
    {
        get
        {
            if (PriceB is not null && TotalCost is not null)
            {
                // Same formula as for price A, here applied to PriceB.
                return (PriceB.Value - TotalCost.Value) / (TotalCost.Value != 0 ? TotalCost.Value : 1) * 100;
            }
            return null;
        }
    }

    [RequiredRule]
    public decimal? PriceC { get => _priceC; set => SetProperty(() => PriceC, ref _priceC, value); }

    public decimal? TotalCostPriceCDiffPercent
    {
        get
        {
            if (PriceC is not null && TotalCost is not null)
            {
                // Same formula as for price A, here applied to PriceC.
                return (PriceC.Value - TotalCost.Value) / (TotalCost.Value != 0 ? TotalCost.Value : 1) * 100;
            }
            return null;
        }
    }

    [RequiredRule(IsEnableValidationProperty = nameof(SelectedPriceLevelSellingPriceValidation))]
    public decimal? SelectedPriceLevelSellingPrice { get => _selectedPriceLevelSellingPrice; set => SetProperty(() => SelectedPriceLevelSellingPrice, ref _selectedPriceLevelSellingPrice, value); }

    /// <summary>
    /// The selling price is required only while the parent has a selected customer with an Id; with
    /// no parent this is false.
    /// </summary>
    public bool SelectedPriceLevelSellingPriceValidation => ParentViewModel?.SelectedCustomer?.Id is not null;

    public PriceLevelType SelectedPriceLevelType { get => _selectedPriceLevelType; set => SetProperty(() => SelectedPriceLevelType, ref _selectedPriceLevelType, value); }
    public string PriceLevelCode => Model?.PriceLevelCode;

    public DateTime? DateLastUpdated => Model.LastUpdateDate;

    public bool ForceChanged { get; set; }

    /// <summary>
    /// Nullable values compare equal when both are null. A row with no Model therefore counts as
    /// unchanged only if every edited value is null, and ForceChanged marks the row changed
    /// regardless of its values.
    /// </summary>
    public bool Changed => !(Model?.ListCost == ListCost
                             && Model?.DiscountPrice == DiscountPrice
                             && Model?.SellingPriceA == PriceA
                             && Model?.SellingPriceB == PriceB
                             && Model?.SellingPriceC == PriceC
                             && Model?.SelectedPriceLevelSellingPrice == SelectedPriceLevelSellingPrice
                             && Model?.SelectedPriceLevelType == SelectedPriceLevelType
                             && !ForceChanged);
    public long RowsCount => Model.RowsCount;

    public IList<ICustomerLinkedItemViewModel<BulkPriceUpdateItemDto>> GetChilds()
    {
        // Non-parent rows return an empty list rather than null, so callers can loop without
        // checks.
        if (!IsParentItem)
        {
            return new List<ICustomerLinkedItemViewModel<BulkPriceUpdateItemDto>>();
        }

        // Parent rows need ParentViewModel to be set; the list contains each row whose ParentIds
        // includes this row's ItemId.
        return ParentViewModel.Items.Where(x => x.Model.ParentIds != null &&
                                                x.Model.ParentIds.Contains(Model.ItemId))
                                    .Cast<ICustomerLinkedItemViewModel<BulkPriceUpdateItemDto>>().ToList();
    }

    public void UpdateChildPriceLevels()
    {
        var childs = GetChilds();

        foreach (var c in childs)
        {
            // UpdatePriceSettings writes the child's previous selling price back into the model it
            // receives. Restoring the value after each call makes every child get this row's price
            // rather than the price of the child before it.
            var parentSellingPrice = Model.SelectedPriceLevelSellingPrice;
            c.UpdatePriceSettings(Model);
            Model.SelectedPriceLevelSellingPrice = parentSellingPrice;
        }
    }

    public void InitPriceLevels(BulkPriceUpdateItemDto model)
    {
        // Backing fields are set directly, so initialising raises no notifications and does not
        // re-query the parent.
        _selectedPriceLevelSellingPrice = model.SelectedPriceLevelSellingPrice;
        _selectedPriceLevelType = model.SelectedPriceLevelType;
    }

    public void UpdatePriceSettings(BulkPriceUpdateItemDto model)
    {
        // The type is compared before the backing field below is overwritten.
        if (SelectedPriceLevelType != model.SelectedPriceLevelType)
        {
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        _selectedPriceLevelType = model.SelectedPriceLevelType;

        SelectedPriceLevelDiscount = model.SelectedPriceLevelDiscount;

        Model.PriceLevelCode = model.PriceLevelCode;

        // The values are swapped: this row takes the model's selling price and hands its old one
        // back through the model. UpdateChildPriceLevels relies on this and restores the model's
        // price afterwards.
        var sp = _selectedPriceLevelSellingPrice;
        _selectedPriceLevelSellingPrice = model.SelectedPriceLevelSellingPrice;
        model.SelectedPriceLevelSellingPrice = sp;

        ParentViewModel?.RaiseCanExecuteChanged();

        // The fields above bypassed SetProperty, so bindings are refreshed here in one call.
        RaisePropertiesChanged();
    }

    public void SendAddOrRemoveEditedOrNewItem(ICustomerLinkedItemViewModel<BulkPriceUpdateItemDto> item)
    {
        // Only rows of this concrete type are forwarded to the parent; other implementations are
        // ignored.
        if (item is BulkPriceUpdateItemViewModel bpuItem)
        {
            ParentViewModel.AddOrRemoveEditedOrNewItem(bpuItem);
        }
    }

    public void SelectInternal(bool value)
    {
        // Unlike the Selected setter, this raises the notification whether or not the value
        // changed and does not re-query the parent's commands.
        _selected = value;

        RaisePropertyChanged(() => Selected);
    }

    #region IIdModel

    /// <summary>
    /// The interface's Id reads and writes the base view model's Id.
    /// </summary>
    long? IIdModel.Id { get => base.Id; set => base.Id = value; }

    #endregion
}
