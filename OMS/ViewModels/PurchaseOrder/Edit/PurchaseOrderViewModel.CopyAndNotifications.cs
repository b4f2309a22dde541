/*
 * Reacts to approval, rejection and task-count messages, copies the order or creates a sale order
 * from it, checks number uniqueness, opens user tasks, and saves the draft. Message handlers act
 * only when the message concerns the loaded order. Reload handlers re-initialise through the init
 * manager and then clear IsChanged. Navigation to another order passes its input through
 * ViewParams, which is filled before the navigation call. Save rebuilds the item and expense
 * views, collects their data for SaveDraft, then broadcasts the saved order and may close the
 * window.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using OMS.Core;
using OMS.Domain.Extensions;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
        IAddVendorItemsViewModel
    {
        private async Task SetLatestOrderMessage(ApprovePurchaseOrderModel model)
        {
            // Messages for any other order return before anything is reloaded.
            if (Model.Id != model.OrderId) return;

            await _purchaseOrderInitManager.InitBySingleOrder();

            // IsChanged is cleared only after the reload finishes, so the reloaded order starts
            // out unchanged.
            IsChanged = false;

            Messenger.Send(Utils.Helpers.Messenger.EventMessageTypes.SetOrderLatestMessage, Model.Id);

            RaisePropertyChanged();
        }

        /// <summary>
        /// The vendor's approval was recorded in the acknowledgement panel: the order reloads with
        /// the new confirmation number and expected date.
        /// </summary>
        public Task ApprovePurchaseOrder(ApprovePurchaseOrderModel model) => SetLatestOrderMessage(model);

        /// <summary>
        /// The vendor's rejection of this order was recorded: the order reloads with its new
        /// state. Rejections of other orders are ignored.
        /// </summary>
        public async Task RejectByUserPurchaseOrder(long orderId)
        {
            if (Model.Id != orderId) return;

            await _purchaseOrderInitManager.InitBySingleOrder();

            IsChanged = false;
        }

        /// <summary>
        /// Takes the task counts sent for this order; counts for other orders or entity kinds are
        /// ignored.
        /// </summary>
        public void UpdateTasksCount(OMS.Domain.Models.UserTask.UpdateUserTasksCountModel updateModel)
        {
            // The pattern needs both TaskEntity and its Id to be non-null, and the entity type
            // must be purchase orders; otherwise both counts stay as they were.
            if (updateModel.TaskEntity?.Id is { } entityId && entityId == Model.Id
                && updateModel.EntityType == OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.PurchaseOrders)
            {
                OpenUserTasksCount = updateModel.OpenUserTasksCount;
                CompletedUserTasksCount = updateModel.CompletedUserTasksCount;
            }
        }

        private async Task CheckNumberUniqueAsync(string value)
        {
            // The service gets the current order's id along with the candidate number.
            var isUnique = await _purchaseOrderService.IsPurchaseOrderNumberUnique(value, Model.Id);

            if (!isUnique)
            {
                // The ViewParams entries are written before the dialog is created and shown; a
                // unique number produces no dialog at all.
                ViewParams["Number"] = value;
                ViewParams["OrderType"] = BusinessObjectType.PurchaseOrder;
                var dialog = new DialogControl<object>(typeof(UserControls.Dialogs.OrderNumberIsNotUniqueDialog));
                await dialog.ShowDialog();
            }
        }

        private async Task OpenUserTaksAsync()
        {
            // An order without an Id skips the service call, and a null service result also falls
            // back to an empty list, so data is never null below.
            var data = Model.Id.HasValue
                ? (await _userTaskService.GetByItemId(
                    Model.Id.Value,
                    OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.PurchaseOrders,
                    OMS.Models.Shared.Enums.UserTask.UserTaskStatus.Active))?.ToList()
                  ?? new List<Domain.Models.UserTask.UserTaskListItemModel>()
                : new List<Domain.Models.UserTask.UserTaskListItemModel>();

            Model.OpenUserTasks = data;

            RaisePropertyChanged(nameof(OpenUserTasks));

            // With one active task it opens straight in the web view; with two or more the popup
            // opens for a choice; with zero only the list is updated.
            if (data.Count == 1)
            {
                OpenTaskInWeb(data[0]);
            }
            else if (data.Count > 1)
            {
                IsOpenTasksWebPopupOpen = true;
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it; the finally still clears the wait indicator
        /// if the copy throws.
        /// </summary>
        private async void CopyPurchaseOrderDto()
        {
            Wait();

            try
            {
                // Navigation happens only when the service returns a long id; any other result
                // leaves the user on this order.
                if (await _purchaseOrderService.CopyPurchaseOrderDto(Model.Id) is long id)
                {
                    ViewParams["PurchaseOrderId"] = id;
                    _navigationExplorer.ShowPurchaseOrder();
                }
            }
            finally
            {
                Wait(false);
            }
        }

        private async Task<bool> CopyAndCreateSaleOrder()
        {
            // The order is saved before the sale order is built from its id.
            await SaveInternal(false, false, true, ActionsManagerNextAction.SaveOrder, false);

            Wait();

            var saleOrderModel = await _saleOrderService.CreateFromPurchaseOrders(Model.Id.Value);

            ViewParams["InputModel"] = saleOrderModel;

            _navigationExplorer.ShowSaleOrder();

            Wait(false);

            // Returns true whenever it runs to the end; failures surface as exceptions instead.
            return true;
        }

        /// <summary>
        /// With skipLoading set, neither Wait call runs, so the caller controls the indicator;
        /// closeWindow decides whether the view closes after a successful save.
        /// </summary>
        private async Task Save(IBaseChildControl window, bool skipLoading = false, bool closeWindow = false)
        {
            try
            {
                if (!skipLoading) Wait();

                var companySettings = await _companySettingsProvider.Get();

                Model.CustomDictionaries = CustomDictionaries?.Select(x => x.Model).ToList();
                Model.CustomFields = CustomFields?.Select(x => x.Model).ToList();
                // The filtered items replace the collection, so the default view is fetched again
                // for the new instance and its filter is reattached.
                OrderItems = new ObservableRangeCollection<PurchaseOrderItemViewModel>(
                    FilterOrderItems(OrderItems.ToList(), companySettings.MergePurchaseOrderRequestsToPurchaseOrder));
                OrderItemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(OrderItems);
                OrderItemsView.Filter = FilterItems;

                ExpensesView = System.Windows.Data.CollectionViewSource.GetDefaultView(Expenses);
                ExpensesView.Filter = FilterExpenses;
                // Totals are recomputed after the items are filtered and the views are rebuilt.
                UpdateTotal();

                // Decided from company settings before the items are gathered and passed on to
                // SaveDraft.
                var removeAssignedVendorItems = CheckAssignVendorItems(companySettings);

                var orderItems = GerOrderItems();
                var orderExpenses = GetExpenses();

                await _purchaseOrderService.SaveDraft(Model, orderItems, orderExpenses, DraftPurchaseOrdersToMergeIds,
                    HasProcessValidationErrors,
                    removeAssignedVendorItems, Actions);

                IsView = true;
                Messenger.Send(Utils.Helpers.Messenger.EventMessageTypes.PurchaseOrderSaved, Model);
                Messenger.Send(Utils.Helpers.Messenger.EventMessageTypes.PanelReloadDetailed, true);

                // RemoveMerge is sent only when there is at least one draft to merge; null or
                // empty arrays skip it.
                if (DraftPurchaseOrdersToMergeIds != null && DraftPurchaseOrdersToMergeIds.Length != 0)
                {
                    Messenger.Send(Utils.Helpers.Messenger.EventMessageTypes.RemoveMerge, DraftPurchaseOrdersToMergeIds);
                }

                // Model takes the lists that were just saved, so it matches what was stored.
                Model.OrderItems = orderItems;
                Model.PurchaseOrderExpenses = orderExpenses;

                if (closeWindow)
                {
                    // A given window is closed directly; otherwise the owner of this view model is
                    // closed. Both pass Model as the result.
                    if (window != null)
                    {
                        _navigationExplorer.CloseWindow(window,
                            new View.Core.Models.CloseParameter { Result = Model });
                    }
                    else
                    {
                        _navigationExplorer.CloseOwnerByViewModel(this,
                            new View.Core.Models.CloseParameter { Result = Model });
                    }
                }

                orderItems = null;
                orderExpenses = null;
            }
            finally
            {
                if (!skipLoading) Wait(false);
            }
        }
    }
}
