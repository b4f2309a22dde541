/*
 * The footer row that closes a group of bill items. It takes the same dependencies as any
 * BillItemViewModel and keeps a weak link back to its group header. The header's
 * UpdateFooterAmount writes the group's summed cost and amount into this footer's model and raises
 * its property changes. The item location display is always off, and IGroupFooterItem.IsHidden
 * maps onto the inherited IsHidden so the header can hide and show the footer together with its
 * sub-items.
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

public class BillGroupFooterItemViewModel : BillItemViewModel, IGroupFooterItem
{
    private WeakReferenceEx<BillGroupItemViewModel>? _headerItem;
        
    public BillGroupFooterItemViewModel(IValidationManager validationManager, NavigationExplorer navigationExplorer, ItemService itemService, LinkedExpensesService linkedExpensesService,
        CustomerService customerService, ViewParams viewParams, Messenger messenger, UnitOfMeasureManager unitOfMeasureManager,
        NavigationManager navigationManager, InventoryLocationsManager inventoryLocationsManager, TransactionNavigationHelper transactionNavigationHelper, ICartonCaseManager cartonCaseManager, 
        MessageDialog messageDialog, VendorItemsService vendorItemsService, BillItemService billItemService, IArchiveItemManager archiveItemManager, CustomDictionaryService customDictionaryService) : base(validationManager, 
        navigationExplorer, itemService, linkedExpensesService, customerService, viewParams, messenger, unitOfMeasureManager, navigationManager, inventoryLocationsManager, transactionNavigationHelper, cartonCaseManager, messageDialog, vendorItemsService, billItemService, archiveItemManager, customDictionaryService)
    {
    }

    public BillGroupItemViewModel? HeaderItem 
    { 
        get => _headerItem?.Target;
        // The header link is stored through WeakReferenceEx and read through Target, so callers
        // must allow for HeaderItem being null.
        set => _headerItem = new WeakReferenceEx<BillGroupItemViewModel>(value);
    }

    /// <summary>
    /// Footer rows never show an item location, whatever the base class would decide.
    /// </summary>
    public override bool NotNeedShowItemLocation => true;

    bool IGroupFooterItem.IsHidden
    {
        // The interface member has no state of its own and reads and writes the inherited
        // IsHidden.
        get => IsHidden;
        set => IsHidden = value;
    }
}
