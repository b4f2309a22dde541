/*
 * Backs the footer row of a grouped customer credit line. It keeps a weak-reference link to its
 * group header. Its item cost is read from its own model instead of being computed by the base
 * class. When a discount is applied, its discount is the total of the discounts on the header's
 * sub-items.
 */
using System.Linq;
using OMS.Core.Managers;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Mappers.CustomerCredit;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.CustomerCredit.Edit;
public class CustomerCreditGroupFooterItemViewModel : CustomerCreditItemViewModel, IGroupFooterItem
{
    /// <summary>
    /// Held through the same weak-reference wrapper that the header uses for FooterItem; HeaderItem
    /// reads null until a header has been assigned.
    /// </summary>
    private WeakReferenceEx<CustomerCreditGroupItemViewModel> _headerItem;
    public CustomerCreditGroupFooterItemViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        NavigationExplorer navigationExplorer,
        ItemService itemService,
        ViewParams viewParams,
        Messenger messenger,
        UnitOfMeasureManager unitOfMeasureManager,
        TaxCodeService taxCodeService,
        TaxItemService taxItemService,
        IDiscountManager discountManager,
        InventoryLocationsManager inventoryLocationsManager,
        MessageDialog messageDialog,
        ICartonCaseManager cartonCaseManager,
        IArchiveItemManager archiveItemManager,
        CustomDictionaryService customDictionaryService, DynamicDictionaryService dynamicDictionaryService, CustomerCreditItemMapper customerCreditItemMapper)
        : base(validationManager, navigationExplorer, navigationManager, viewParams, messenger,
            unitOfMeasureManager, taxCodeService, taxItemService, discountManager, itemService, inventoryLocationsManager,
            messageDialog, cartonCaseManager, archiveItemManager, customDictionaryService, dynamicDictionaryService, customerCreditItemMapper)
    {
    }
    public CustomerCreditGroupItemViewModel HeaderItem
    {
        get => _headerItem?.Target;
        set => _headerItem = new WeakReferenceEx<CustomerCreditGroupItemViewModel>(value);
    }
    /// <summary>
    /// Reads the cost from the model instead of using the base class's calculation; the header
    /// writes this value in UpdateFooterAndHeaderAmount.
    /// </summary>
    public override decimal? ItemCost => Model.ItemCost;

    /// <summary>
    /// Leaves the discount alone when none is applied. Otherwise HeaderItem must already be set,
    /// because it is dereferenced without a null check.
    /// </summary>
    public void InitGroupDiscount()
    {
        if (!IsDiscountApplied)
        {
            return;
        }

        // The footer discount is the total of the sub-items' discounts; for example 2.50 and 1.50
        // give 4.00. Null discounts are skipped by Sum.
        DiscountAmount = HeaderItem.GroupItems.Sum(x => x.DiscountAmount);

        // Notifies bindings because DiscountAmount was replaced as a whole.
        RaisePropertiesChanged();
    }
}
