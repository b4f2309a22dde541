/*
 * Holds one order line's duty choice for the landed-cost "add to order" editor and derives the
 * duty amount still left to allocate for that line. Choosing a duty, through SelectedDuty or
 * SetDuty, stores it on Model, copies its percent, revalidates and recalculates DutyAmount. The
 * parent view model is told of each choice made through SelectedDuty, and its split mode decides
 * whether the line can be selected. The duty list is filled page by page through
 * SearchDutyByNameCommand.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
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

public class LandedCostAddToOrderDutyItemViewModel : LandedCostAddToOrderItemBaseViewModel
{
    /// <summary>
    /// With no parent or no applied split mode the line stays selectable; otherwise only the Custom
    /// split mode allows selection.
    /// </summary>
    public override bool CanSelect
    {
        get
        {
            var parentViewModel = ParentViewModel;
            if (parentViewModel != null && parentViewModel.AppliedSplitModeType != null)
            {
                return ParentViewModel.AppliedSplitModeType == LandedCostSplitModeType.Custom;
            }
            return true;
        }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchDutyByNameCommand =>
        GetAsyncCommand(() => SearchDutyByNameCommand, SearchDutyByName);

    /// <summary>
    /// Held weakly, so this returns null if never set or once the header view model has been
    /// collected.
    /// </summary>
    public LandedCostAddToOrderHeaderItemViewModel HeaderItem
    {
        get => _headerItem?.Target;
        set => _headerItem = new WeakReferenceEx<LandedCostAddToOrderHeaderItemViewModel>(value);
    }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsEnabledValidation))]
    public DutyListItemDto SelectedDuty { get => Model.Duty; set { SetDuty(value); ParentViewModel?.SetDutyToSelectedItem(this, value); } }

    public ObservableRangeCollection<DutyListItemDto> Duties { get => _duties; set { _duties = value; RaisePropertyChanged(() => Duties); } }
    public override LandedCostAddToOrderItemType LandedCostAddToOrderItemType => LandedCostAddToOrderItemType.DutyItem;
    public decimal? DutyPercent { get => Model.DutyPercent; set { Model.DutyPercent = value; RaisePropertyChanged(() => DutyPercent); } }

    public decimal? DutyAmount { get => _dutyAmount; set { _dutyAmount = value; RaisePropertyChanged(() => DutyAmount); } }

    private readonly DutyTariffService _dutyTariffService;
    private WeakReferenceEx<LandedCostAddToOrderHeaderItemViewModel> _headerItem;
    private ObservableRangeCollection<DutyListItemDto> _duties;
    private decimal? _dutyAmount;

    public LandedCostAddToOrderDutyItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        Messenger messenger,
        NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper,
        DutyTariffService dutyTariffService)
        : base(validationManager, viewParams, messenger, navigationManager, transactionNavigationHelper)
    {
        _dutyTariffService = dutyTariffService;
    }


    /// <summary>
    /// DutyAmount = ItemAmount × DutyPercent / 100 − DutyAllocatedAmount, floored at zero. For
    /// example ItemAmount 200, DutyPercent 5 and allocated 4 give 200 × 0.05 − 4 = 6; allocated 15
    /// would give −5, stored as 0. A null ItemAmount makes the lifted arithmetic yield null.
    /// </summary>
    public void CalculateDutyAmount()
    {
        if (SelectedDuty == null || DutyPercent == null)
        {
            DutyAmount = null;
            return;
        }

        var percent = 100;
        var result = Model.ItemAmount * (DutyPercent / percent) - (Model.DutyAllocatedAmount ?? 0);
        if (result < 0)
        {
            result = 0;
        }

        DutyAmount = result;
    }

    protected override void RaiseValidation()
    {
        base.RaiseValidation();
        this.Validate(() => SelectedDuty);
    }

    /// <summary>
    /// Skip 0 starts a new list and any other Skip appends the page. Returns true when the page
    /// held any items.
    /// </summary>
    private async Task<bool> SearchDutyByName(SearchFilterModel filter)
    {
        var items = await _dutyTariffService.Search(filter, DutyTariffType.Orders);

        if (filter.Skip == 0)
        {
            Duties = new ObservableRangeCollection<DutyListItemDto>(items);
        }
        else
        {
            Duties.AddRange(items);
        }

        return items.Any();
    }

    public override string ToString()
    {
        return $"Item: {Model?.ItemName}; Duty: {SelectedDuty?.Name}";
    }

    /// <summary>
    /// The percent must be copied before CalculateDutyAmount runs, because the amount is derived
    /// from it. Clearing the duty with null also clears the percent and the amount.
    /// </summary>
    public void SetDuty(DutyListItemDto value)
    {
        SetProperty(() => SelectedDuty, () => Model.Duty, Model, value);

        DutyPercent = value?.Percent;
        this.Validate(() => SelectedDuty);
        CalculateDutyAmount();
    }
}
