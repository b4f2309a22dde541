/*
 * Handles three sale order edit actions: closing an order along with its related work orders,
 * offering to make the order's e-commerce channel the customer's default, and starting a work
 * order from a single order line. Closing takes one of two paths: an estimate is closed directly
 * through the sale order service, while any other order is handed to the actions manager panel.
 * The channel prompt remembers the last customer and channel pair it asked about. Creating a work
 * order first saves the order so the line has an id, then passes a seed model through ViewParams
 * before opening the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using DevExpress.Mvvm;
using NLog;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.UserTask;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.UserTask;
using OMS.Models.Shared.WorkOrder;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Models;
using OMS.UserControls.Orders.SaleOrder;
using OMS.UserControls.Orders.SaleOrder.Dialogs;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ConfirmChannelAssignment;
using OMS.ViewModels.SaleOrder.List;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using EventMessageTypes = OMS.Utils.Helpers.Messenger.EventMessageTypes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.WorkOrder;
using OMS.UserControls.Dialogs;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Payments;
using OMS.ViewModels.WorkOrder;
using Dictionary = OMS.Resources.Dictionary;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel: BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
            ICustomerPaymentBasedViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// When explainedByRelatedOrderWarning is true, an estimate closes without a further
        /// confirmation prompt, and for other orders the flag is forwarded to the actions manager.
        /// </summary>
        private async Task ShowRelatedWorkOrdersMessage(bool explainedByRelatedOrderWarning)
        {
            if (IsEstimate)
            {
                // The OR short-circuits, so the confirmation dialog is shown only when the flag is
                // false.
                if (explainedByRelatedOrderWarning || await ConfirmSystemToSystemLifecycleAction(SaleOrderLifecycleUserAction.Close))
                {
                    await _saleOrderService.CloseOrder(new ActionModel { ObjectId = Model.Id.Value, ActionType = 6 });
                    // Other views are notified before RefreshData runs for this one.
                    Messenger.Send(EventMessageTypes.ReloadEstimateInteractions, Model.Id);
                    Messenger.Send(EventMessageTypes.OrderClosedOrCanceled, (long?)Model.Id);
                    await RefreshData();
                }
            }
            else
            {
                // Non-estimate orders are not closed here; the input model carries the current
                // status, number and display title so the panel can run the close with
                // CloseEstimate as its next action.
                var actionsManagerInputModel = new SaleOrderActionManagerInputModel { SaleOrderId = Model.Id, SaleOrderStatus = SalesOrderStatus.Value, Action = ActionType.Close, ActionDisplayName = string.Format(Resources.Dictionary.t_closeSaleOrderActionManagerTitle, Number), NextAction = ActionsManagerNextAction.CloseEstimate, SaleOrderNumber = Number, ExplainedByRelatedOrderWarning = explainedByRelatedOrderWarning };

                SaleOrderActionsManagerPanelViewModel.Show(actionsManagerInputModel);
            }
        }

        private async Task AskToAssignEcommerceChannelToCustomer()
        {
            var customer = SelectedCustomer;
            var channelId = Model.ECommerceChannelId;
            // The flag is reset before any check, so every early return leaves it false and only a
            // confirmed dialog sets it back to true.
            Model.AssignEcommerceChannelToCustomer = false;

            // Skips when channel editing is off, the customer has no id, no channel is chosen, or
            // the customer already orders through this channel.
            if (!CanEditEcommerceChannel || customer?.Id == null || !channelId.HasValue || customer.AdditionalInfo?.OrderingEcommerceChannelId == channelId)
            {
                return;
            }

            // Tuple equality compares both parts: after asking about customer 5 and channel 2,
            // another (5, 2) call returns here, while switching to channel 3 asks again.
            if (_channelAssignmentAsked == (customer.Id, channelId))
            {
                return;
            }

            // Stored before the dialog opens, so a declined or dismissed prompt is not repeated
            // for the same pair either.
            _channelAssignmentAsked = (customer.Id, channelId);

            // Name is null when EcommerceChannels is null or lacks this id.
            var channelName = EcommerceChannels?.FirstOrDefault(e => e.Id == channelId)?.Name;
            var input = new ConfirmChannelAssignmentInputParam { ChannelName = channelName, CustomerName = customer.Name };
            var output = await _navigationExplorer.ShowDialogControl<ConfirmChannelAssignmentInputParam, ConfirmChannelAssignmentOutputParam, ConfirmChannelAssignmentControl>(input, Resources.Dictionary.m_SetDefaultChannelForThisCustomer, null, null, false, false);

            if (output?.AssignToCustomer != true)
            {
                return;
            }

            Model.AssignEcommerceChannelToCustomer = true;
            if (customer.AdditionalInfo != null)
            {
                // Updating the customer copy makes the check above skip this channel on later
                // calls.
                customer.AdditionalInfo.OrderingEcommerceChannelId = channelId;
            }
        }

        public async Task CreateWorkOrderForLine(SaleOrderItemModel line)
        {
            if (line == null)
            {
                return;
            }

            // Unprocessed orders go through QuickSaveQuote and stop if it returns false; processed
            // orders use Save with KeepOpen, whose outcome is not checked.
            if (IsNotProcessed)
            {
                if (!await _saleOrderSaveManager.QuickSaveQuote(null))
                {
                    return;
                }
            }
            else
            {
                await _saleOrderSaveManager.Save(null, SaveSaleOrderNextAction.KeepOpen, true);
            }

            // Looks up the line in OrderItems by id to pick up the saved model, falling back to
            // the passed line; a line still lacking a positive id stops here.
            var item = OrderItems?.FirstOrDefault(e => e.Model.Id == line.Id)?.Model ?? line;
            if (!item.Id.HasValue || item.Id.Value <= 0)
            {
                return;
            }

            // A null Id together with the seed model opens the dialog for a new work order built
            // from this line, using the order warehouse when no allocation warehouse is set.
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = new WorkOrderFromSaleOrderSeedModel
            {
                SaleOrderItemId = item.Id.Value,
                Item = item.Item,
                Qty = item.Qty,
                AllocationWarehouse = AllocationWarehouse ?? Warehouse
            };
            _navigationExplorer.ShowWorkOrderDialog();

            // Re-initializes this view model from the order id once the dialog call returns.
            await _saleOrderInitManager.Init(this, Model.Id, null, false);
        }
    }
}
