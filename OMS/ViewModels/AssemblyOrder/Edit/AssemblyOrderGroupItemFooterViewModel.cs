/*
 * Three view models make up a grouped assembly-order line: a header row with the group's ordered
 * quantity and unit cost, sub-item rows for its components, and a footer row with the group total.
 * Header, sub-items and footer reach each other only through weak references, so none of them
 * keeps the others alive. When a sub-item's amount or cost changes it calls back to its header,
 * which re-sums the sub-items into the footer and then derives its own amount and unit cost. The
 * header can also push its quantity down to the sub-items and convert all of them when its unit of
 * measure changes.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.AssemblyOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.AssemblyOrder.Edit;

/// <summary>
/// Footer row of a group, whose Amount the header fills with the group total.
/// </summary>
public class AssemblyOrderGroupItemFooterViewModel : AssemblyOrderItemViewModel, IGroupFooterItem
{
    private bool _isHidden;
    private WeakReferenceEx<AssemblyOrderGroupItemViewModel> _headerItem;

    public AssemblyOrderGroupItemFooterViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        UnitOfMeasureManager unitOfMeasureManager,
        AssemblyOrderService assemblyOrderService) : base(validationManager, viewParams, navigationManager, messenger, itemService, unitOfMeasureManager, assemblyOrderService)
    {
    }

    public long? GroupId { get => Model.GroupId; set => Model.GroupId = value; }
    public bool IsHidden { get => _isHidden; set => _isHidden = value; }
    /// <summary>
    /// Each set wraps the value in a new weak reference; the getter returns null if it was never
    /// set or the header has been collected.
    /// </summary>
    public AssemblyOrderGroupItemViewModel HeaderItem { get => _headerItem?.Target; set => _headerItem = new(value); }

    /// <summary>
    /// The footer reports itself valid whatever its values.
    /// </summary>
    public override bool IsValid() => true;
}

/// <summary>
/// Header row of a group, owning the sub-item list and the footer link.
/// </summary>
public class AssemblyOrderGroupItemViewModel : AssemblyOrderItemViewModel, IGroupHeaderItem<AssemblyOrderGroupSubItemViewModel>
{
    private readonly AssemblyOrderService _assemblyOrderService;

    private bool _isItemsHidden;
    private WeakReferenceEx<AssemblyOrderGroupItemFooterViewModel> _footerItem;

    public AssemblyOrderGroupItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        UnitOfMeasureManager unitOfMeasureManager,
        AssemblyOrderService assemblyOrderService) : base(validationManager, viewParams, navigationManager, messenger, itemService, unitOfMeasureManager, assemblyOrderService)
    {
        _assemblyOrderService = assemblyOrderService;
    }

    /// <summary>
    /// Toggles the visibility of the sub-items and footer.
    /// </summary>
    public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

    public IList<AssemblyOrderGroupSubItemViewModel> GroupItems { get; set; }

    public AssemblyOrderGroupItemFooterViewModel FooterItem { get => _footerItem?.Target; set => _footerItem = new(value); }
    public bool IsItemsHidden { get => _isItemsHidden; set => _isItemsHidden = value; }

    /// <summary>
    /// Кол-во на заказ [Ordered]
    /// </summary>
    [RequiredRule]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
    public override decimal? Ordered
    {
        // The header quantity is read straight from Model.Qty; validation requires it to be at
        // least 0.001.
        get => Model.Qty;
    }

    public override decimal? ItemCost
    {
        get => Model.ItemCost;
    }

    public override decimal Amount
    {
        // A missing model amount reads as 0.
        get => Model.Amount.GetValueOrDefault();
    }

    /// <summary>
    /// Example: header Ordered 3, sub-item OrderedInGroup 2 and cost 5 gives sub-item Ordered 6 and
    /// adds 30 to the footer. With a null header quantity no sub-item changes, but the footer is
    /// still re-totalled. The header's own Amount is not touched here.
    /// </summary>
    public void UpdateGroupItemsQty()
    {
        var footerAmount = 0m;
        // GroupItems must be set before this is called.
        foreach (var subItem in GroupItems)
        {
            // A sub-item that cannot be multiplied keeps its quantity but is still totalled.
            if (Ordered.HasValue && subItem.Model.CanMultiplyQty)
            {
                subItem.Ordered = Ordered * subItem.Model.OrderedInGroup;
            }
            footerAmount += subItem.Ordered.GetValueOrDefault() * subItem.Model.ItemCost.GetValueOrDefault();
        }

        if (FooterItem != null)
        {
            FooterItem.Amount = footerAmount;
        }
    }

    /// <summary>
    /// Called by each sub-item after its amount or cost changes; the footer is summed from sub-item
    /// Amount, then the header is re-derived.
    /// </summary>
    public void UpdateFooterAmount()
    {
        if (FooterItem != null)
        {
            FooterItem.Amount = GroupItems.Sum(vm => vm.Amount);
        }
        UpdateHeaderAmount();
    }

    #region ========= COMMAND METHODS =========

    /// <summary>
    /// IsItemsHidden is passed as the visibility, so the call flips the state: false hides every
    /// row and sets it true, true shows them again and sets it false.
    /// </summary>
    private void CollapseItems()
    {
        ChangeItemsVisibility(IsItemsHidden);
    }

    #endregion

    private void ChangeItemsVisibility(bool isVisible)
    {
        foreach (AssemblyOrderGroupSubItemViewModel subItem in GroupItems)
        {
            subItem.IsHidden = !isVisible;
        }
        if (FooterItem != null)
        {
            FooterItem.IsHidden = !isVisible;
        }
        IsItemsHidden = !isVisible;
    }

    /// <summary>
    /// An old measure is remembered in LastSelectedMeasure; when none is given, the last remembered
    /// one is used as the source of the conversion.
    /// </summary>
    protected override async void RecalculateByUnitOfMeasure(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
    {
        if (oldMeasure != null)
        {
            LastSelectedMeasure = oldMeasure;
        }

        if (newMeasure != null)
        {
            if (oldMeasure == null)
            {
                oldMeasure = LastSelectedMeasure;
            }

            // One model per sub-item, in list order, carrying the new measure id and the values to
            // convert.
            var costAndQtyModels = GroupItems
                .Select(x => new UomAssemblyOrderItemModel()
                {
                    UnitOfMeasureId = newMeasure.Id,
                    Ordered = x.Ordered,
                    OrderedInGroup = x.OrderedInGroup,
                    ItemCost = x.ItemCost
                }).ToList();

            costAndQtyModels = await _assemblyOrderService.ConvertItems(costAndQtyModels, oldMeasure?.Id);

            // Results are written back by index, so the service must return the same number of
            // models in the same order.
            for (int i = 0; i < GroupItems.Count; i++)
            {
                GroupItems[i].Ordered = costAndQtyModels[i].Ordered;
                GroupItems[i].OrderedInGroup = costAndQtyModels[i].OrderedInGroup;
                GroupItems[i].ItemCost = costAndQtyModels[i].ItemCost;
            }
        }
    }

    /// <summary>
    /// Example: sub-item amounts 10 and 20 with Ordered 4 give Amount 30 and ItemCost 7.5; Ordered
    /// 0 gives a null ItemCost, and a null Ordered makes the division null too.
    /// </summary>
    private void UpdateHeaderAmount()
    {
        Amount = GroupItems.Sum(x => x.Amount);
        ItemCost = Ordered == 0 ? null : Amount / Ordered;
    }
}

/// <summary>
/// Component row inside a group, linked weakly to its header.
/// </summary>
public class AssemblyOrderGroupSubItemViewModel : AssemblyOrderItemViewModel, IGroupSubItem
{
    private WeakReferenceEx<AssemblyOrderGroupItemViewModel> _headerItem;
    private bool _isHidden;

    public AssemblyOrderGroupSubItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        UnitOfMeasureManager unitOfMeasureManager,
        AssemblyOrderService assemblyOrderService) : base(validationManager, viewParams, navigationManager, messenger, itemService, unitOfMeasureManager, assemblyOrderService)
    {
    }

    public AssemblyOrderGroupItemViewModel HeaderItem { get => _headerItem?.Target; set => _headerItem = new(value); }

    /// <summary>
    /// Кол-во на заказ [Ordered]
    /// </summary>
    [RequiredRule(Order = 0)]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
    public override decimal? Ordered
    {
        // The sub-item quantity comes straight from Model.Qty and must be at least 0.001.
        get => Model.Qty;
    }

    public long? GroupId { get => Model.GroupId; set => Model.GroupId = value; }
    public bool IsHidden { get => _isHidden; set => _isHidden = value; }
    /// <summary>
    /// Quantity per one unit of the header, used as the multiplier in UpdateGroupItemsQty.
    /// </summary>
    public decimal? OrderedInGroup { get => Model.OrderedInGroup; set => Model.OrderedInGroup = value; }

    /// <summary>
    /// HeaderItem must be set and still alive, because the base recalculation is followed by a
    /// header re-total.
    /// </summary>
    protected override void UpdateAmount()
    {
        base.UpdateAmount();
        HeaderItem.UpdateFooterAmount();
    }

    /// <summary>
    /// Same header re-total after the cost is recalculated.
    /// </summary>
    protected override void UpdateItemCost()
    {
        base.UpdateItemCost();
        HeaderItem.UpdateFooterAmount();
    }
}
