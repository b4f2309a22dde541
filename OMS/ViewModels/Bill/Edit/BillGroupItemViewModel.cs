/*
 * The header row of a group of bill items. It owns the list of sub-item view models and keeps a
 * weak link to the footer row. Its quantity and cost come straight from the model.
 * UpdateGroupItemsQty scales each sub-item's quantity by its per-group count and then calls
 * UpdateFooterAmount. UpdateFooterAmount writes the summed sub-item amounts and the derived unit
 * cost into both the header and the footer. Collapsing flips the hidden state of the sub-items and
 * the footer together.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Managers.InventoryLocations;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.Core.Managers;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.Bill;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.Bill.Edit;

public class BillGroupItemViewModel : BillItemViewModel, IGroupHeaderItem
{
    private bool _isItemsHidden;
    private WeakReferenceEx<BillGroupFooterItemViewModel>? _footerItem;

    public BillGroupItemViewModel(IValidationManager validationManager, NavigationExplorer navigationExplorer, ItemService itemService, LinkedExpensesService linkedExpensesService,
        CustomerService customerService, ViewParams viewParams, Messenger messenger, UnitOfMeasureManager unitOfMeasureManager,
        NavigationManager navigationManager, InventoryLocationsManager inventoryLocationsManager, TransactionNavigationHelper transactionNavigationHelper, ICartonCaseManager cartonCaseManager, 
        MessageDialog messageDialog, VendorItemsService vendorItemsService, BillItemService billItemService, IArchiveItemManager archiveItemManager, CustomDictionaryService customDictionaryService) : base(validationManager, 
        navigationExplorer, itemService, linkedExpensesService, customerService, viewParams, messenger, unitOfMeasureManager, navigationManager, inventoryLocationsManager, transactionNavigationHelper, cartonCaseManager, messageDialog, vendorItemsService, billItemService, archiveItemManager, customDictionaryService)
    {
        // Starts empty so the sum and loop methods work before any sub-items are attached.
        GroupItems = new List<BillGroupSubItemViewModel>();
    }

    public DelegateCommand CollapseItemsCommand => GetCommand<DelegateCommand>(() => CollapseItemsCommand, CollapseItems);

    public bool IsItemsHidden { get => _isItemsHidden; set { _isItemsHidden = value; RaisePropertyChanged(() => IsItemsHidden); } }
    /// <summary>
    /// The explicit interface member writes the same field and raises the same notification as the
    /// public IsItemsHidden, so both paths stay in step.
    /// </summary>
    bool IGroupHeaderItem.IsItemsHidden { get => _isItemsHidden; set { _isItemsHidden = value; RaisePropertyChanged(() => IsItemsHidden); } }

    public IList<BillGroupSubItemViewModel> GroupItems { get; set; }

    public BillGroupFooterItemViewModel? FooterItem 
    { 
        get => _footerItem?.Target;
        set => _footerItem = new WeakReferenceEx<BillGroupFooterItemViewModel>(value);
    }

    /// <summary>
    /// The header shows the model's ActualCost and Qty directly instead of the values the base
    /// class works out.
    /// </summary>
    public override decimal? ItemCost => Model.ActualCost;
    public override decimal? Qty => Model.Qty;
    public override bool NotNeedShowItemLocation => true;

    public void UpdateGroupItemsQty()
    {
        foreach (var item in GroupItems)
        {
            // A null header quantity leaves every sub-item's quantity unchanged. For example,
            // header Qty 3 and OrderedInGroup 2 give a sub-item Qty of 6.
            if (Qty != null)
            {
                item.Qty = Qty * item.OrderedInGroup;
            }
        }

        UpdateFooterAmount();
    }

    public void UpdateFooterAmount()
    {
        // A null or zero quantity becomes 1 to avoid dividing by zero. For sub-item amounts 10, 20
        // and 30 the amount is 60; with Qty 4 the cost is 15, and with Qty null or 0 the cost is
        // 60.
        var qty = Qty ?? 1;

        if (qty == 0)
        {
            qty = 1;
        }

        var newItemCost = GroupItems.Sum(vm => vm.Amount ?? 0) / qty;
        var amount = GroupItems.Sum(vm => vm.Amount ?? 0);

        if (FooterItem != null)
        {
            // The footer gets the same cost and amount as the header.
            FooterItem.Model.ActualCost = newItemCost;
            FooterItem.Model.Amount = amount;
            FooterItem.RaisePropertiesChanged();
        }

        Model.ActualCost = newItemCost;
        Model.Amount = amount;
        RaisePropertiesChanged();
    }

    public void ChangeItemsVisibility(bool isVisible)
    {
        foreach (var item in GroupItems)
        {
            // Sub-items and footer take the same hidden state, so the group body shows or hides as
            // one block.
            item.IsHidden = !isVisible;
        }

        if (FooterItem != null)
        {
            FooterItem.IsHidden = !isVisible;
        }

        IsItemsHidden = !isVisible;
    }

    private void CollapseItems()
    {
        // Passing the current hidden flag as the visibility toggles it: a hidden group (true) is
        // shown, and a shown group (false) is hidden.
        ChangeItemsVisibility(IsItemsHidden);
    }
}
