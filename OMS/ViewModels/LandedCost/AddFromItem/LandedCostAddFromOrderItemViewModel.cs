/*
 * Represents one source line that landed cost can be taken from, wrapping a
 * LandedCostAddFromOrderItemModel whose fields it exposes read-only. The only editable field is
 * the amount to allocate. It ties into the main landed-cost view model in two ways: selecting the
 * line makes it the parent's CheckedFromOrderItem, and every accepted property change makes the
 * parent re-evaluate its commands. The parent and the header row are held through weak references.
 */
using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Domain.Models.LandedCost;
using OMS.Models.Shared.Base;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.LandedCost.AddFromItem;

public class LandedCostAddFromOrderItemViewModel : EditViewModel<LandedCostAddFromOrderItemModel>, ISelectableItemViewModel
{
    /// <summary>
    /// The getters below return null when these fields were never assigned, so every use of the
    /// parent goes through a null check.
    /// </summary>
    private WeakReferenceEx<LandedCostMainViewModel> _parentViewModel;
    private WeakReferenceEx<LandedCostAddFromHeaderItemViewModel> _headerItem;

    private bool _isEmptyItem;
    private bool _selected;
    private bool _isHidden;
    private bool _canAllocateAmount;
    
    public LandedCostAddFromOrderItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        Messenger messenger,
        NavigationManager navigationManager) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public LandedCostMainViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<LandedCostMainViewModel>(value);
    }

    public LandedCostAddFromHeaderItemViewModel HeaderItem
    {
        get => _headerItem?.Target;
        set => _headerItem = new WeakReferenceEx<LandedCostAddFromHeaderItemViewModel>(value);
    }

    public bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }

    /// <summary>
    /// The public setter and the explicit interface setter both route through SetSelection, so
    /// empty rows ignore selection whichever path sets it.
    /// </summary>
    public bool Selected { get => _selected; set => SetSelection(value); }
    bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

    public bool IsHidden => _isHidden;

    public NameDto Order => Model.Order;

    public string VendorName => Model.VendorName;

    public string CustomerName => Model.CustomerName;

    public string Memo => Model.Memo;

    public BusinessObjectType ObjectType => Model.ObjectType;
    
    public string ItemName => Model.ItemName;

    public string ItemGroupName => Model.ItemGroupName;
    
    public string ItemDescription => Model.ItemDescription;

    public decimal Amount => Model.Amount;

    public decimal UnallocatedAmount => Model.UnallocatedAmount;

    /// <summary>
    /// Both rules run only while Selected is true. The second compares against UnallocatedAmount:
    /// with 250 unallocated, entering 300 fails, and the message shows the limit with two decimals.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(Selected))]
    [LessThanOrEqualsNumericRule(Order = 1, IsEnableValidationProperty = nameof(Selected), OppositeProperty = nameof(UnallocatedAmount), ErrorMessage = "Amt. to Allocate shouldn’t be greater than ${0:N2}")]
    public decimal? AmountToAllocate { get => Model.AmountToAllocate; set => SetProperty(() => AmountToAllocate, () => Model.AmountToAllocate, Model, value); }

    public bool CanAllocateAmount { get => _canAllocateAmount; set { _canAllocateAmount = value; RaisePropertyChanged(() => CanAllocateAmount); } }

    public override string ToString() => ItemName ?? base.ToString();

    /// <summary>
    /// Unhandled errors are checked before the ordinary validation errors; either one makes the row
    /// invalid.
    /// </summary>
    public bool IsValid()
    {
        if (HasUnhandledErrors)
            return false;

        return !HasErrors;
    }

    /// <summary>
    /// Empty placeholder rows never take part in selection. After changing it, the amount is
    /// revalidated, because its rules depend on Selected, the line becomes (or stops being) the
    /// parent's checked source, and the parent's commands are refreshed.
    /// </summary>
    public void SetSelection(bool value)
    {
        if (IsEmptyItem)
            return;

        _selected = value;
        RaisePropertyChanged(() => Selected);
        Validate(() => AmountToAllocate);
        // Selecting always makes this row the parent's checked source. Deselecting clears it only
        // when this row is the current one. So if row A is checked and row B is deselected, A
        // stays checked.
        if (ParentViewModel != null && (value || ParentViewModel.CheckedFromOrderItem == this))
            ParentViewModel.CheckedFromOrderItem = value ? this : null;

        ParentViewModel?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Only a change the base reports as applied, and not flagged to skip command refresh, makes
    /// the parent re-evaluate its commands.
    /// </summary>
    protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var setPropertyResult = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

        if (setPropertyResult && !skipCanExecuteRaise)
        {
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        return setPropertyResult;
    }
}
