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

namespace OMS.ViewModels.ContainerLoadTracking.Edit {
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ContainerLoadTrackingViewModel {
        /// <summary>
        /// With several rows ticked, every ticked row must allow deletion; with none ticked, only
        /// the focused row decides. The placeholder empty row never counts.
        /// </summary>
        private bool CanDeleteItem() {
            if (ItemsRadioButtonIsChecked) {
                var selectedItems = Items?.Where(x => x.Selected && !x.IsEmptyItem).ToList();
                if (selectedItems != null && selectedItems.Any()) {
                    return selectedItems.All(s => s.CanDelete());
                }

                return SelectedItem?.CanDelete() == true;
            }
            else if (ExpensesRadioButtonIsChecked) {
                return SelectedExpense is { IsEmptyItem: false };
            }

            return false;
        }

        private async Task DeleteItem() {
            // Ticked rows take priority over the focused row, matching CanDeleteItem.
            var items = Items.Where(x => x.Selected && !x.IsEmptyItem).ToList();
            if (items.Any()) {
                items.ForEach(s => Items.Remove(s));
            }
            else if (SelectedItem != null) {
                Items.Remove(SelectedItem);
            }

            // Row numbers, view, totals and counts are rebuilt after removal so they match the
            // remaining rows.
            UpdateRowNumbers();
            await RefreshView();
            UpdateTotal();
            UpdateCounts();
        }

        /// <summary>
        /// Archived orders cannot be deleted; the user must also confirm before anything reaches
        /// the server. Returns true only when the server reports no errors.
        /// </summary>
        private async Task<bool> DeleteOrder(BaseChildControl window) {
            if (Archived) {
                _messageDialog.Show(MessageType.Information, Dictionary.m_containerAlraedyArchivedDeleteOrder);

                return false;
            }

            if (_messageDialog.Show(Dictionary.m_doYouWishToDelete, MessageType.Confirmation, MessageBoxButton.YesNo) != MessageBoxResult.Yes) {
                return false;
            }

            LockGrid();
            SetGridBusy();

            try {
                var response = await _containerLoadOrderService.Delete(Id);
                if (!response.HasErrors) {
                    _messageDialog.Show(MessageType.Information, Dictionary.m_orderHasBeenDeleted);

                    return true;
                }

                _messageDialog.Show(string.Format(Dictionary.m_unableToDeleteOrder, response.FirstErrorMessage), MessageType.Error);
            }
            finally {
                SetGridIdle();
                UnlockGrid();
            }

            return false;
        }

        protected override async Task<bool> Save(BaseChildControl window) {
            return await SaveInternal(window);
        }

        private async Task<bool> QuickSave(BaseChildControl window) {
            // skipClose keeps the window open, so it is reloaded from the server afterwards to
            // show saved ids and values.
            var result = await SaveInternal(window, null, true);
            if (result) {
                await RefreshInternal();
            }

            return result;
        }

        protected async Task<bool> SaveBooked(BaseChildControl window) {
            return await SaveInternal(window, ContainerLoadOrderStatus.Booked);
        }

        protected async Task<bool> SaveDeparted(BaseChildControl window) {
            return await SaveInternal(window, ContainerLoadOrderStatus.Departed);
        }

        protected async Task<bool> SaveArrived(BaseChildControl window) {
            return await SaveInternal(window, ContainerLoadOrderStatus.Arrived);
        }

        protected async Task<bool> SaveInternal(BaseChildControl window, ContainerLoadOrderStatus? status = null, bool skipClose = false) {
            // The grid is locked before validation so rows cannot change while it runs; a failed
            // validation must unlock it itself because the try/finally below only starts after it.
            LockGrid();
            var result = await ValidateValues();
            if (!result.IsValid) {
                UnlockGrid();
                _messageDialog.Show(result.Message, MessageType.Warning);

                return false;
            }

            SetGridBusy();
            try {
                // Custom field values for expense rows are pushed into their models only when the
                // expenses tab is showing, before GetExpenses reads them.
                if (ExpensesRadioButtonIsChecked) {
                    FillExpenseItemDataCustomFields();
                }

                // An explicit status from the Booked, Departed or Arrived commands wins; a plain
                // save keeps the current Status.
                var model = new ContainerLoadTrackingModel {
                    Total = Total,
                    Number = Number?.Trim(),
                    OrderType = OrderType,
                    OrderSubType = OrderSubType,
                    OrderDate = OrderDate,
                    Created = Created,
                    VatPercentage = VatPercentage,
                    VesselNumber = VesselNumber,
                    VesselOrigin = VesselOrigin,
                    VesselDestination = VesselDestination,
                    EstimateDepartureDate = EstimateDepartureDate,
                    VesselArriveDate = VesselArriveDate,
                    ScheduledDeliveryDate = ScheduledDeliveryDate,
                    Status = status ?? Status,
                    AuditComment = AuditComment,
                    Description = TermsAndConditions,
                    InternalNote = Information,
                    InternalNoteConfidential = InformationConfidential,
                    ContainerId = ContainerId,
                    AssignToWarehouse = AssignToWarehouse,
                    SellTo = SoldToModel?.AsName(),
                    LoadingDockId = LoadingDockId,
                    PercentageAllocationType = PercentageAllocationType,
                    CaseRate = CaseRate,
                    ContainerCBM = ContainerCBM,
                    CustomOrderData = CustomOrderData?.ToOrderCustomData(),
                    PurchaseDocument = PurchaseDocumentSettingsUserControl?.ToDto(),
                    Items = GetItems(),
                    Expenses = GetExpenses(),
                    Wharf = WharfViewModel?.Model.Wharf,
                    MultiDocument = MultiDocumentSettingsUserControl?.ToDto()
                };
                var dto = model.Map<ContainerLoadOrderFirstStepDto>();
                dto.Client = ClientViewModel?.Model;
                // Linked documents that belong to other orders have their nested Documents cleared
                // before sending, so only the link itself goes to the server; the order's own
                // entry keeps its children. GetLinkedItems is called twice, so this relies on it
                // returning the same model instances both times.
                foreach (var linkedDocument in GetLinkedItems().Select(a => a.Model).Where(d => d.DocumentId != Id)) {
                    linkedDocument.Documents = null;
                }

                dto.LinkedDocuments = GetLinkedItems().Select(a => a.Model).ToList();
                // Number is set again untrimmed after mapping, overriding the trimmed value put on
                // the model above.
                dto.Number = Number;
                var saveResponse = await _containerLoadOrderService.Save(dto);
                // On failure the window stays open and the departure-date warning is rechecked.
                if (saveResponse.HasErrors) {
                    HandleFirstStepHasErrors(saveResponse);
                    UpdateStatus();

                    return false;
                }
                // Other open views are told the order changed, by the id the server returned,
                // which for a new order differs from Id.
                _messagingService.SendMessage<long>(OMSMessengerActions.MasterSolUpdated, saveResponse.Data.Id);
                _messagingService.SendMessage<long>(OMSMessengerActions.MasterSolUpdatedForAutomaticPo, saveResponse.Data.Id);

                // Clearing the change flag before closing stops the close from prompting to save
                // unsaved edits.
                _purchasingCoreService.Changed = false;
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

        private async Task<bool> SaveAndReceive(BaseChildControl window) {
            if (!IsAllowUpdate) {
                _messageDialog.Show(MessageType.Information, Dictionary.m_orderSolAlraedyArchivedReceiveOrderSol(OrderSubType.GetDisplayName()));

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
                // Receiving works on the stored order by Id; the validation above checks the form,
                // but edits not yet saved are not sent with this call.
                var response = await _containerLoadOrderService.Receive(Id);
                if (response.HasErrors) {
                    _messageDialog.Show(Dictionary.m_unableToCreateReceipt(OrderSubType.GetDisplayName()), MessageType.Error);
                    UpdateStatus();

                    return false;
                }

                _messageDialog.Show(Dictionary.m_receiptCreatedSuccessfully(OrderSubType.GetDisplayName()));
                _purchasingCoreService.Changed = false;
                CloseSingleWindowCommand(window);
                _messagingService.SendMessage(OMSMessengerActions.AddReferenceSwiftTabViewModel, new xReceiptViewModelData {
                    ReferenceId = response.Data.ReferenceId.Value
                });

                return true;
            }
            finally {
                SetGridIdle();
                UnlockGrid();
            }
        }

        /// <summary>
        /// Asks only when the company setting requests it; otherwise answers no without a prompt.
        /// </summary>
        private bool CheckAssignVendorItems(CompanySettingsDto settings) {
            if (!settings.ShowMessageToLinkItemsToVendor) {
                return false;
            }

            return _messageDialog.Show(Dictionary.m_youWantToAssignItemsToVendor, MessageType.Confirmation, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        private async Task<bool> SaveAndAutoReceive(BaseChildControl window) {
            if (!IsAllowUpdate) {
                _messageDialog.Show(MessageType.Information, Dictionary.m_orderSolAlraedyArchivedReceiveOrderSol(OrderSubType.GetDisplayName()));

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
                // Same flow as SaveAndReceive, but the server is asked to auto-receive.
                var response = await _containerLoadOrderService.AutoReceive(Id);
                if (response.HasErrors) {
                    _messageDialog.Show(Dictionary.m_unableToCreateReceipt(OrderSubType.GetDisplayName()), MessageType.Error);
                    UpdateStatus();

                    return false;
                }

                _messageDialog.Show(Dictionary.m_receiptCreatedSuccessfully(OrderSubType.GetDisplayName()));
                _purchasingCoreService.Changed = false;
                CloseSingleWindowCommand(window);
                _messagingService.SendMessage(OMSMessengerActions.AddReferenceSwiftTabViewModel, new xReceiptViewModelData {
                    ReferenceId = response.Data.ReferenceId.Value
                });

                return true;
            }
            finally {
                SetGridIdle();
                UnlockGrid();
            }
        }

        /// <summary>
        /// Models are sent in grid order with Index set from zero, skipping the empty placeholder
        /// row; custom field values from the row are copied onto each model first.
        /// </summary>
        private IList<ContainerLoadTrackingItemModel> GetItems() {
            var items = new List<ContainerLoadTrackingItemModel>();
            foreach (var item in Items.Where(x => x.IsEmptyItem == false)) {
                var model = item.Model;
                CustomOrderDataManager.MapCustomOrderDataToModel(model, item);
                items.Add(model);
            }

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
        /// Totals ignore the placeholder row. Items without CBM or CasePack are left out of those
        /// sums rather than counted as zero.
        /// </summary>
        public void UpdateTotal() {
            if (Items is null) {
                return;
            }

            var items = Items.Where(x => x.IsEmptyItem == false).ToList();
            Total = items.Sum(x => x.CltQty.GetValueOrDefault());
            TotalCBM = items.Where(x => x.CBM.HasValue == true).Sum(x => x.CBM);
            TotalCartons = items.Where(x => x.CasePack.HasValue == true).Sum(x => x.CasePack.Value);
            TotalCOGS = items.Sum(x => x.Cogs);
            TotalShipmentQty = items.Where(x => x.CltQty.HasValue == true).Sum(x => x.CltQty);
            // An item with no CltQty counts as one unit here, while Total and TotalShipmentQty
            // treat the same item as zero. Example: 2.50 landed cost per item with CltQty null
            // adds 2.50; with CltQty 4 it adds 10.00.
            TotalLandedCost = items.Sum(x => x.LandedCostAmountPerItemAmount * x.CltQty.GetValueOrDefault(decimal.One));
            TotalExpenses = Expenses.Where(x => x.IsEmptyItem == false).Sum(x => x.Amount.GetValueOrDefault());
        }

        public void UpdateSelectAll() {
            // With no real rows, All returns true, so the select-all box shows as checked on an
            // empty grid.
            _selectAll = Items.Where(x => x.IsEmptyItem == false).All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, false, true);
        }

        public void UpdateSelectAllExpenses() {
            _selectAllExpenses = Expenses.Where(x => x.IsEmptyItem == false).All(x => x.Selected);
            RaisePropertyChanged(() => SelectAllExpenses, false, true);
        }

        private void UpdateStatus() {
            CheckDepartedErrors();
        }

        /// <summary>
        /// Only sets the departed warning, never clears it; a departure estimate earlier than the
        /// local current time flags it, and read-only orders are not checked.
        /// </summary>
        private void CheckDepartedErrors() {
            if (!IsAllowUpdate) {
                return;
            }
            var now = DateTime.Now;
            if (EstimateDepartureDate != null && EstimateDepartureDate < now) {
                HasDepartedError = true;
            }
        }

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
        /// Dates are compared by calendar day only, so a delivery later on the same day as arrival
        /// passes. A missing date on either side counts as valid.
        /// </summary>
        private bool ValidateDeliveryDate() {
            if (!VesselArriveDate.HasValue || !ScheduledDeliveryDate.HasValue) {
                return true;
            }

            return ScheduledDeliveryDate.Value.Date >= VesselArriveDate.Value.Date;
        }

        /// <summary>
        /// Delivery may not fall before the estimated departure day; a missing date passes.
        /// </summary>
        private bool ValidateDeliveryDateByDepartedDate() {
            if (!EstimateDepartureDate.HasValue || !ScheduledDeliveryDate.HasValue) {
                return true;
            }

            return ScheduledDeliveryDate.Value.Date >= EstimateDepartureDate.Value.Date;
        }

        /// <summary>
        /// Arrival may not fall before the estimated departure day; a missing date passes.
        /// </summary>
        private bool ValidateArrivedDate() {
            if (!EstimateDepartureDate.HasValue || !VesselArriveDate.HasValue) {
                return true;
            }

            return VesselArriveDate.Value.Date >= EstimateDepartureDate.Value.Date;
        }

        public async Task LinkPurchaseOrderItems(IList<AvailableToLinkToContainerLoadPurchaseOrderItemModel> items) {
            var itemIds = Items.Where(x => x.Item != null).Select(x => x.Item.Value.Id).ToArray();
            // Items already in the grid are skipped by item id alone, so a second purchase-order
            // line for an item already loaded is never added even if it comes from another vendor
            // or order. DistinctBy first collapses exact duplicate rows in the incoming selection;
            // the key repeats PoQty, which is harmless.
            var unique = items.DistinctBy(x => (x.Item, x.Vendor, x.PurchaseOrder, x.UnitOfMeasure, x.CbmRule, x.CaseRate, x.Qty, x.PoQty, x.Cf, x.ItemCost, x.ItemWeight, x.CartonCbm, x.LandedCostAmountPerItemAmount, x.PoQty, x.Notes, x.Id)).ToList();
            var filteredItems = unique
                .Where(x => !itemIds.Contains(x.Item.Id))
                .Select(MapAvailablePurchaseOrderItem)
                .ToList();

            await LinkedDocumentLogic.LoadLinkedDocuments(filteredItems);
            foreach (var item in filteredItems) {
                Items.Add(new ContainerLoadTrackingItemViewModel(item));
            }

            await CheckRelatedPurchases(Items);
            await OrderPreparationManager.UpdatePreparationTypeCodeRules(_preparationTypeCodeQueryService, Items, _settingsManager);
        }

        private ContainerLoadTrackingItemModel MapAvailablePurchaseOrderItem(
            AvailableToLinkToContainerLoadPurchaseOrderItemModel item) {
            // UsedQty is what the purchase order line has already consumed: PoQty 100 with 30
            // still available (Qty) gives UsedQty 70 and RemainingQty 30. Either missing value is
            // read as zero in that subtraction.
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

            // Only custom values whose field or dictionary is also an item column of this order
            // are copied; entries without an id are dropped.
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

        public async Task ValidateNumberUnique() {
            // An empty number is treated as unique without asking the server.
            if (string.IsNullOrEmpty(Number)) {
                IsNumberUnique = true;

                return;
            }

            IsNumberUnique = await _containerLoadOrderService.SLTNumberUnique(Id, Number);
        }

        /// <summary>
        /// When rows were just added, only those are checked; otherwise the ticked rows are. If
        /// none have an item, the related-purchases panel and its warning are hidden.
        /// </summary>
        public async Task CheckRelatedPurchases(IList<ContainerLoadTrackingItemViewModel> addedItems = null) {
            var itemsWereAdded = addedItems is { Count: > 0 };
            var itemsToCheck = itemsWereAdded ? addedItems : Items.Where(x => x.Selected).ToList();
            var items = itemsToCheck.Select(s => s.Model)
                .Where(x => x.Item.HasValue)
                .Select(x => x.Item.Value.Id)
                .ToArray();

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

        private bool CanOpenVesselTracking() {
            return !string.IsNullOrWhiteSpace(VesselNumber);
        }
    }
}
