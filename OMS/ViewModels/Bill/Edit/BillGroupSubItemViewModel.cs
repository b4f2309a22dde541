/*
 * One item row inside a group of bill items. It keeps a weak link to its group header and stores
 * its per-group count, OrderedInGroup. After the base class recalculates the amount or the item
 * cost, the header recomputes the group's sum into itself and the footer, and the bill total is
 * refreshed. SearchItemsWithGroup is overridden to false for these rows.
 */
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using MireDex.Client.Utils;
using OMS.Managers.InventoryLocations;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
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

public class BillGroupSubItemViewModel : BillItemViewModel, IGroupSubItem
{
    private WeakReferenceEx<BillGroupItemViewModel>? _headerItem;

    public BillGroupSubItemViewModel(IValidationManager validationManager, NavigationExplorer navigationExplorer, ItemService itemService, LinkedExpensesService linkedExpensesService,
        CustomerService customerService, ViewParams viewParams, Messenger messenger, UnitOfMeasureManager unitOfMeasureManager,
        NavigationManager navigationManager, InventoryLocationsManager inventoryLocationsManager, TransactionNavigationHelper transactionNavigationHelper, ICartonCaseManager cartonCaseManager, 
        MessageDialog messageDialog, VendorItemsService vendorItemsService, BillItemService billItemService, IArchiveItemManager archiveItemManager, CustomDictionaryService customDictionaryService) : base(validationManager, 
        navigationExplorer, itemService, linkedExpensesService, customerService, viewParams, messenger, unitOfMeasureManager, navigationManager, inventoryLocationsManager, transactionNavigationHelper, cartonCaseManager, messageDialog, vendorItemsService, billItemService, archiveItemManager, customDictionaryService)
    {
    }

    public BillGroupItemViewModel? HeaderItem 
    { 
        get => _headerItem?.Target;
        set => _headerItem = new WeakReferenceEx<BillGroupItemViewModel>(value);
    }

    /// <summary>
    /// The public property raises a change notification. The IGroupSubItem member writes the same
    /// model field without one.
    /// </summary>
    public decimal? OrderedInGroup { get => Model.OrderedInGroup; set { Model.OrderedInGroup = value; RaisePropertyChanged(() => OrderedInGroup); } }
    decimal? IGroupSubItem.OrderedInGroup { get => Model.OrderedInGroup; set => Model.OrderedInGroup = value; }

    protected override bool SearchItemsWithGroup => false;

    protected override void UpdateAmount()
    {
        // The base recalculation runs first, so the header sums this row's updated Amount.
        base.UpdateAmount();

        UpdateGroupInfo();
    }

    protected override void UpdateItemCost()
    {
        base.UpdateItemCost();

        UpdateGroupInfo();
    }

    private void UpdateGroupInfo()
    {
        if (HeaderItem != null)
        {
            HeaderItem.UpdateFooterAmount();

            // When the header has no quantity, this row's own quantity becomes its per-group
            // count. For example, Qty 5 sets OrderedInGroup to 5.
            if (HeaderItem.Qty == null)
            {
                OrderedInGroup = Qty;
            }
        }

        // The bill total is refreshed whether or not a header is attached.
        ParentViewModel!.UpdateTotal();
    }

    bool IGroupSubItem.IsHidden
    {
        // The interface member reads and writes the inherited IsHidden, which the header sets when
        // the group collapses.
        get => IsHidden;
        set => IsHidden = value;
    }
}
