/*
 * Base view model for a target row that receives landed cost, wrapping a
 * LandedCostAddToOrderItemModel. The user edits a Percent and a LandedCost for the row. Two
 * helpers derive either value from the other, using the parent's AppliedToAllocateAmount. Both
 * values are required only while IsEnabledValidation holds. Selection through
 * ISelectableItemViewModel goes through SetSelection, which revalidates and refreshes the parent's
 * commands. Subclasses override the row type, CanSelect and RaiseValidation.
 */
using System.Linq.Expressions;
using OMS.Domain.Models.LandedCost;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.LandedCost.AddToItem.Enums;

namespace OMS.ViewModels.LandedCost.AddToItem.Base;

public class LandedCostAddToOrderItemBaseViewModel : EditViewModel<LandedCostAddToOrderItemModel>, ISelectableItemViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private WeakReferenceEx<LandedCostMainViewModel> _parentViewModel;

    private bool _isEmptyItem;
    private bool _isHidden;
    private bool _selected;

    public LandedCostAddToOrderItemBaseViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        Messenger messenger,
        NavigationManager navigationManager,
        ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #region Commands

    public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);

    #endregion

    public LandedCostMainViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<LandedCostMainViewModel>(value);
    }

    /// <summary>
    /// False for ReceiveSupplies and CustomerCredit rows. Because IsEnabledValidation also requires
    /// it, those rows never have their amounts validated.
    /// </summary>
    public bool IsDutyTariffEnabled => Model.OrderItemType != BusinessObjectType.ReceiveSupplies &&
                                       Model.OrderItemType != BusinessObjectType.CustomerCredit;

    public virtual LandedCostAddToOrderItemType LandedCostAddToOrderItemType => LandedCostAddToOrderItemType.EmptyItem;

    public bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }

    public decimal? AlreadyAppliedLandedCostAmount => Model.AlreadyAppliedLandedCostAmount;

    public string AlreadyAppliedLandedCostMessage => $"Applied landed cost: ${RoundHelper.FormatTotalString(AlreadyAppliedLandedCostAmount)}";
        
    public bool IsHidden => _isHidden;

    /// <summary>
    /// Unlike the interface setter below, this setter only stores the value and notifies. It skips
    /// the empty-row check, revalidation and the parent's command refresh.
    /// </summary>
    public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }
    bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

    public virtual bool CanSelect => !IsEmptyItem;

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsEnabledValidation))]
    [NotNegativeRule(Order = 1, IsEnableValidationProperty = nameof(IsEnabledValidation))]
    public decimal? Percent { get => Model.Percent; set => SetProperty(() => Percent, () => Model.Percent, Model, value); }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsEnabledValidation))]
    public virtual decimal? LandedCost { get => Model.LandedCost; set => SetProperty(() => LandedCost, () => Model.LandedCost, Model, value); }

    public decimal? DiscountRate => Model.DiscountRate;

    /// <summary>
    /// All four conditions must hold. For example, a selected row whose parent has no
    /// AppliedFromOrderItem turns off the required rules on Percent and LandedCost.
    /// </summary>
    public bool IsEnabledValidation => CanSelect && Selected && ParentViewModel?.AppliedFromOrderItem != null &&
                                       IsDutyTariffEnabled;

    public bool IsValid()
    {
        if (HasUnhandledErrors)
            return false;

        return !HasErrors;
    }

    /// <summary>
    /// Lets the view re-read CanSelect, whose subclass overrides depend on the parent's
    /// AppliedSplitModeType; empty rows are skipped.
    /// </summary>
    public void RaiseCanSelect()
    {
        if (IsEmptyItem)
            return;
            
        RaisePropertyChanged(() => CanSelect);
    }

    public void SetSelection(bool value)
    {
        if (IsEmptyItem)
            return;

        _selected = value;
        RaisePropertyChanged(() => Selected);

        RaiseValidation();

        ParentViewModel?.RaiseCanExecuteChanged();
    }
        
    /// <summary>
    /// The tariff row extends this to also validate SelectedTariff.
    /// </summary>
    protected virtual void RaiseValidation()
    {
        Validate(() => Percent);
        Validate(() => LandedCost);
    }

    /// <summary>
    /// IsDutyTariffEnabled is computed from the model and has no notification of its own, so it is
    /// raised once the base has initialized.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        RaisePropertyChanged(nameof(IsDutyTariffEnabled));

        return true;
    }

    protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var isPropertyChanged = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

        if (isPropertyChanged && !skipCanExecuteRaise)
        {
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        return isPropertyChanged;
    }

    /// <summary>
    /// LandedCost = Percent / 100 × the parent's allocation amount, rounded away from zero; a
    /// missing parent counts as 0. For example, 12.5 percent of 1,000 gives 125. The model is
    /// written directly, bypassing SetProperty, so the parent's commands are not refreshed here; a
    /// null Percent clears LandedCost.
    /// </summary>
    protected virtual void CalculateLandedCostByPercent()
    {
        if (Percent == null)
        {
            Model.LandedCost = null;
        }
        else
        {
            var items = ParentViewModel?.AppliedToAllocateAmount ?? 0;
            Model.LandedCost = RoundHelper.RoundTotal(Percent.Value / 100 * items, MidpointRounding.AwayFromZero);
        }

        Validate(() => LandedCost);
    }

    /// <summary>
    /// This is the inverse: Percent = LandedCost / allocation × 100, so 125 of 1,000 gives 12.5. A
    /// zero or missing allocation is replaced by 1 to avoid dividing by zero, which makes
    /// LandedCost 5 become 500 percent.
    /// </summary>
    protected virtual void CalculatePercentByLandedCost()
    {
        if (LandedCost == null)
        {
            Model.Percent = null;
        }
        else
        {
            var landedCostAmount = ParentViewModel?.AppliedToAllocateAmount ?? 0;
            if (landedCostAmount == 0)
            {
                landedCostAmount = 1;
            }
            
            var percents = LandedCost.Value / landedCostAmount * 100;
            
            Model.Percent = RoundHelper.RoundTotal(percents, MidpointRounding.AwayFromZero);
        }

        Validate(() => Percent);
    }

    #region Private functions

    /// <summary>
    /// Opens the row's order by its type and id from the model.
    /// </summary>
    private void OpenOrder()
    {
        _transactionNavigationHelper.OpenTransaction(Model.Order.BusinessObjectType, Model.Order.Id);
    }

    #endregion
}
