/*
 * Represents one sale-order item row in the split comparison. It exposes the item model's fields
 * read-only and tracks the quantity already allocated to split customers, from which a
 * non-negative remaining quantity is derived. Selection is handled through
 * ISelectableItemViewModel, and the parent comparison is held only through a weak reference.
 */
using System.Linq.Expressions;
using OMS.Attributes;
using OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Core.Providers;

namespace OMS.ViewModels.SaleOrder.SplitSaleOrderComparison;

public class SplitSaleOrderComparisonItemViewModel : EditViewModel<SplitSaleOrderComparisonItemModel>, ISelectableItemViewModel
{
    private bool _selected;

    private decimal? _allocatedQty; //Qty which was used in other split SO customers
    private WeakReferenceEx<SplitSaleOrderComparisonViewModel> _parentViewModel;

    public SplitSaleOrderComparisonItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : 
        base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    /// <summary>
    /// The setter goes through SetSelection so that setting Selected by binding and by the
    /// interface both raise the same notification.
    /// </summary>
    public bool Selected { get => _selected; set => SetSelection(value); }

    /// <summary>
    /// A validation rule compares Qty with AllocatedQty, and its message states the limit that
    /// allocations must respect.
    /// </summary>
    [GreaterOrEqualsThanValueNumericRule(Order = 0, OppositeProperty = nameof(AllocatedQty), ComparisonType = ComparisonType.GreaterOrEqual, Invert = true, ErrorMessage = "Sum of allocated qty shouldn’t be greater than Item Qty")]
    public decimal? Qty => Model.Qty;
    /// <summary>
    /// RemainingQty is derived from this value, so a change notification is raised for it as well.
    /// </summary>
    public decimal? AllocatedQty { get => _allocatedQty; set { SetProperty(() => AllocatedQty, ref _allocatedQty, value); RaisePropertyChanged(() => RemainingQty); } }
    public decimal? RemainingQty
    {
        get
        {
            // Nulls count as zero and a negative result is clamped: Qty 10 with 4 allocated gives
            // 6, while Qty 10 with 12 allocated gives 0.
            var value = Qty.GetValueOrDefault(0) - AllocatedQty.GetValueOrDefault(0);
            if (value < 0)
                return 0;

            return value;
        }
    }

    public long? ItemId => Model.Id;

    public string? ItemName => Model.Name;

    public string? ItemDescription => Model.Description;

    public decimal? Cost => Model.Cost;

    public decimal? Rate => Model.Rate;

    public string? UnitOfMeasure => Model.UnitOfMeasure;

    public long? SaleOrderItemId => Model.SaleOrderItemId;

    public string? DynamicDictionaryArea => Model.DynamicDictionaryArea;

    public SplitSaleOrderComparisonViewModel? Parent
    {
        get => _parentViewModel?.Target;
        // Each assignment wraps the value in a new weak reference, so assigning null leaves Parent
        // returning null.
        set => _parentViewModel = new WeakReferenceEx<SplitSaleOrderComparisonViewModel>(value);
    }

    ///<summary>
    /// Method of <see cref="ISelectableItemViewModel"/>, provides selection management
    ///</summary>
    ///<param name="value">Value of selection</param>
    public void SetSelection(bool value)
    {
        _selected = value;

        RaisePropertyChanged(() => Selected);
    }
}
