/*
 * Backs the header row of a grouped customer credit line. It owns the list of sub-item rows and
 * holds a weak reference to the footer row. It scales each sub-item's quantity by the header
 * quantity. It derives the header's per-unit rate and the group's net amount from the sub-items,
 * then pushes the amount and cost to the footer. Sub-items call UpdateFooterAndHeaderAmount after
 * their own amount or price is recalculated, so header and footer follow every change to a
 * sub-item. The collapse command toggles visibility of the sub-items and footer together.
 */
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.CustomerCredit.InvoiceReturn;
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

public class CustomerCreditGroupItemViewModel : CustomerCreditItemViewModel, IGroupHeaderItem<CustomerCreditGroupSubItemViewModel>
{
    private bool _isItemsHidden;
    private decimal _groupRate;
    private decimal _groupAmount;
    private WeakReferenceEx<CustomerCreditGroupFooterItemViewModel> _footerItem;
    public CustomerCreditGroupItemViewModel(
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
        // Starts empty, so the sums in UpdateFooterAndHeaderAmount run over no items and give zero
        // until sub-items are added.
        GroupItems = [];
    }

    public DelegateCommand CollapseItemsCommand
        => GetCommand<DelegateCommand>(() => CollapseItemsCommand, CollapseItems);
    /// <summary>
    /// Set without a change notification. ChangeItemsVisibility writes it and CollapseItems reads
    /// it to decide the next toggle.
    /// </summary>
    public bool IsItemsHidden
    {
        get => _isItemsHidden;
        set => _isItemsHidden = value;
    }
    public decimal GroupRate
    {
        get => _groupRate;
        private set => _groupRate = value;
    }
    public decimal GroupAmount
    {
        get => _groupAmount;
        private set => _groupAmount = value;
    }
    /// <summary>
    /// Read directly from the model; UpdateGroupItemsQty and UpdateFooterAndHeaderAmount both use
    /// it as the group multiplier.
    /// </summary>
    public override decimal? Qty => Model.Qty;
    public IList<CustomerCreditGroupSubItemViewModel> GroupItems { get; set; }

    public CustomerCreditGroupFooterItemViewModel FooterItem
    {
        get => _footerItem?.Target;
        set => _footerItem = new WeakReferenceEx<CustomerCreditGroupFooterItemViewModel>(value);
    }

    /// <summary>
    /// Each sub-item quantity becomes header quantity times its OrderedInGroup. For example, header
    /// 3 with OrderedInGroup 2 gives 6. If the header quantity is null, sub-item quantities are
    /// left unchanged. The footer amount is the total of quantity times cost, with nulls counted as
    /// zero: 6 at 4.00 gives 24.00.
    /// </summary>
    public void UpdateGroupItemsQty()
    {
        decimal groupAmount = decimal.Zero;
        foreach (var groupItem in GroupItems)
        {
            if (Qty != null)
            {
                // The ?? applies to the whole product, so a null OrderedInGroup sets the sub-item
                // quantity to 1 rather than to null.
                groupItem.Qty = Qty * groupItem.OrderedInGroup ?? decimal.One;
            }

            groupAmount += groupItem.Qty.GetValueOrDefault() * groupItem.ItemCost.GetValueOrDefault();
        }

        if (FooterItem != null)
        {
            FooterItem.Amount = groupAmount;
        }
    }

    /// <summary>
    /// Skipped while the parent is running a line batch. isInit keeps the footer's loaded discount
    /// and restocking fee instead of recalculating them.
    /// </summary>
    public void UpdateFooterAndHeaderAmount(bool isInit = false)
    {
        int defaultQty = 1;

        if (ParentViewModel?.IsLineBatchRunning ?? false)
        {
            return;
        }

        var headerQty = Qty;
        // A null or zero header quantity is treated as 1, so the division below never divides by
        // zero.
        if (headerQty.GetValueOrDefault() == decimal.Zero)
        {
            headerQty = defaultQty;
        }

        var footerAmount = GroupItems.Sum(vm => vm.TotalAmount.GetValueOrDefault());

        var sumAmount = GroupItems.Sum(vm => vm.Amount);
        // Sum over nullable amounts skips nulls and returns 0 for an empty list, so the result
        // always has a value here. For example, sub-item amounts 10 and 20 with a header quantity
        // of 3 give a rate of 10.
        decimal? headerItemCost = sumAmount / headerQty;

        // Net group amount: each sub-item's amount less its discount and restocking fee, with
        // nulls counted as zero.
        GroupAmount = GroupItems.Sum(vm => vm.Amount.GetValueOrDefault() - vm.DiscountAmount.GetValueOrDefault() - vm.RestockingFeeValue.GetValueOrDefault());

        // Safe to read Value because both operands above are non-null and the divisor is non-zero.
        GroupRate = headerItemCost.Value;
        UpdateTotalAmount();

        if (FooterItem != null)
        {
            FooterItem.ItemCost = headerItemCost;
            FooterItem.Amount = footerAmount;
            // Outside initialisation, the footer's discount and restocking fee are cleared before
            // recalculation, so they follow the new footer amount.
            if (!isInit)
            {
                FooterItem.DiscountAmount = null;
                FooterItem.RestockingFeeValue = null;
                FooterItem.RecalculateDiscount(true);
                FooterItem.RecalculateRestockingFee(true);
            }
            // Runs last, after cost, amount, discount and fee are all in place on the footer.
            FooterItem.UpdateTotalAmount();
        }
    }

    private void ChangeItemsVisibility(bool isVisible)
    {
        foreach (var groupItem in GroupItems)
        {
            groupItem.IsHidden = !isVisible;
        }

        if (FooterItem != null)
        {
            FooterItem.IsHidden = !isVisible;
        }

        // Stores the new hidden state so the next CollapseItems call reverses it.
        IsItemsHidden = !isVisible;
    }

    /// <summary>
    /// Fills the group header from the invoice line it returns, like any credit line; the
    /// header's children are mapped one by one after it.
    /// </summary>
    public Task<bool> MapGroupHeaderByInvoiceReturnInfo(InvoiceReturnItemToAddDto dto, SellingItemModel sellingItem)
    {
        return MapByInvoiceReturnInfo(dto, sellingItem, null);
    }

    private void CollapseItems()
    {
        // Passes the current hidden flag as isVisible, so each call toggles. If the items are
        // shown (flag false), they get hidden and the flag becomes true, and the next call shows
        // them again.
        ChangeItemsVisibility(IsItemsHidden);
    }
}
