/*
 * Manages the lots (packing items) of each customer credit row, along with attached files,
 * info-panel validation and default inventory locations. All lots sit in the shared PackingItems
 * list. A lot is matched to its row by the row's Id once the row is saved, or by the model's
 * InternalUniqueId before that. ShowAddLot sends a row's lots and quantity through ViewParams to
 * the manage-receiving dialog, reads the edited lots back from ViewParams, replaces that row's
 * lots and may change the row's Qty. QtyLostFocus debounces quantity edits, rounds the quantity up
 * and reopens the lot dialog when the lots no longer match the quantity.
 */
using DevExpress.Xpf.Bars;
using MireDex.Client.Commands;
using MireDex.Client.Extensions;
using MireDex.Client.ViewModels;
using NLog;
using OMS.Controls.Helpers;
using OMS.Core;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Shared.Common;
using OMS.Domain;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;

using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Reports.Client;
using OMS.Reports.DataSources;
using OMS.Navigation;
using OMS.Resources;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Domain.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.View.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Windows;
using DevExpress.Xpf.Core;
using System.Linq.Expressions;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;

using OMS.Helpers;
using OMS.Managers;
using OMS.ViewModels.CustomerCredit.Edit.Managers;

namespace OMS.ViewModels.CustomerCredit.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>, IDiscountableOrderModel
{
    public override BusinessObjectType BusinessObjectType => BusinessObjectType.CustomerCredit;

    /// <summary>
    /// The setter raises the change notification every time, even when the same tab is assigned
    /// again.
    /// </summary>
    public CustomerCreditEditTabMenu SelectedTabMenu
    {
        get => _selectedTabMenu;
        set
        {
            _selectedTabMenu = value;
            RaisePropertyChanged(() => SelectedTabMenu);
        }
    }

    public AttachFilesListViewModel AttachFilesList { get; set; }

    public DelegateCommand GoToItemsTabCommand => GetCommand(() => GoToItemsTabCommand,
    () => SelectedTabMenu = CustomerCreditEditTabMenu.OrderItems);

