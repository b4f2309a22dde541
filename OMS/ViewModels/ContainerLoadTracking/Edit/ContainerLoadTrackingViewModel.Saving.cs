/*
 * The saving, receiving and deleting part of the container load editor. Each save or receipt locks
 * the items grid and validates the forwarder and the model. It then shows the busy state while the
 * service call runs and unlocks in a finally block. Saves send a deep copy of the model with the
 * grid's non-empty item and expense rows, upload queued attachments, broadcast a change message
 * and close the window unless it was a quick save. Receipts pass only the order's Id to the
 * service and open the first receipt returned. The remaining members keep totals, select-all
 * flags, date checks, number uniqueness and the related purchase order lines panel in step with
 * the grid.
 */
using OMS.Core;
using OMS.Models.Schedule;
using OMS.Measurements.Models;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Controls;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.LandedCost.DetailedPanels.Models;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.UnitOfMeasure;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using WpfBase = System.Windows;
using OMS.Domain.Models;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.ItemReceipt;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.ContainerLoadTracking.Edit {
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ContainerLoadTrackingViewModel {
        /// <summary>
        /// In item mode, checked rows decide first and every one of them must allow deletion; with
        /// none checked, the focused row decides. In expense mode a non-empty selected expense is
        /// enough. Any other mode returns false.
        /// </summary>
        private bool CanDeleteItem() {
            if (ItemsRadioButtonIsChecked) {
                // Items may be null here, and the empty placeholder row is excluded so it can
                // neither block deletion nor count as a selection.
                var selectedItems = Items?.Where(x => x.Selected && !x.IsEmptyItem).ToList();
                if (selectedItems != null && selectedItems.Any()) {
                    return selectedItems.All(s => s.CanDelete());
                }

                // A null SelectedItem gives null, and null == true is false, so nothing focused
                // means nothing to delete.
                return SelectedItem?.CanDelete() == true;
            }
            else if (ExpensesRadioButtonIsChecked) {
                return SelectedExpense is { IsEmptyItem: false };
            }

            return false;
        }

        /// <summary>
        /// Removes the checked non-empty rows, or the focused row when none are checked. It then
        /// renumbers, refreshes the view and recomputes totals and counts, so the figures no longer
        /// include the removed rows.
        /// </summary>
        private async Task DeleteItem() {
            var items = Items.Where(x => x.Selected && !x.IsEmptyItem).ToList();
            if (items.Any()) {
                // The ToList above is a snapshot, so removing from Items here does not change the
                // sequence being iterated.
                items.ForEach(s => Items.Remove(s));
            }
            else if (SelectedItem != null) {
                Items.Remove(SelectedItem);
            }

            UpdateRowNumbers();
            await RefreshView();
            UpdateTotal();
            UpdateCounts();
        }

        /// <summary>
        /// Archived orders cannot be deleted; the user must also confirm before anything reaches
        /// the server. Returns true only when the server reports the order deleted.
        /// </summary>
        private async Task<bool> DeleteOrder(BaseChildControl window) {
            if (Archived) {
                _messageDialog.Show(Dictionary.m_containerAlraedyArchivedDeleteOrder, MessageType.Info);

                return false;
            }

            if (_messageDialog.Show(Dictionary.m_doYouWishToDelete, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes) {
                return false;
            }

            // The grid is locked and marked busy only after the user confirms, so a declined
            // prompt leaves it untouched.
            LockGrid();
            SetGridBusy();

            try {
                // An order never saved has nothing on the server to delete.
                var deleted = Id.HasValue && await _containerLoadOrderService.Delete(Id.Value);
                if (deleted) {
                    _messageDialog.Show(Dictionary.m_orderHasBeenDeleted, MessageType.Info);

                    return true;
                }

                // The failure message is formatted with the order Number, so the user sees which
                // order was not deleted.
                _messageDialog.Show(string.Format(Dictionary.m_unableToDeleteOrder, Number), MessageType.Error);
            }
            finally {
                // Runs even if the service call throws, so the grid never stays busy or read-only
                // after a failed delete.
                SetGridIdle();
                UnlockGrid();
            }

            return false;
        }

        /// <summary>
        /// A plain save keeps the current status and closes the window on success.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window) {
            return await SaveInternal(window);
        }

        /// <summary>
        /// Passes skipClose so the window stays open, and calls RefreshInternal only when the save
        /// succeeded.
        /// </summary>
        private async Task<bool> QuickSave(BaseChildControl window) {
            var result = await SaveInternal(window, null, true);
            if (result) {
                await RefreshInternal();
            }

            return result;
        }

        /// <summary>
        /// These three commands differ from a plain save only in the status written onto the copy
        /// sent to the server.
        /// </summary>
        protected async Task<bool> SaveBooked(BaseChildControl window) {
            return await SaveInternal(window, ContainerLoadOrderStatus.Booked);
        }

        protected async Task<bool> SaveDeparted(BaseChildControl window) {
            return await SaveInternal(window, ContainerLoadOrderStatus.Departed);
        }

        protected async Task<bool> SaveArrived(BaseChildControl window) {
            return await SaveInternal(window, ContainerLoadOrderStatus.Arrived);
        }

        /// <summary>
        /// Returns false when validation fails or the server returns no Id. On success the steps
        /// run in order: upload queued attachments, send the change message, clear Changed, then
        /// close unless skipClose is set.
        /// </summary>
        protected async Task<bool> SaveInternal(BaseChildControl window, ContainerLoadOrderStatus? status = null, bool skipClose = false) {
            LockGrid();
            var result = await ValidateValues();
            if (!result.IsValid) {
                // The busy state was never set on this path, so only the lock is undone before the
                // warning appears.
                UnlockGrid();
                _messageDialog.Show(result.Message, MessageType.Warning);

                return false;
            }

            SetGridBusy();
            try {
                // The order is sent as a copy of the edited model, so a failed save leaves the
                // screen's model as it was. An explicit status from the Booked, Departed or Arrived
                // commands wins; a plain save keeps the current Status.
                var model = Model.DeepClone();
                model.Total = Total;
                model.Number = Number?.Trim();
                model.Status = status ?? Status;
                model.Items = GetItems();
                model.Expenses = GetExpenses();

                // The company setting decides whether the user is asked to link the items to the
                // vendor with this save.
                var settings = await _companySettingsProvider.Get();
                var saveResponse = await _containerLoadOrderService.Save(model, CheckAssignVendorItems(settings));
                // A missing response or Id counts as not saved. The departure warning is
                // rechecked, and Changed stays as it was, so the edits remain pending.
                if (saveResponse?.Id == null) {
                    UpdateStatus();

                    return false;
                }
                // Attachments are uploaded against the Id the server returned rather than the
                // screen's own Id.
                await UploadAttachedQueue(saveResponse.Id);
                Messenger.Send(EventMessageTypes.ContainerLoadOrderChanged, saveResponse.Id);

                // Changed is cleared only after the upload and the message, so an exception in
                // either leaves the record marked as changed.
                Changed = false;
                if (!skipClose) {
                    CloseSingleWindowCommand(window);
                }

                return true;
            }
            finally {
                SetGridIdle();
                UnlockGrid();
            }
        }

        /// <summary>
        /// Sends only the order's Id to the receive call. An order with no Id gets a null response,
        /// which HandleReceiveResponse reports as an unable-to-create-receipt error.
        /// </summary>
        private async Task<bool> SaveAndReceive(BaseChildControl window) {
            // Orders that no longer allow updates are refused before the grid is locked or
            // anything is validated.
            if (!IsAllowUpdate) {
                _messageDialog.Show(Dictionary.m_orderSolAlraedyArchivedReceiveOrderSol, MessageType.Info);

                return false;
            }

            LockGrid();
            var result = await ValidateValues();
            if (!result.IsValid) {
                UnlockGrid();
                _messageDialog.Show(result.Message, MessageType.Warning);

                return false;
            }

            SetGridBusy();

            try {
                var response = Id.HasValue ? await _containerLoadOrderService.Receive(new List<long> { Id.Value }) : null;
                return HandleReceiveResponse(window, response);
            }
            finally {
                SetGridIdle();
                UnlockGrid();
            }
        }

        /// <summary>
        /// No receipt back means the receipt was not created: the user is told and the departure
        /// warning rechecked. Otherwise the window closes and the first receipt opens.
        /// </summary>
        private bool HandleReceiveResponse(BaseChildControl window, IList<ItemReceiptDto> response) {
            // Entries without an Id are skipped. For example, a response of [no Id, 17] opens
            // receipt 17.
            var receiptId = response?.FirstOrDefault(x => x.Id.HasValue)?.Id;
            if (receiptId == null) {
                _messageDialog.Show(Dictionary.m_unableToCreateReceipt, MessageType.Error);
                UpdateStatus();

                return false;
            }

            _messageDialog.Show(Dictionary.m_receiptCreatedSuccessfully);
            Changed = false;
            CloseSingleWindowCommand(window);
            // Forget starts the navigation without awaiting it, so this method returns true as
            // soon as the window is closed.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt, receiptId).Forget();

            return true;
        }

        /// <summary>
        /// When the company setting is off, this returns false without asking. Otherwise only a Yes
        /// answer returns true.
        /// </summary>
        private bool CheckAssignVendorItems(CompanySettingsDto settings) {
            if (!settings.ShowMessageToLinkItemsToVendor) {
                return false;
            }

            return _messageDialog.Show(Dictionary.m_youWantToAssignItemsToVendor, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Same flow as SaveAndReceive, but the Id goes to the AutoReceive call.
        /// </summary>
        private async Task<bool> SaveAndAutoReceive(BaseChildControl window) {
            if (!IsAllowUpdate) {
                _messageDialog.Show(Dictionary.m_orderSolAlraedyArchivedReceiveOrderSol, MessageType.Info);

                return false;
            }

            LockGrid();
            var result = await ValidateValues();
            if (!result.IsValid) {
                UnlockGrid();
                _messageDialog.Show(result.Message, MessageType.Warning);

                return false;
            }

            SetGridBusy();

            try {
                var response = Id.HasValue ? await _containerLoadOrderService.AutoReceive(new List<long> { Id.Value }) : null;
                return HandleReceiveResponse(window, response);
            }
            finally {
                SetGridIdle();
                UnlockGrid();
            }
        }

        /// <summary>
        /// Archived: a received order, whose stock is in the warehouse, is no longer deleted.
        /// </summary>
        public bool Archived => Status == ContainerLoadOrderStatus.Received;

        /// <summary>
        /// True while a save, receipt or delete runs; the items grid is read-only meanwhile.
        /// </summary>
        public bool IsGridLocked { get; private set; }

        /// <summary>
        /// Raising the change notifies bindings to IsGridLocked, so the grid can switch to
        /// read-only.
        /// </summary>
        private void LockGrid() {
            IsGridLocked = true;
            RaisePropertyChanged(() => IsGridLocked);
        }

        private void UnlockGrid() {
            IsGridLocked = false;
            RaisePropertyChanged(() => IsGridLocked);
        }

        /// <summary>
        /// The busy indicator is separate from the lock. The lock can then cover validation, while
        /// the busy state shows only during the server call.
        /// </summary>
        private void SetGridBusy() => Wait(true);

        private void SetGridIdle() => Wait(false);

        /// <summary>
        /// The checks a save or receipt runs first: a forwarder must be chosen and the order must
        /// pass CanSave (custom data, the field rules such as the order of the dates, each line).
        /// </summary>
        private Task<(bool IsValid, string Message)> ValidateValues() {
            // SelectedVendor holds the forwarder, which is checked before the model rules.
            if (SelectedVendor == null) {
                return Task.FromResult((false, Dictionary.ForwarderFieldIsRequired));
            }

            if (!CanSave(null)) {
                return Task.FromResult((false, Dictionary.m_InvalidModel));
            }

            // The checks are synchronous and are wrapped in completed tasks so callers can await
            // them.
            return Task.FromResult((true, (string)null));
        }

        /// <summary>
        /// Closes the record's window after a save or receipt. A save started from the close
        /// prompt has no window; the close that asked for it then closes the window itself.
        /// </summary>
        private void CloseSingleWindowCommand(BaseChildControl window) {
            if (window != null) {
                NavigationManager.CloseWindow(window);
            }
        }

        /// <summary>
        /// Skips the placeholder row and copies each row's custom order data onto that row's own
        /// model before it is sent.
        /// </summary>
        private IList<ContainerLoadTrackingItemModel> GetItems() {
            var items = new List<ContainerLoadTrackingItemModel>();
            foreach (var item in Items.Where(x => x.IsEmptyItem == false)) {
                var model = item.Model;
                CustomOrderDataManager.MapCustomOrderDataToModel(model, item);
                items.Add(model);
            }

            // Indexes follow grid order after the placeholder is removed. For example, rows A,
            // placeholder, B are sent as A=0 and B=1.
            AssignIndexes(items);

            return items;
        }

        private IList<ContainerLoadTrackingExpenseModel> GetExpenses() {
            return Expenses.Where(x => x.IsEmptyItem == false).Select(x => x.Model).ToList();
        }

        private void AssignIndexes(List<ContainerLoadTrackingItemModel> target) {
            var i = 0;
            foreach (var item in target) {
                item.Index = i;
                i++;
            }
        }

        /// <summary>
        /// Recomputes every footer total from the non-empty rows. A missing quantity counts as 0 in
        /// Total but as 1 in the landed cost sum.
        /// </summary>
        public void UpdateTotal() {
            // Before Items is loaded nothing is recomputed, including the expense total.
            if (Items is null) {
                return;
            }

            var items = Items.Where(x => x.IsEmptyItem == false).ToList();
            Total = items.Sum(x => x.CltQty.GetValueOrDefault());
            TotalCBM = items.Where(x => x.CBM.HasValue == true).Sum(x => x.CBM);
            TotalCartons = items.Where(x => x.CasePack.HasValue == true).Sum(x => x.CasePack.Value);
            TotalCOGS = items.Sum(x => x.Cogs);
            TotalShipmentQty = items.Where(x => x.CltQty.HasValue == true).Sum(x => x.CltQty);
            // For example, a per-item landed cost of 2.50 with quantity 4 adds 10.00, and with no
            // quantity it adds 2.50.
            TotalLandedCost = items.Sum(x => x.LandedCostAmountPerItemAmount * x.CltQty.GetValueOrDefault(decimal.One));
            TotalExpenses = Expenses.Where(x => x.IsEmptyItem == false).Sum(x => x.Amount.GetValueOrDefault());
        }

        public void UpdateSelectAll() {
            // All returns true on an empty sequence, so a grid holding only the placeholder shows
            // select-all as checked. The backing field is written directly, so the SelectAll
            // setter does not run.
            _selectAll = Items.Where(x => x.IsEmptyItem == false).All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, false, true);
        }

        public void UpdateSelectAllExpenses() {
            _selectAllExpenses = Expenses.Where(x => x.IsEmptyItem == false).All(x => x.Selected);
            RaisePropertyChanged(() => SelectAllExpenses, false, true);
        }

        /// <summary>
        /// At present this only rechecks the departure warning.
        /// </summary>
        private void UpdateStatus() {
            CheckDepartedErrors();
        }

        /// <summary>
        /// Only ever sets HasDepartedError to true and never clears it. Orders that no longer allow
        /// updates are skipped.
        /// </summary>
        private void CheckDepartedErrors() {
            if (!IsAllowUpdate) {
                return;
            }
            var now = DateTime.Now;
            // Compares against local time including the time of day. For example, an estimated
            // departure at 09:00 today is already past at 10:00.
            if (EstimateDepartureDate != null && EstimateDepartureDate < now) {
                HasDepartedError = true;
            }
        }

        /// <summary>
        /// Builds the panel from the row's first description only. DisableUnlink keeps linked
        /// landed cost documents from being removed from this panel.
        /// </summary>
        private void ShowLandedCostInfoDetailedPanel(ContainerLoadTrackingItemViewModel item) {
            var model = new LandedCostInfoDetailedPanelModel{
                Id = item.Model.Id,
                ItemName = item.Model.Item.DisplayName,
                Description = item.Model.Descriptions.FirstOrDefault()?.Text,
                LinkedLandedCostDocuments = item.Model.LandedCostDocuments,
                DisableUnlink = true
            };

            LandedCostInfoDetailedPanelViewModel.Show(model);
        }

        /// <summary>
        /// Passes when either date is missing. Only the calendar dates are compared, so delivery on
        /// 10 Mar 08:00 after arrival on 10 Mar 18:00 is valid.
        /// </summary>
        private bool ValidateDeliveryDate() {
            if (!VesselArriveDate.HasValue || !ScheduledDeliveryDate.HasValue) {
                return true;
            }

            return ScheduledDeliveryDate.Value.Date >= VesselArriveDate.Value.Date;
        }

        /// <summary>
        /// Same rule as above, with the estimated departure date in place of the arrival date.
        /// </summary>
        private bool ValidateDeliveryDateByDepartedDate() {
            if (!EstimateDepartureDate.HasValue || !ScheduledDeliveryDate.HasValue) {
                return true;
            }

            return ScheduledDeliveryDate.Value.Date >= EstimateDepartureDate.Value.Date;
        }

        /// <summary>
        /// Arrival may fall on the departure day but not before it. A missing date passes.
        /// </summary>
        private bool ValidateArrivedDate() {
            if (!EstimateDepartureDate.HasValue || !VesselArriveDate.HasValue) {
                return true;
            }

            return VesselArriveDate.Value.Date >= EstimateDepartureDate.Value.Date;
        }

        /// <summary>
        /// First drops lines that are identical in all listed fields, then drops lines whose item
        /// is already on the load. For example, with item 5 on the load, incoming lines for items 5
        /// and 8 add only item 8.
        /// </summary>
        public async Task LinkPurchaseOrderItems(IList<AvailableToLinkToContainerLoadPurchaseOrderItemModel> items) {
            var itemIds = Items.Where(x => x.Model?.Item != null).Select(x => x.Model.Item.Id).ToArray();
            var unique = items.DistinctBy(x => (x.Item, x.Vendor, x.PurchaseOrder, x.UnitOfMeasure, x.CbmRule, x.Qty, x.PoQty, x.ItemCost, x.ItemWeight, x.LandedCostAmountPerItemAmount, x.PoQty, x.Notes, x.Id)).ToList();
            var filteredItems = unique
                .Where(x => !itemIds.Contains(x.Item.Id))
                .ToList();

            // AddItems maps each purchase order line, builds and initializes its row, inserts the
            // rows and checks the related purchases of the new ones.
            AddItems(filteredItems);
            // Completes synchronously; this only keeps the method awaitable.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Turns one purchase order line into a load row linked to one vendor and one purchase
        /// order. Nulls count as 0 in UsedQty: PoQty 100 and Qty 30 give UsedQty 70 and
        /// RemainingQty 30.
        /// </summary>
        private ContainerLoadTrackingItemModel MapAvailablePurchaseOrderItem(
            AvailableToLinkToContainerLoadPurchaseOrderItemModel item) {
            // PoItemQtys reads item.Id.Value and item.Qty.Value, so the line must carry both.
            var model = new ContainerLoadTrackingItemModel {
                Item = item.Item,
                PoQty = item.PoQty,
                UsedQty = item.PoQty.GetValueOrDefault() - item.Qty.GetValueOrDefault(),
                ItemCost = item.ItemCost,
                ItemWeight = item.ItemWeight,
                RemainingQty = item.Qty,
                UnitOfMeasure = item.UnitOfMeasure,
                Vendors = new List<NameDto> { item.Vendor },
                PurchaseOrders = new List<NameDto> { item.PurchaseOrder },
                Descriptions = item.Descriptions,
                Notes = item.Notes,
                CartonCBMRule = item.CbmRule,
                PoItemQtys =new List<KeyValuePair<long, decimal>>{new KeyValuePair<long, decimal>(item.Id.Value, item.Qty.Value)},
                LandedCostAmountPerItemAmount = item.LandedCostAmountPerItemAmount,
                LandedCostDocuments = item.LandedCostDocuments
            };

            // Custom data is built only when the line carries fields or dictionaries. Entries are
            // matched by Id against CustomOrderData's item columns, and entries without an Id are
            // dropped.
            if (item.CustomFields?.Count > 0 || item.CustomDictionaries?.Count > 0) {
                var dictionaries = item.CustomDictionaries?.WhereInBy(CustomOrderData.ItemsCustomDictionaries, (dictionary, column) => dictionary.Dictionary.Id == column.Id)
                    .Where(x => x.Dictionary?.Id.HasValue == true)
                    .ToDictionary(x => x.Dictionary.Id.Value, x => x.Value) ?? new Dictionary<long, CustomDictionaryItemDto>();

                var fields = item.CustomFields?.WhereInBy(CustomOrderData.ItemsCustomFields, (field, column) => field.Id == column.Id)
                    .Where(x => x.Id.HasValue)
                    .ToDictionary(x => x.Id.Value, x => x.Value) ?? new Dictionary<long, string>();

                model.CustomData = new OrderItemCustomDataModel {
                    Dictionaries = dictionaries,
                    Fields = fields
                };
            }

            return model;
        }

        /// <summary>
        /// An empty number counts as unique without calling the server. Otherwise the server is
        /// asked with the order's Id and the number. Either way, Number is revalidated and command
        /// availability is refreshed.
        /// </summary>
        public async Task ValidateNumberUnique() {
            if (string.IsNullOrEmpty(Number)) {
                IsNumberUnique = true;
            }
            else {
                IsNumberUnique = await _containerLoadOrderService.SLTNumberUnique(Id, Number);
            }

            Validate(() => Number);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Newly added rows take precedence over checked rows. Rows without an item Id are ignored.
        /// </summary>
        public async Task CheckRelatedPurchases(IList<ContainerLoadTrackingItemViewModel> addedItems = null) {
            var itemsWereAdded = addedItems is { Count: > 0 };
            var itemsToCheck = itemsWereAdded ? addedItems : Items.Where(x => x.Selected).ToList();
            var items = itemsToCheck.Select(s => s.Model)
                .Where(x => x.Item?.Id != null)
                .Select(x => x.Item.Id.Value)
                .ToArray();

            // With no item Ids, the panel and warning are hidden and no search runs. Both
            // visibility properties are raised in either case.
            if (items.Any()) {
                RelatedItemsPurchasesIsVisible = true;
                await GetRelatedPurchaseItems(items);
                UpdateRelatedPurchasesWaringMessage();
            }
            else {
                RelatedItemsPurchasesIsVisible = false;
                RelatedItemsPurchasesIsWarningVisible = false;
            }

            RaisePropertyChanged(() => RelatedItemsPurchasesIsVisible);
            RaisePropertyChanged(() => RelatedItemsPurchasesIsWarningVisible);
        }

        public bool RelatedItemsPurchasesIsVisible { get; set; }

        public bool RelatedItemsPurchasesIsWarningVisible { get; set; }

        /// <summary>
        /// Purchase order lines of the checked items that could still be linked to this load.
        /// </summary>
        public ObservableRangeCollection<AvailableToLinkToContainerLoadPurchaseOrderItemModel> RelatedItemsPurchases { get; private set; }

        public string RelatedItemsPurchasesWarningMessage { get; private set; }

        /// <summary>
        /// Loads, item by item, the purchase order lines available to link to a container load,
        /// leaving out the lines this load already holds.
        /// </summary>
        private async Task GetRelatedPurchaseItems(IList<long> itemIds) {
            // The keys of PoItemQtys are purchase order line Ids already held by this load. They
            // are sent with every search as ExistsPurchaseOrderItemIds.
            var linkedPurchaseOrderItemIds = Items.Where(x => !x.IsEmptyItem && x.Model?.PoItemQtys != null)
                .SelectMany(x => x.Model.PoItemQtys.Select(q => q.Key))
                .Distinct()
                .ToList();

            var related = new List<AvailableToLinkToContainerLoadPurchaseOrderItemModel>();
            // Runs one search per distinct item. For example, item Ids [5, 5, 8] make two calls,
            // one after another.
            foreach (var itemId in itemIds.Distinct()) {
                related.AddRange(await _purchaseOrderItemService.Search(new AvailableToLinkToContainerLoadPurchaseOrderItemFilter {
                    ItemId = itemId,
                    ExistsPurchaseOrderItemIds = linkedPurchaseOrderItemIds,
                    ViewAll = true
                }));
            }

            // The collection is replaced rather than refilled, so its property change must be
            // raised for bindings to follow it.
            RelatedItemsPurchases = new ObservableRangeCollection<AvailableToLinkToContainerLoadPurchaseOrderItemModel>(related);
            RaisePropertyChanged(() => RelatedItemsPurchases);
        }

        /// <summary>
        /// The warning shows when other purchase order lines of the checked items are not in this
        /// load, with their count.
        /// </summary>
        private void UpdateRelatedPurchasesWaringMessage() {
            // A collection not yet loaded counts as zero, which hides the warning and clears its
            // message.
            var count = RelatedItemsPurchases?.Count ?? 0;
            RelatedItemsPurchasesIsWarningVisible = count > 0;
            RelatedItemsPurchasesWarningMessage = count > 0 ? string.Format(Dictionary.m_relatedPurchaseOrderLinesNotLinked, count) : null;
            RaisePropertyChanged(() => RelatedItemsPurchasesWarningMessage);
        }

        /// <summary>
        /// The vessel tracking command is available only when the vessel number has some
        /// non-whitespace text.
        /// </summary>
        private bool CanOpenVesselTracking() {
            return !string.IsNullOrWhiteSpace(VesselNumber);
        }
    }
}
