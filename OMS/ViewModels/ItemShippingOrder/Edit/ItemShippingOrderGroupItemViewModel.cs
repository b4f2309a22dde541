/*
 * Acts as the header row of an item shipping order group, finding its sub-item and footer rows in
 * the parent's Items by GroupId when it has an Id, or by TempGroupId when it does not. The show
 * and hide commands flip IsHidden on those rows. UpdateGroupItemsQty scales each sub-item's
 * shipped quantity from the header's, then calls UpdateFooterAmount so the footer totals follow
 * the new quantities.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.ItemShippingOrder.Edit;

public class ItemShippingOrderGroupItemViewModel : ItemShippingOrderItemViewModel, IGroupHeaderItem
{
    private bool _isItemsHidden;

    public ItemShippingOrderGroupItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationExplorer navigationExplorer, Messenger messenger, NavigationManager navigationManager,
        ItemShippingOrderService itemShippingOrderService, ItemService itemService, 
        OMS.Remote.Services.UnitOfMeasureService unitOfMeasureService, MessageDialog messageDialog,
        VendorItemsService vendorItemsService)
        : base(validationManager, viewParams, navigationExplorer, messenger, navigationManager, itemService,
            unitOfMeasureService, itemShippingOrderService, messageDialog, vendorItemsService)
    {
    }

    public DelegateCommand HideItemsCommand => GetCommand(() => HideItemsCommand, HideItems);
    public DelegateCommand ShowItemsCommand => GetCommand(() => ShowItemsCommand, ShowItems);

    public bool IsItemsHidden
    {
        get => _isItemsHidden;
        set
        {
            _isItemsHidden = value;
            OnPropertyChanged(() => IsItemsHidden);
        }
    }

    /// <summary>
    /// Links the rows of a group that has no Id yet, so the sub-items and the footer must carry the
    /// same value.
    /// </summary>
    public Guid TempGroupId { get; set; }

    /// <summary>
    /// The header row itself stays shown and only records the state in IsItemsHidden.
    /// </summary>
    private void ChangeItemsVisibility(bool isVisible)
    {
        foreach (
            var item in ParentViewModel.Items.Where(
                x => x is ItemShippingOrderGroupSubItemViewModel viewModel && ((Id != null && viewModel.GroupId == Id) || (Id is null && viewModel.TempGroupId == TempGroupId)))
        )
        {
            ((ItemShippingOrderGroupSubItemViewModel)item).IsHidden = !isVisible;
        }

        foreach (
            var item in ParentViewModel.Items.Where(
                x => x is ItemShippingOrderGroupFooterItemViewModel viewModel && ((Id != null && viewModel.GroupId == Id) || (Id is null && viewModel.TempGroupId == TempGroupId)))
            )
        {
            ((ItemShippingOrderGroupFooterItemViewModel)item).IsHidden = !isVisible;
        }

        IsItemsHidden = !isVisible;
    }

    /// <summary>
    /// OrderedQty and ShippingAvailable are plain auto-properties, so the header keeps its own
    /// values, while ShippedQty comes from the model.
    /// </summary>
    public override decimal? OrderedQty { get; set; }
    public override decimal? ShippingAvailable { get; set; }
    public override decimal? ShippedQty => Model.ShippedQty;

    private void ShowItems()
    {
        ChangeItemsVisibility(true);
    }

    private void HideItems()
    {
        ChangeItemsVisibility(false);
    }

    /// <summary>
    /// Example: a header ShippedQty of 3 and a sub-item OrderedInGroup of 2 give that sub-item a
    /// ShippedQty of 6. With a null header ShippedQty the sub-items are left as they are, but the
    /// footer is still recomputed.
    /// </summary>
    public void UpdateGroupItemsQty()
    {
        foreach (
            var item in ParentViewModel.Items.Where(
                x => x is ItemShippingOrderGroupSubItemViewModel viewModel &&
                     ((Id != null && viewModel.GroupId == Id) || (Id is null && viewModel.TempGroupId == TempGroupId)))
        )
        {
            if (ShippedQty is not null)
            {
                 ((ItemShippingOrderGroupSubItemViewModel)item).ShippedQty = ShippedQty * ((ItemShippingOrderGroupSubItemViewModel)item).OrderedInGroup;
            }
        }

        UpdateFooterAmount();
    }

    public void UpdateFooterAmount()
    {
        // Matches on Model.Id, where the other methods use Id.
        var items = ParentViewModel.Items
            .Where(x => x is ItemShippingOrderGroupSubItemViewModel viewModel &&
                        ((Model.Id != null && viewModel.GroupId == Model.Id) ||
                         (Model.Id is null && viewModel.TempGroupId == TempGroupId))).Cast<ItemShippingOrderGroupSubItemViewModel>().ToList();

        // The product is null if either operand is, so that row adds 0. Example: quantities 6 and
        // 2 at costs 1.5 and 4 give a TotalCost of 17.
        var totalCost = items.Sum(vm => vm.ShippedQty * vm.ItemCost ?? 0);
        var totalPrice = items.Sum(vm => vm.ShippedQty * vm.ItemPrice ?? 0);
            
        // Only the first matching footer gets the totals, and with no footer nothing is stored.
        if (ParentViewModel.Items.FirstOrDefault(x => x is ItemShippingOrderGroupFooterItemViewModel viewModel && ((Model.Id != null && viewModel.GroupId == Model.Id) || (Model.Id is null && viewModel.TempGroupId == TempGroupId))) is {} item)
        {
            item.TotalCost = totalCost;
            item.TotalPrice = totalPrice;
        }
    }
}
