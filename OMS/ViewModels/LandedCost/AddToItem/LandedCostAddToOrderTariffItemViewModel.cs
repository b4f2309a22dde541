/*
 * Backs a duty tariff row attached to an order line in the target list. It can be selected only
 * when the parent's applied split mode is OrderLevel, or while no mode is applied. Tariffs are
 * searched page by page through DutyTariffService with the US tariff type. Picking a tariff copies
 * its percent, revalidates, recomputes the tariff amount and reports the choice to the parent view
 * model.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.LandedCost.AddToItem.Base;
using OMS.ViewModels.LandedCost.AddToItem.Enums;

namespace OMS.ViewModels.LandedCost.AddToItem;

public class LandedCostAddToOrderTariffItemViewModel : LandedCostAddToOrderItemBaseViewModel
{
    private readonly DutyTariffService _dutyTariffService;

    private WeakReferenceEx<LandedCostAddToOrderHeaderItemViewModel> _headerItem;
    private ObservableRangeCollection<DutyListItemDto> _tariffs;
    private decimal? _tariffAmount;

    public LandedCostAddToOrderTariffItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        Messenger messenger,
        NavigationManager navigationManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        DutyTariffService dutyTariffService)
        : base(validationManager, viewParams, messenger, navigationManager, transactionNavigationHelper)
    {
        _dutyTariffService = dutyTariffService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchTariffsByNameCommand =>
        GetAsyncCommand(() => SearchTariffsByNameCommand, SearchTariffsByName);

    public LandedCostAddToOrderHeaderItemViewModel HeaderItem
    {
        get => _headerItem?.Target;
        set => _headerItem = new WeakReferenceEx<LandedCostAddToOrderHeaderItemViewModel>(value);
    }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsEnabledValidation))]
    public DutyListItemDto SelectedTariff { get => Model.Tariff; set { SetTariff(value); ParentViewModel?.SetTariffToSelectedItem(this, value); } }

    public ObservableRangeCollection<DutyListItemDto> Tariffs
    {
        get => _tariffs;
        set
        {
            _tariffs = value;
            RaisePropertyChanged(() => Tariffs);
        }
    }

    public override LandedCostAddToOrderItemType LandedCostAddToOrderItemType => LandedCostAddToOrderItemType.TariffItem;

    /// <summary>
    /// For example, with AppliedSplitModeType OrderItem this returns false; with no parent or no
    /// mode it returns true.
    /// </summary>
    public override bool CanSelect
    {
        get
        {
            if (ParentViewModel?.AppliedSplitModeType != null)
            {
                return ParentViewModel.AppliedSplitModeType == LandedCostSplitModeType.OrderLevel;
            }

            return true;
        }
    }

    public decimal? TariffPercent
    {
        get => Model.TariffPercent;
        set
        {
            Model.TariffPercent = value;
            RaisePropertyChanged(() => TariffPercent);
        }
    }

    /// <summary>
    /// Stored only in this view model, not in the model; CalculateTariffAmount recomputes it.
    /// </summary>
    public decimal? TariffAmount
    {
        get => _tariffAmount;
        set
        {
            _tariffAmount = value;
            RaisePropertyChanged(() => TariffAmount);
        }
    }

    /// <summary>
    /// Amount = ItemAmount × TariffPercent / 100, minus the tariff already allocated, floored at
    /// zero, with no rounding. For example, 2,000 at 5 percent gives 100; with 30 already allocated
    /// it gives 70, and with 150 allocated it gives 0.
    /// </summary>
    public void CalculateTariffAmount()
    {
        const int percentDenominator = 100;

        decimal? tariffAmount;

        if (SelectedTariff == null || TariffPercent == null)
        {
            TariffAmount = null;
            return;
        }

        var itemAmount = Model.ItemAmount;
        // A missing allocated amount counts as nothing allocated.
        var tariffAllocatedAmount = Model.TariffAllocatedAmount ?? 0;

        var amount = itemAmount * (TariffPercent / percentDenominator);

        tariffAmount = amount - tariffAllocatedAmount;

        if (tariffAmount < 0)
        {
            tariffAmount = 0;
        }

        TariffAmount = tariffAmount;
    }

    /// <summary>
    /// The tariff is required under the same IsEnabledValidation condition as Percent and
    /// LandedCost.
    /// </summary>
    protected override void RaiseValidation()
    {
        base.RaiseValidation();
            
        Validate(() => SelectedTariff);
    }

    private async Task<bool> SearchTariffsByName(SearchFilterModel filter)
    {
        var items = await _dutyTariffService.Search(filter, DutyTariffType.US);

        // A first page (Skip 0) replaces the list; any later page is appended to it. The result
        // tells the caller whether this page returned any tariffs.
        if (filter.Skip == 0)
        {
            Tariffs = new ObservableRangeCollection<DutyListItemDto>(items);
        }
        else
        {
            Tariffs.AddRange(items);
        }

        return items.Any();
    }

    public override string ToString() => $"Item: {Model?.ItemName}; Tariff: {((NameDto)SelectedTariff)?.Name}";

    public void SetTariff(DutyListItemDto value)
    {
        // TariffPercent must be set before CalculateTariffAmount reads it. A null tariff clears
        // the percent, which in turn leaves TariffAmount null.
        SetProperty(() => SelectedTariff, () => Model.Tariff, Model, value);

        TariffPercent = value?.Percent;

        Validate(() => SelectedTariff);
        CalculateTariffAmount();
    }
}
