/*
 * Wraps one row of a customer item sales summary for a selectable list. Most properties pass
 * values straight through from the row model, and QtyToOrder writes back into that model. The
 * row's selection state switches the required check on QtyToOrder on or off. SetSelection changes
 * that state without going through the Selected setter and then re-runs validation on the
 * quantity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.Utils.Helpers.Messenger;
using ViewParams = MireDex.Client.Utils.ViewParams;

namespace OMS.ViewModels.SaleOrder.ItemSummary;

public class CustomerItemSummaryListItemViewModel : EditViewModel<SalesByItemSummaryListItemDto>, ISelectableItemViewModel
{
    private bool _selected;
    /// <summary>
    /// Held in a WeakReferenceEx wrapper; the getter returns null when no parent has been assigned.
    /// </summary>
    private WeakReferenceEx<CustomerItemSummaryListViewModel>? _parentViewModel;

    public CustomerItemSummaryListItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public CustomerItemSummaryListViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

    public long? ItemId => Model.Id;

    public string ItemName => Model.Name;

    public string Area => Model.Area;

    public string Description => Model.Description;

    public decimal? Qty => Model.SoldQty;

    public decimal? AvgPrice => Model.AvgPrice;

    public decimal? Discount => Model.DiscountAmount;

    public decimal Total => Model.TotalAmount;

    public string? Uom => Model.UnitOfMeasure?.Abbreviation;

    public IList<NameDto> Orders => Model.Orders;

    /// <summary>
    /// Counts only linked orders whose type is not SaleOrderItem and needs more than one of them.
    /// For example, two such entries plus one SaleOrderItem entry give a count of 2, so the result
    /// is true; a single such entry gives false.
    /// </summary>
    public bool ShowDetails => Model.Orders.Count(x => x.BusinessObjectType != BusinessObjectType.SaleOrderItem) > 1;

    /// <summary>
    /// The required rule is enabled only while Selected is true, so unselected rows may leave the
    /// quantity empty. The minimum of 0.001 rejects zero and negative quantities, and that rule
    /// carries Order 1.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(Selected))]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "The quantity should be greater than zero")]
    public decimal? QtyToOrder { get => Model.QtyToOrder; set => SetProperty(() => QtyToOrder, () => Model.QtyToOrder, Model, value); }

    public void SetSelection(bool value)
    {
        // The backing field is set directly and the change is raised afterwards. QtyToOrder is
        // then validated again so that its required rule reflects the new selection state.
        _selected = value;
        RaisePropertyChanged(() => Selected, false);
        Validate(() => QtyToOrder);
    }
}
