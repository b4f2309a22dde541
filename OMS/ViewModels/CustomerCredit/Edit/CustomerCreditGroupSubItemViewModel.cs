/*
 * Backs one member row inside a grouped customer credit line. It holds a weak reference to its
 * group header and keeps its per-group quantity on its model. After the base class recalculates
 * its amount or price, it asks the header to refresh the header and footer totals. Mapping copies
 * the group id and per-group quantity from the domain model after the base mapping.
 */
using MireDex.Client.Utils;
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

namespace OMS.ViewModels.CustomerCredit.Edit;

public class CustomerCreditGroupSubItemViewModel : CustomerCreditItemViewModel, IGroupSubItem
{
    private WeakReferenceEx<CustomerCreditGroupItemViewModel> _headerItem;
    public CustomerCreditGroupSubItemViewModel(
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
    /// Quantity of this item per unit of the header. The header's UpdateGroupItemsQty multiplies it
    /// by the header quantity.
    /// </summary>
    public decimal? OrderedInGroup
    {
        get => Model.OrderedInGroup;
        set => Model.OrderedInGroup = value;
    }

    /// <summary>
    /// Overridden to false for member rows, unlike the base class.
    /// </summary>
    protected override bool SearchItemsWithGroup => false;

    /// <summary>
    /// Runs the base calculation first so the header sums the new amount.
    /// </summary>
    protected override void CalculateAmount()
    {
        base.CalculateAmount();

        UpdateFooterAmount();
    }

    /// <summary>
    /// Same order as CalculateAmount: the new price is in place before the header recomputes.
    /// </summary>
    protected override void CalculateItemPrice()
    {
        base.CalculateItemPrice();

        UpdateFooterAmount();
    }

    private void UpdateFooterAmount()
    {
        // Does nothing without a header. The header itself returns early while its parent runs a
        // line batch.
        HeaderItem?.UpdateFooterAndHeaderAmount();
    }

    /// <summary>
    /// The base mapping runs first, so the group id and OrderedInGroup taken from the model are the
    /// final values.
    /// </summary>
    public override void Map(OMS.Domain.Models.CustomerCredit.CustomerCreditItemModel model, SellingItemModel selectedItem)
    {
        base.Map(model, selectedItem);

        GroupId = model.GroupId;
        OrderedInGroup = model.OrderedInGroup;
    }
}
