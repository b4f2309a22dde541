/*
 * Runs the sale order editor's actions: it applies a deposit payment term from a resolved
 * template, saves the order, records a clean validation state once per order, closes or completes
 * orders and loads open user tasks. Closing an estimate and completing an order both send
 * status-change and list-refresh messages through Messenger and then reload the order with
 * RefreshData. The deposit-term refresh and the validation check both await other work first. Each
 * then drops results that are no longer current, using a caller-supplied check or a generation
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using OMS.CashRegister;
using OMS.Domain.Models.ActionsManager;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Quoting.Models;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils.Exceptions;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Managers;
using NLog;
using OMS.Shared.Common;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.Schedule.Common;
using OMS.ECommerce.Models;
using OMS.Models.Schedule;
using OMS.Server.ApiResponse.Shared;
using Flurl.Http;
using DateOnly = System.DateOnly;
using OMS.Domain.Enums.SaleOrder;
using OMS.ViewModels.Core.Base.Enums;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.ViewModels.Core.Base.Order;
namespace OMS.ViewModels.SaleOrder.Edit;
public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel,
        ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel,
        ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        private async Task RefreshDepositTerm(long? resolvedTemplateId, Func<bool> isStillCurrent)
        {
            // For a processed order whose terms were already resolved since load, and whose term
            // basis has not changed, the saved terms are restored instead of resolving new ones.
            if (!IsNotProcessed && _termsResolvedSinceLoad && !HasTermBasisChangedSinceLoad)
            {
                RestoreSavedTerms();
                return;
            }

            // Resolving the same template the current terms were created from changes nothing, so
            // the method stops early.
            if (!CanAutoResolveDepositTerm || resolvedTemplateId == Model.OrderPaymentTermSettings?.CreatedFromTemplateId)
                return;

            // A null template id means no template applies, so any automatically added deposit
            // term is removed.
            if (!resolvedTemplateId.HasValue)
            {
                RemoveAutomaticDepositTerm();
                return;
            }

            var paymentTerm = await _orderPaymentTermSettingsService.Get(resolvedTemplateId.Value);
            // The fetch can finish after the user has moved on, so isStillCurrent and a second
            // CanAutoResolveDepositTerm check drop stale results. A missing PaymentPanel also ends
            // the method.
            if (paymentTerm == null || !isStillCurrent() || !CanAutoResolveDepositTerm || PaymentPanel == null)
                return;

            // Stamping the template id lets the template comparison above skip this same template
            // on the next refresh.
            paymentTerm.CreatedFromTemplateId = paymentTerm.Id;
            SetOrderPaymentTerm(paymentTerm, false);
            // The flag is set only for processed orders and feeds the restore branch at the top of
            // the method.
            _termsResolvedSinceLoad = !IsNotProcessed;
            IsChanged = true;
            _sendNotificationManager.Info(string.Format(Resources.Dictionary.m_soTermsAutoApplied, paymentTerm.Name), _depositTermToastId);
        }

        public async Task<bool> SaveAsync()
        {
            // A printed order that cannot be edited but has changes or new payments is not saved.
            // Once the print check passes, the view model is reinitialized from Model.Id and true
            // is returned.
            if (CanNotEditOpenPrintedOrder
                && (IsChanged || (((IEditViewModelWithPayment)PaymentPanel)?.PaymentViewModel?.HasNewPayments ?? false)))
            {
                if (!CheckOnAllShipOrderPrintedOnPrinting())
                    return false;

                await _saleOrderInitManager.Init(this, Model.Id, null, false);
                return true;
            }

            // Any other case goes through the quick save, and its false result is passed back to
            // the caller.
            if (!await CheckChangedAndQuickSave(null, true))
                return false;

            return true;
        }

        private async Task CheckSavedValidationStateAsync(int generation)
        {
            await WhenInitializedAsync();

            // The call is dropped if a newer processing-state generation has started, if the order
            // is unsaved or processed, or if this order id was already checked.
            if (generation != _processingStateGeneration || Model?.Id == null || !IsNotProcessed
                || _savedValidationCheckedOrderId == Model.Id)
                return;

            // The id is recorded before validating, so an order that fails validation is not
            // checked again for the same id.
            _savedValidationCheckedOrderId = Model.Id;
            if (!_saleOrderSaveManager.IsOrderValid(null))
            {
                await _saleOrderSaveManager.ShowValidationErrorsAsync();
                return;
            }

            try
            {
                // Only a valid order reaches this point, and the server is told it has no
                // validation errors. A RequestException from the call is ignored.
                await _saleOrderCreditHoldService.SaveValidationState(new SaveSaleOrderValidationStateModel
                {
                    SaleOrderId = Model.Id.Value,
                    HasValidationErrors = false
                });
            }
            catch (RequestException)
            {
            }
        }

        /// <summary>
        /// Asks about orders linked system-to-system before this order is closed, voided or
        /// deleted. An unsaved order has no links, so the prompt answers true for it.
        /// </summary>
        private Task<bool> ConfirmSystemToSystemLifecycleAction(SaleOrderLifecycleUserAction action)
        {
            return _relatedOrderPrompt.ConfirmLifecycleAction(Model.Id, action);
        }

        public async Task OnClickClose(bool explainedByRelatedOrderWarning)
        {
            // Estimates are closed directly through the service with action type 6, while other
            // orders go through the actions manager panel.
            if (IsEstimate)
            {
                // The related-order prompt is skipped when the caller reports that a related-order
                // warning already explained the action.
                if (!explainedByRelatedOrderWarning && !await ConfirmSystemToSystemLifecycleAction(SaleOrderLifecycleUserAction.Close))
                    return;

                await _saleOrderService.CloseOrder(new ActionModel { ObjectId = Model.Id.Value, ActionType = 6 });
                Messenger.Send<long?>(EventMessageTypes.SaleOrderStatusChanged, Model.Id);
                Messenger.Send<long?>(EventMessageTypes.RefreshSaleOrderList, Model.Id);
                await RefreshData();
                return;
            }

            var inputModel = new SaleOrderActionManagerInputModel
            {
                SaleOrderId = Model.Id,
                SaleOrderStatus = SalesOrderStatus.Value,
                Action = ActionType.Close,
                ActionDisplayName = string.Format(Resources.Dictionary.t_closeSaleOrderActionManagerTitle, Number),
                NextAction = ActionsManagerNextAction.RefreshOrder,
                SaleOrderNumber = Number,
                ExplainedByRelatedOrderWarning = explainedByRelatedOrderWarning
            };
            // The panel receives the same warning flag, and RefreshOrder as its next action.
            SaleOrderActionsManagerPanelViewModel.Show(inputModel);
        }

        public async Task OnClickComplete()
        {
            try
            {
                // Answering No returns early, and the finally block still calls Wait(false).
                if (_messageDialog.Show("Are you sure you want to Complete order?", MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;

                Wait(true);
                // Model.Id.Value throws for an unsaved order, so this assumes the order has an id.
                await _saleOrderService.CompleteEstimate(new ActionModel { ObjectId = Model.Id.Value, ActionType = 15 });
                Messenger.Send<long?>(EventMessageTypes.SaleOrderStatusChanged, Model.Id);
                Messenger.Send<long?>(EventMessageTypes.RefreshSaleOrderList, Model.Id);
                await RefreshData();
            }
            finally
            {
                Wait(false);
            }
        }

        public async Task UpdateOpenTasks()
        {
            // An unsaved order has no tasks to load.
            if (!Model.Id.HasValue)
                return;

            var tasks = await _userTaskService.GetByItemId(Model.Id.Value, UserTaskEntityType.SaleOrders, UserTaskStatus.Open);
            // A null result becomes an empty list, which clears any previously shown tasks.
            var openTasks = tasks?.ToList() ?? new List<UserTaskListItemModel>();

            Model.OpenUserTasks = openTasks;
            RaisePropertyChanged("OpenUserTasks", false, true);

            // One open task is opened in the web view directly, several open the popup, and none
            // only updates the list.
            if (openTasks.Count == 1)
                OpenTaskInWeb(openTasks[0]);
            else if (openTasks.Count > 1)
                IsOpenTasksWebPopupOpen = true;
        }
    }