    public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);
    /// <summary>
    /// CanShowAddLot decides whether the command is enabled; ShowAddLotInternal works on the
    /// currently selected row.
    /// </summary>
    public DelegateCommand ShowAddLotCommand => GetCommand(() => ShowAddLotCommand, ShowAddLotInternal, CanShowAddLot);

    /// <summary>
    /// The grid passes the edited row view model as the command parameter.
    /// </summary>
    public DelegateCommand QtyLostFocusCommand => GetCommand<DelegateCommand, CustomerCreditItemViewModel>(() => QtyLostFocusCommand, QtyLostFocus);

    /// <summary>
    /// Does nothing while the credit has no id, so queued attachments can be uploaded only after a
    /// save that returns one.
    /// </summary>
    public async Task UploadAttachedQueue(long? id)
    {
        if (id == null)
            return;
        await AttachFilesList.UploadAttachedQueue((long)id);
    }

    /// <summary>
    /// When the Item is defined in order items then we check if the item is already in the list
    /// </summary>
    /// <param name="messageDialog"></param>
    /// <param name="item"></param>
    /// <param name="currentItem"></param>
    /// <returns></returns>
    public async Task<bool> CheckItemDuplicate(MessageDialog messageDialog, SellingItemModel item, CustomerCreditItemViewModel currentItem)
    {
        // Company settings are loaded on every call; when the warning is off or no item is chosen,
        // the check passes at once.
        var settings = await _companySettingsProvider.Get();

        if (!settings.WarningDuplicatedItemOnCustomerCredit || item == null) return true;

        // The row being edited is left out so it never counts as its own duplicate; rows with no
        // selected item never match.
        if (OrderItems.Where(x => !x.Equals(currentItem)).ToList().All(x => x.SelectedItem?.Id != item.Id))
            return true;

        // OK accepts the duplicate and returns true; Cancel returns false.
        return messageDialog.Show(
                   Dictionary._mDuplicateItemOnCustomerCredit,
                   MessageType.Question,
                   MessageBoxButton.OKCancel) == MessageBoxResult.OK;
    }

    /// <summary>
    /// Returns false when the row cannot show lots, the command is already running, a posted credit
    /// has no lots, or the dialog is not confirmed; otherwise returns true, even when the dialog
    /// gives back no lots.
    /// </summary>
    public bool ShowAddLot(CustomerCreditItemViewModel orderItem)
    {
        if (orderItem == null || orderItem?.CanShowLots == false)
            return false;
        // Stops re-entry while a previous call is still running; this check runs before the
        // command is marked as running.
        if (!string.IsNullOrEmpty(nameof(ShowAddLotCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(ShowAddLotCommand))) return false;


        try
        {
            // From here on, the finally block clears the running flag on every exit, including the
            // early returns below.
            _commandExecutionManager.SetCommandRunning(nameof(ShowAddLotCommand));
            // Unsaved rows have no Id yet, so their lots are found by the model's
            // InternalUniqueId.
            var packingItems = orderItem.Id == null
                ? PackingItems?.Where(x => x.OrderItemUniqueIdentifier == orderItem.Model.InternalUniqueId).ToList()
                : PackingItems?.Where(x => x.OrderItemId == orderItem.Id).ToList();

            // On a posted credit the lots can only be viewed, so with no lots there is nothing to
            // open.
            if (Status == CustomerCreditStatus.PostedAndPrinted)
                if (packingItems == null || packingItems.Count == 0)
                    return false;

            //Prepare params to navigate to the ManagePallets view
            ViewParams["InputModel"] = packingItems?.Select(x => (PackingItemBase)x).ToList();
            ViewParams["CanEdit"] = Status != CustomerCreditStatus.PostedAndPrinted;
            ViewParams["TotalUnits"] = orderItem.Qty;
            ViewParams["ItemId"] = orderItem.SelectedItem?.Id;
            ViewParams["AllowUpdateTotalUnits"] = true;
            ViewParams["RowNumber"] = orderItem.RowOrderNumber;
            ViewParams["PackageRule"] = orderItem.SelectedCartonCBMRule;
            ViewParams["IsCustomerCredit"] = true;
            // The allocation warehouse takes precedence over the credit's warehouse.
            ViewParams["WarehouseId"] = AllocationWarehouse?.Id ?? Warehouse?.Id;

            // A closed dialog or a null result counts as not OK.
            var result = _navigationExplorer.ShowManageReceivingDialog()?.GetOutputResult<MessageBoxResult>();

            if (result != MessageBoxResult.OK)
                return false;

            // The dialog leaves its lots in ViewParams, and they are deep-cloned into credit
            // packing DTOs.
            var output = ViewParams.Get<List<PackingItemBase>>("OutputParameter").DeepClone<List<PackingItemBase>, List<CustomerCreditPackingItemDto>>();

            var lotMaxQty = ViewParams.Get<decimal?>("AllowedGreaterQty");
            if (output != null)
            {
                IsChanged = true;

                //If manage pallet sends less qty than what is defined in the sales item, ask the user to update the item's qty.
                var lotQty = output.Sum(x => x.Qty.GetValueOrDefault());
                // Example: Qty 10 with lots totalling 8 asks the user, and Yes sets Qty to 8. Lots
                // totalling 10 or more with AllowedGreaterQty 12 set Qty to 12. Otherwise Qty is
                // left unchanged.
                if (lotQty < orderItem.Qty)
                {
                    if (_messageDialog.Show(
                            Resources.Dictionary.m_ManagePallets_DecreaseQtyOnIRC,
                                            MessageType.Question,
                                            MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                orderItem.Qty = lotQty;
                }
                else if (lotMaxQty.HasValue)
                {
                    orderItem.Qty = lotMaxQty;
                }

                // Both keys are stamped so the lots still match the row after it is saved and
                // receives an Id.
                foreach (var lot in output)
                {
                    lot.OrderItemId = orderItem.Id;
                    lot.OrderItemUniqueIdentifier = orderItem.Model.InternalUniqueId;
                }

                // The row's existing lots are removed before the new ones are added, so editing
                // the lots again replaces them instead of doubling them.
                if (PackingItems != null)
                {
                    if (orderItem.Id != null)
                        PackingItems = PackingItems.Where(x => x.OrderItemId != orderItem.Id).ToList();
                    else
                        PackingItems = PackingItems.Where(x => x.OrderItemUniqueIdentifier != orderItem.Model.InternalUniqueId)
                            .ToList();

                    PackingItems.AddRange(output);
                }
                else
                {
                    // Built from a copy of the output when no lots existed yet.
                    PackingItems = new List<CustomerCreditPackingItemDto>(output);
                }

                // The grid's lot number, lot-quantity error and lot button depend on PackingItems,
                // so they are refreshed by hand.
                orderItem.RaisePropertyChanged(() => orderItem.LotNumber);
                orderItem.RaisePropertyChanged(() => orderItem.ShowLotsQtyError);
                orderItem.RaisePropertyChanged(() => orderItem.CanShowLots);
               
            }
        }
        finally
        {
            _commandExecutionManager.SetCommandFinished(nameof(ShowAddLotCommand));
        }

        return true;
    }

    /// <summary>
    /// Sums the quantities of the row's lots, counting a null quantity as 0 and matching lots the
    /// same way ShowAddLot does.
    /// </summary>
    public decimal TotalPalletQty(CustomerCreditItemViewModel item)
    {
        var lot =
            item.Id != null
                ? PackingItems.Where(x => item.Id != null && x.OrderItemId == item.Id)
                : PackingItems.Where(x => x.OrderItemUniqueIdentifier == item.Model.InternalUniqueId);

        return lot.Sum(x => x.Qty.GetValueOrDefault());
    }

    public bool LinkItemDescriptionToCustomer { get; set; }
    public bool AutomateLinkingItemDescriptionToCustomer { get; set; }

    /// <summary>
    /// Empty placeholder rows are skipped; ToList takes a snapshot before rounding.
    /// </summary>
    private void BulkRoundUp()
    {
        foreach (var item in this.OrderItems.Where(x => !x.IsEmptyItem).ToList())
            item.Roundup();
    }

    private bool ValidateShippingAddress()
    {
        return _addressManager.ValidateAddress(
            AddressValidationSettingsRule,
            OrderShippingAddress,
            HideCustomerNameOnShipToAddress);
    }

    private void AttachFiles()
    {
        AttachFilesList.Show();
    }

    /// <summary>
    /// The boolean result of ShowAddLot is discarded here.
    /// </summary>
    private void ShowAddLotInternal()
    {
        if (this.SelectedOrderItem == null || this.SelectedOrderItem?.CanShowLots == false)
            return;

        ShowAddLot(this.SelectedOrderItem);
    }

    /// <summary>
    /// Mirrors the early checks in ShowAddLot, so the command is disabled for empty rows and for
    /// posted credits whose row has no lots.
    /// </summary>
    private bool CanShowAddLot()
    {
        if (this.SelectedOrderItem == null || this.SelectedOrderItem.IsEmptyItem)
            return false;

        if (Status == CustomerCreditStatus.PostedAndPrinted)
        {
            var packingItems = this.SelectedOrderItem.Id == null
                ? PackingItems?.Where(x => x.OrderItemUniqueIdentifier == this.SelectedOrderItem.Model.InternalUniqueId).ToList()
                : PackingItems?.Where(x => x.OrderItemId == this.SelectedOrderItem.Id).ToList();

            if (packingItems == null || packingItems.Count == 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Passes when either warehouse is unset; otherwise the two must differ, so 5 and 5 fail while
    /// 5 and 7 pass.
    /// </summary>
    private bool ValidateAllocationStore()
    {
        if (AllocationWarehouse?.Id is null)
            return true;

        if (Warehouse?.Id is null)
            return true;

        return AllocationWarehouse.Id != Warehouse.Id;
    }

    public void ValidateInfoPanel()
    {
        // The sales rep is required only when the company makes it mandatory.
        bool isValidRepIds = !CustomerCreditSalesRepIsMandatory || SalesRepresentative != null;

        // Each property is checked through its validation attributes, and all checks must succeed
        // along with the rep rule.
        IsValidInfoPanel =
            ValidationManager.Validate(GetType().GetProperty(nameof(Warehouse)), this, false) == ValidationResult.Successful &&
            ValidationManager.Validate(GetType().GetProperty(nameof(SelectedAltSalesReps)), this, false) == ValidationResult.Successful &&
            ValidationManager.Validate(GetType().GetProperty(nameof(AllocationWarehouse)), this, false) == ValidationResult.Successful &&
            isValidRepIds;
    }

    private bool IsAltSalesRepValid()
    {
        return SalesRepValidationHelper.IsSalesRepValid(SalesRepresentative, SelectedAltSalesReps);
    }

    private void QtyLostFocus(CustomerCreditItemViewModel item)
    {
        // Ignores lost-focus events that do not come from a real text-editor exit, and ignores
        // empty rows.
        if (LostFocusHelper.IsNotCorrectTextEditLostFocus() || item.IsEmptyItem) return;

        // The work runs after a one-second debounce, so rapid focus changes do not trigger it each
        // time.
        _debouncer.Debounce(TimeSpan.FromMilliseconds(1000), () =>
        {
            // If focus has gone back to the return-quantity cell, the user is still editing, so
            // nothing happens.
            if (LostFocusHelper.IsFocusInCell(item, ReturnQtyColumnName))
                return;

            if (UseCases && AutomaticallyRoundUpQty && !item.IsEmptyItem)
                item.Roundup();

            // The flag is cleared before the dialog opens, so one quantity change opens the lot
            // dialog only once.
            if (item.ShowLotsQtyError && item.CanShowLots && item.CheckLotsAfterChangeQty)
            {
                item.CheckLotsAfterChangeQty = false;
                ShowAddLot(item);
            }
        });
    }

    public string LinkedInvoicesSummaryText => _linkedInvoicesSummaryText;

    public bool HasLinkedInvoicesSummary => !string.IsNullOrEmpty(LinkedInvoicesSummaryText);

    public bool HasSalesHistoryLinkTarget => _salesHistoryLinkTarget != null;

    /// <summary>
    /// When a row is waiting to be linked to sales history, the action label asks the user to
    /// select an invoice.
    /// </summary>
    public string ReturnActionLabel =>
        HasSalesHistoryLinkTarget ? Resources.Dictionary.l_selectInvoice : Resources.Dictionary.l_returnAction;

    public CustomerCreditItemViewModel SalesHistoryLinkTarget => _salesHistoryLinkTarget;

    /// <summary>
    /// Both link-target values are null when there is no link target.
    /// </summary>
    public string LinkTargetItemName => _salesHistoryLinkTarget?.SelectedItem?.Name;

    public decimal? LinkTargetQty => _salesHistoryLinkTarget?.Qty;

    /// <summary>
    /// Loads the default customer-return locations for all distinct item ids in one call, then sets
    /// each row's location.
    /// </summary>
    private async Task UpdateInventoryLocations()
    {
        if (Warehouse?.Id is null && AllocationWarehouse?.Id is null) return;

        // The allocation warehouse is preferred; the early return above ensures at least one id
        // exists.
        long? warehouseId = AllocationWarehouse?.Id ?? Warehouse?.Id;

        // Rows without an item id are skipped because no location can be looked up for them.
        var nonEmptyItems = OrderItems.Where(x => !x.IsEmptyItem && x.Model.Item.Id.HasValue).ToList();

        var itemIds = nonEmptyItems
            .Where(x => x.Model.Item.Id.HasValue)
            .Select(x => x.Model.Item.Id!.Value)
            .Distinct()
            .ToList();

        var locations = await _inventoryLocationService.LoadDefaultByWarehouse(
            warehouseId!.Value,
            itemIds,
            InventoryLocationsUsingType.CustomerReturn);

        foreach (var orderItem in nonEmptyItems)
        {
            // A row whose item has no default location gets null, which clears any earlier
            // location.
            orderItem.SelectedLocation = locations.FirstOrDefault(x => x.ItemId == orderItem.SelectedItem?.Id);
        }
    }
}
