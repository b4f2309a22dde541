/*
 * Runs the sale order screen's steps around expense allocation, requirement-configuration saves,
 * locked-customer checks, markers, price levels, validation messages, ship orders, the order
 * checklist and empty rows. Expense allocation passes an input model to the allocation dialog
 * through ViewParams and copies the dialog's results back onto the live expense rows by
 * InternalUniqueId. A requirement configuration first sets the packed, reviewed and draft flags.
 * It then either saves plainly or saves, reloads payments and opens the payment link. The
 * SetProperty override marks the order changed only after initialization, so values loaded earlier
 * do not make it dirty.
 */
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Save;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Schedule.Shipping.Services;
using OMS.Server.ApiResponse;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.Params;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;
using OMS.ViewModels.TransactionPanel;
using OMS.Domain.Enums.SaleOrder;
namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel :
        BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, 
        ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder,
        IDiscountable, ICanAttachFileViewModel, ISaleOrderViewModel, IBaseViewModel, ICustomerHoldOrder,
        IContainsMarkerDetailedPanel, ISyncEntityViewModel, IIdModel, ICalculateOrderTotal,
        IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder,
        IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        public async Task<CustomerHoldOnInfoModel> GetCustomerHoldOn() =>
            await _saleOrderHoldOnManager.GetCustomerHoldOn();

        #region Methods
        /// <summary>
        /// Picks which expense rows need allocation, shows the allocation dialog and applies its
        /// answers. It returns true when there is nothing to resolve and false when the dialog
        /// returns no result. Otherwise it returns whether a not-processed order, checked without a
        /// specific item, has no non-inventory expense left unallocated.
        /// </summary>
        public bool CheckAllocationInfoExpenses(bool toActionsManger, SaleOrderItemExpenseItemViewModel selectedItem = null)
        {
            var collectChanges = new List<SaleOrderItemExpenseItemViewModel>();
            // Empty placeholder rows are never sent to the dialog or counted.
            var items = Expenses.Where(x => !x.IsEmptyItem).ToList();

            // For the actions manager only the passed item is collected.
            if (toActionsManger)
            {
                collectChanges.Add(selectedItem);
            }
            else if (selectedItem == null)
            {
                // With no item given, only non-inventory expenses whose allocation is still
                // Undefined need resolving.
                collectChanges = items.Where(x =>
                    x.SelectedItem.Type == ItemType.NonInventoryItem &&
                    x.AllocationType == AllocationType.Undefined).ToList();
            }
            else
            {
                // An explicit item outside the actions-manager path sends every non-empty expense.
                collectChanges = items.ToList();
            }

            // Nothing to resolve, so the dialog is not opened and the check passes.
            if (collectChanges.Count == 0)
            {
                return true;
            }

            // Every non-empty expense model goes to the dialog, not just the collected ones, as
            // DeepClone copies; answers are matched back by InternalUniqueId below.
            var orderItems = items.Select(x => x.Model).ToList().DeepClone();

            var inputModel = new SaleOrderAllocationManagerInputModel
            {
                ContinueToActionsManager = toActionsManger,
                SaleOrderStatus = SalesOrderStatus.GetValueOrDefault(),
                OrderId = Model.Id,
                SaleOrderType = Model.SaleOrderType,
                Items = orderItems,
                SelectedItem = selectedItem?.Model,
                WarehouseId = Warehouse?.Id,
                IsWalkInCustomer = SelectedCustomer?.IsAnonymous ?? false,
                CustomerId = SelectedCustomer?.Id,
                DefaultAllocationWarehouseId = AllocationWarehouse?.Id,
            };

            // The dialog gets its input through ViewParams under this key, so the key must be set
            // before the dialog is shown.
            ViewParams["CheckAvailabilityInputModel"] = inputModel;

            // A null output is treated as a cancelled dialog.
            var resolvedItems = _navigationExplorer.ShowSaleOrderAllocationManagmentDialog()
                .GetOutputResult<IList<SaleOrderItemModel>>();

            if (resolvedItems != null)
            {
                var resolvedItemsList = resolvedItems;
                for (var i = 0; i < resolvedItemsList.Count; i++)
                {
                    // Returned models without a matching expense row are skipped.
                    var expenseItem =
                        Expenses.FirstOrDefault(x => x.Model.InternalUniqueId == resolvedItemsList[i].InternalUniqueId);
                    if (expenseItem != null)
                    {
                        // Values are assigned only when they differ, so setters run only on real
                        // changes.
                        if (expenseItem.CanCreatePoRequest != resolvedItemsList[i].CanCreatePoRequest)
                        {
                            expenseItem.CanCreatePoRequest = resolvedItemsList[i].CanCreatePoRequest;
                        }

                        if (expenseItem.AllocationType != resolvedItemsList[i].AllocationType)
                        {
                            expenseItem.AllocationType = resolvedItemsList[i].AllocationType;
                        }

                        // After the copy, the row's status and actual-cost editability are derived
                        // again from the new allocation, and bindings are refreshed.
                        expenseItem.UpdateStatus();
                        expenseItem.UpdateCanChangeActualCost();
                        expenseItem.RaisePropertiesChanged();
                    }
                }
            }
            else
            {
                // Cancelled dialog: nothing was applied and the caller sees failure.
                return false;
            }

            // On the Non Inventory expenses - we need to show a warning if they were not allocated at all.
            return SalesOrderStatus.IsNotProcessed() && selectedItem == null &&
                   collectChanges.Count(x =>
                       x.SelectedItem.Type == ItemType.NonInventoryItem &&
                       x.AllocationType == AllocationType.Undefined) == 0;
        }
        #endregion

        /// <summary>
        /// Applies the requirement configuration to the model, then saves, optionally reloading
        /// payments and sending a payment link. The direct cast requires dialogResult to be a
        /// ResolvedRequirementConfigurationDraftSaveModel.
        /// </summary>
        public async Task ResolvedRequirementConfiguration(ResolvedRequirementConfigurationSaveModel dialogResult)
        {
            Model.IsWaterMarkEnabled = dialogResult.IsWaterMarkEnabled;
            var dialogResultDraft = (ResolvedRequirementConfigurationDraftSaveModel)dialogResult;
            // Only a New order whose draft state has not yet been decided can stay a draft. For
            // example, packed true and reviewed false gives Draft through GetIsDraft, which reads
            // the flags set just above.
            if (SalesOrderStatus == SaleOrderStatus.New && CheckDraftStatus == false)
            {
                Model.IsPacked = dialogResultDraft.IsPacked;
                Model.IsReviewed = dialogResultDraft.IsReviewed;
                Model.DraftStatus = GetIsDraft() ? QuoteDraftStatus.Draft : QuoteDraftStatus.Completed;
            }
            else
            {
                // Any other order is always marked Completed, whatever its packed and reviewed
                // flags.
                Model.IsPacked = dialogResultDraft.IsPacked;
                Model.IsReviewed = dialogResultDraft.IsReviewed;
                Model.DraftStatus = QuoteDraftStatus.Completed;
            }
            // An unsaved order, or a request to skip the email, gets a plain save and no payment
            // handling.
            if (Id is null || dialogResult.SkipEmailPayment)
            {
                _ = await SaveWithoutQuestionsAsync();
                return;
            }
            // With no link and no payment refresh requested there is nothing beyond the save.
            if (dialogResult is { EmailPaymentLink: null, RefreshPayment: false } || Id is null)
            {
                _ = await SaveWithoutQuestionsAsync();
                return;
            }
            // Remaining case: a saved order that needs a payment refresh, a link, or both.
            await SendCustomerEmailInternalAsync(dialogResult.EmailPaymentLink, dialogResult.RefreshPayment);
        }

        public async Task SetCustomer(CustomerShortDto value)
        {
            await SetSelectedCustomerAsync(value);
        }

        /// <summary>
        /// Asks for confirmation when a prefilled customer is locked on hold
        /// and clears the selected customer when it is not confirmed.
        /// </summary>
        public async Task WarnIfPrefilledCustomerLockedAsync(CustomerShortDto customer)
        {
            // Null customers, customers without an Id and anonymous walk-in customers are never
            // checked.
            if (customer?.Id is null || customer.IsAnonymous) return;

            var continueWithLocked = await _saleOrderHoldOnManager.ConfirmLockedCustomerOnSelectAsync(customer.Id.Value);
            if (!continueWithLocked)
            {
                // Declining clears the selection through the same path as choosing a customer.
                await SetCustomer(null);
            }
        }


        /// <summary>
        /// Starts the marker save without waiting for it, for callers that cannot await.
        /// </summary>
        public void MarkerDetailedPanelSave(ItemMarkerWizardResultModel model)
        {
           MarkerPanelSave(model).Forget();
        }

        public async Task MarkerPanelSave(ItemMarkerWizardResultModel model) 
        {
            // An unsaved order is sent as Id 0; the service returns the items with their saved
            // markers.
            var updatedItems = await _saleOrderItemService.SaveOrderMarkers(model.Items, model.SaveRequired, Model.Id ?? 0);

            foreach (var item in updatedItems)
            {
                // Markers are copied onto rows matched by Id; returned items without a row are
                // ignored.
                var existingModel = OrderItems.FirstOrDefault(x => x.Id == item.Id);

                if (existingModel != null)
                {
                    existingModel.Markers = item.Markers;
                }
            }
        }

        /// <summary>
        /// Offers to apply a price level to every other selected row; currentItem is excluded from
        /// the set. A row with no rate of that type, or no rates at all, gets
        /// SetPriceLevelRate(null).
        /// </summary>
        public void SetPriceLevel(PriceLevelType priceLevelType, SaleOrderItemViewModel currentItem)
        {
            var collection = OrderItems
                .Where(x => x.Selected && !x.Equals(currentItem)).ToList();

            // No other selected rows means no question is asked.
            if (collection.Count <= 0) return;
            if (_messageDialog.Show(
                    Resources.Dictionary.m_doYouWantToChangePriceLevelForAllSelectedItems, MessageBoxButton.YesNo) !=
                MessageBoxResult.Yes) return;

            foreach (var x in collection)
            {
                var rateModel = x.PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == priceLevelType);
                x.SetPriceLevelRate(rateModel);
            }

            // Totals are refreshed without waiting for the refresh to finish.
            TransactionPanel?.RefreshData().Forget();
        }

        #region Save

        /// <summary>
        /// Delegates to the save manager, passing both skip flags unchanged.
        /// </summary>
        public Task<bool> QuickSaveQuoteAsync(bool skipEmailPayment = false, bool skipRefreshPayment = false)
        {
            return _saleOrderSaveManager.QuickSaveQuoteAsync(skipEmailPayment, skipRefreshPayment);
        }

        #endregion

        /// <summary>
        /// Gathers all validation messages for display. Order-item and expense messages are
        /// de-duplicated within each group, but not across groups or against the manager's
        /// messages.
        /// </summary>
        public List<string> GetValidationErrorMessages()
        {
            var messages = ValidationManager.GetAllErrors();

            // Shipping-address messages are added only when the address fails validation.
            if (!ValidateShippingAddress())
            {
                var shippingAddressMessages = GetValidationErrorsShippingAddress();
                messages.AddRange(shippingAddressMessages);
            }

            if (OrderItems != null)
            {
                var errorsOrderItem = OrderItems
                    .Where(x => !x.IsEmptyItem)
                    .ToList()
                    .SelectMany(x => x.GetAllValidationErrors()).Distinct()
                    .ToList();
                messages.AddRange(errorsOrderItem);
            }

            if (Expenses != null)
            {
                var expenseItemViewModels = Expenses
                    .Where(x => !x.IsEmptyItem)
                    .ToList()
                    .SelectMany(x => x.GetAllValidationErrors()).Distinct()
                    .ToList();
                messages.AddRange(expenseItemViewModels);
            }

            if (TransactionPanel?.OrderInfo?.FreightIsRequired == true && !HasFreightItem())
            {
                messages.Add("Freight item is required");
            }

            // A missing required carrier is reported by renaming the first generic "Field is
            // required." entry to name CarrierName. When no such entry exists, nothing is added.
            if (CarrierIsRequired && SelectedCarrier == null)
            {
                int index = messages.FindIndex(x => x.Equals("Field is required.", StringComparison.InvariantCulture));
                if (index >= 0)
                {
                    messages[index] = "“" + CarrierName + "” field is required";
                }
            }

            // The contract-lock message, when present, is always appended last.
            var contractLockMessage = GetContractLockValidationMessage();
            if (!string.IsNullOrEmpty(contractLockMessage))
                messages.Add(contractLockMessage);

            return messages;
        }

        /// <summary>
        /// Shows or prints the order's shipping schedules and always returns true. An unsaved order
        /// returns at once, without loading anything.
        /// </summary>
        public async Task<bool> ShowShipOrdersInternal(bool forcePrint = false)
        {
            if (Id == null)
            {
                return true;
            }

            var result = await _shippingScheduleService.LoadBySaleOrder(Id.Value);
            // Pickup orders, or a forced print, print the pick report for every loaded schedule
            // instead of opening the panel.
            if (SaleOrderType == SaleOrderType.PickupOrder || forcePrint)
            {
                await _shipOrderPrintService.PrintPickReport(null, result.ToList());
                return true;
            }

            // Otherwise the distinct, non-null ship order ids across all schedules are shown in
            // the detailed panel.
            var ordersId = result.SelectMany(x => x.ShipOrderIds).Where(x => x != null).Select(x => x.Value).Distinct()
                .ToList();
            ShipOrdersDetailedPanelViewModel.Show(ordersId);
            return true;
        }

        /// <summary>
        /// Fills the payment model with the order total and Id; nothing is awaited, so it completes
        /// at once.
        /// </summary>
        public async Task InitMerchantPaymentModel(MerchantPaymentInitModel model)
        {
            model.Amount = Total;
            model.OrderId = Id;
        }

        public long? GetWarehouseId()
        {
            return Warehouse?.Id;
        }

        #region Order checklist

        /// <summary>
        /// Loads the single checklist that matches the order's brands and the categories of its
        /// non-empty rows.
        /// </summary>
        public async Task LoadOrderChecklistAsync(bool skipIfEmptyCategories = false)
        {
            var categoryIds = OrderItems
                .Where(x => !x.IsEmptyItem && x.SelectedCategories?.Count > 0)
                .SelectMany(x => x.SelectedCategories)
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .Distinct()
                .ToList();

            // With skipIfEmptyCategories and no categories, OrderChecklist keeps its previous
            // value rather than being searched again.
            if (skipIfEmptyCategories && !categoryIds.Any()) return;

            // Take = 1 keeps only the first match; BrandIds is null when no brands are selected.
            var filter = new OrderChecklistFilter
            {
                Type = BusinessObjectType.SaleOrder,
                BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds = categoryIds,
                RequiredSearchByBrands = true,
                RequiredSearchByCategories = true,
                Skip = 0,
                Take = 1
            };

            var result = await _orderChecklistService.Search(filter);
            // No match sets OrderChecklist to null.
            OrderChecklist = result.FirstOrDefault();
        }

        #endregion

        #region Implements Save Without Access Modifiers

        protected override bool SetProperty(Expression<Func<object>> firstExpression,
            Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false,
            bool skipCanExecuteRaise = false)
        {
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise,
                skipCanExecuteRaise);
            // The order becomes changed only when the base setter reports a new value after
            // initialization.
            if (IsInitialized && result) IsChanged = true;

            return result;
        }

        #endregion

        /// <summary>
        /// Creates an empty placeholder row. Its Initialize is not awaited, and it may be kept out
        /// of OrderItems, while counts are updated either way.
        /// </summary>
        protected override SaleOrderItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
        {
            var data = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderItemViewModel>();
            data.ParentViewModel = this;
            data.IsEmptyItem = true;
            data.Initialize().Forget();

            // Quantity and other edits are both allowed only when the order can be updated and
            // accepts new items.
            data.CanChangeQty = data.CanChange = CanUpdate && CanAddNewItems;

            if (needAdd) OrderItems.Add(data);

            UpdateCounts();
            return data;
        }
        /// <summary>
        /// Unlike the single-row overload, this adds the rows as given and does not update counts.
        /// </summary>
        protected override void AddNewEmptyOrderItemInternal(IList<SaleOrderItemViewModel> list)
        {
            OrderItems.AddRange(list);
        }

        #region Events
        /// <summary>
        /// Any refresh reloads the whole order; externalRefresh is not used.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await RefreshAsync();
        }
        #endregion
        /// <summary>
        /// Starts both panels without waiting and schedules the deferred panels through DelayedCall
        /// with 1500, so the returned task is already complete.
        /// </summary>
        protected Task InitPanels()
        {
            SaleOrderActionsManagerPanelViewModel?.Initialize().Forget();
            SaleOrderSplitShippingBalancePanel?.Initialize().Forget();
            
            DelayedCall(InitDeferredPanels, true, 1500).Forget();
            return Task.CompletedTask;
        }

        private bool _checkDraftStatus;

        /// <summary>
        /// Set once the draft state of a new quote has been decided, so a later configuration
        /// marks it completed.
        /// </summary>
        public bool CheckDraftStatus
        {
            get => _checkDraftStatus;
            set => SetProperty(() => CheckDraftStatus, ref _checkDraftStatus, value);
        }

        /// <summary>
        /// A quote is still a draft while its status is Draft or it is not packed and reviewed.
        /// </summary>
        private bool GetIsDraft()
        {
            // For example, a New order that is both packed and reviewed is not a draft; Draft
            // status makes it a draft whatever the flags.
            return SalesOrderStatus == SaleOrderStatus.Draft || !Model.IsPacked || !Model.IsReviewed;
        }

        /// <summary>
        /// Saves the order as it stands, without the questions of an ordinary save, and keeps the
        /// screen open.
        /// </summary>
        private Task<bool> SaveWithoutQuestionsAsync()
        {
            return _saleOrderSaveManager.Save(null, SaveSaleOrderNextAction.Refresh, false);
        }

        /// <summary>
        /// Saves the order, reloads its payments when refreshPayment is set and, with a payment
        /// link to send, opens the payment-link dialog from which it is sent to the customer.
        /// </summary>
        private async Task SendCustomerEmailInternalAsync(string emailPaymentLink, bool refreshPayment)
        {
            // A failed save stops here, so neither payments nor the link are touched.
            if (!await SaveWithoutQuestionsAsync())
            {
                return;
            }

            if (refreshPayment)
            {
                await RefreshAsync();
            }

            // The link is generated only for a non-empty link string and a customer with an Id;
            // the string itself is not passed on.
            if (!string.IsNullOrEmpty(emailPaymentLink) && SelectedCustomer?.Id != null)
            {
                await GeneratePaymentLink();
            }
        }
    }
}
