/*
 * Gathers the sale order editor's order-level actions (delete, void, close, complete an estimate,
 * convert to draft) and its item-level actions (void, reject, delete). For estimates, void and
 * close call _saleOrderService directly, send the two grid-refresh messages with the order id and
 * then reload through RefreshData. For other orders, void and close build
 * SaleOrderActionManagerInputModel records and pass them to SaleOrderActionsManagerPanelViewModel.
 * Item actions share one selection rule: take the checked rows from OrderItemsView, fall back to
 * SelectedOrderItem when none are checked, then drop rows that fail per-item flags.
 */
using System.Collections;
using System.Numerics;
using System.Windows;
using DevExpress.Xpf.Core;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.Tax.Interfaces;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using DialogResult = OMS.View.Core.Models.DialogResult;
using OMS.Domain.Models.SaleOrders;
using static System.String;
using ZXing.Aztec.Internal;
using ZXing.QrCode.Internal;

namespace OMS.ViewModels.SaleOrder.Edit;
public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>
	, ICustomerPaymentBasedViewModel, ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel, ICalculateOrderTotal
    , IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
{
    #region Helper methods

    /// <summary>
    /// Returns true when at least one row in the view is not an empty placeholder, is checked and
    /// has CanEditSettings. The result depends only on that selection, not on the subtype passed
    /// in.
    /// </summary>
    private bool CanBulkSetNotReservedAllocationType(NotReserveAllocationSubType allocationType)
    {
	    // A missing collection, a missing view or an empty item list all give false before the
	    // view is enumerated.
	    if(OrderItems == null || OrderItemsView == null || OrderItems.Count == 0)
			return false;

	    return OrderItemsView.OfType<SaleOrderItemViewModel>().Count(x => !x.IsEmptyItem && x.Selected && x.CanEditSettings) > 0;
    }
    
    /// <summary>
    /// Same selection test as the not-reserved variant. For example, if the only checked row is an
    /// empty placeholder, the count is zero and the result is false.
    /// </summary>
    private bool CanBulkSetAllocationType(AllocationType allocationType)
    {
	    if(OrderItems == null || OrderItemsView == null || OrderItems.Count==0)
			return false;
	    
	    return OrderItemsView.OfType<SaleOrderItemViewModel>().Count(x => !x.IsEmptyItem && x.Selected && x.CanEditSettings) > 0;
    }
    
    /// <summary>
    /// Returns true only after the server delete has finished. It returns false when deletion is
    /// not allowed, when linked pick orders block editing, or when the user cancels.
    /// </summary>
    private async Task<bool> DeleteOrder(BaseChildControl window)
    {
       if (!CanDeleteOrder)
          return false;
       if (!IsEditingEnabledWithLinkedPickOrders)
          return false;

       // Only Cancel stops the delete; OK goes on.
       if (_messageDialog.Show(Resources.Dictionary.m_AreYouSureToDeleteSelectedRecords, MessageType.Question,
              MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
          return false;
       
       // Wait(false) sits in the finally block, so the busy state clears even if the service
       // throws. In that case the exception still propagates, and no message is sent and the
       // window does not close.
       Wait(true);
       try
       {
          await _saleOrderService.DeleteOrder(new ActionModel { ObjectId = Id.Value, ActionType = (int)ActionType.DeleteOrder });
       }
       finally
       {
          Wait(false);
       }

       // Open views drop the order, and the editor closes once it is gone.
       Messenger.Send(EventMessageTypes.RemoveSaleOrder, Model.Id);
       // The window closes only after the removal message has gone out.
       OnWindowClosing();

       return true;
    }
    
    private async Task VoidOrder()
    {
       // The AdminOverride role is placed in the shared ViewParams before the verification dialog
       // opens.
       ViewParams["Permissions"] = new[] { UserRoles.AdminOverride };
       var result = _navigationExplorer.ShowAdminVerificationDialog();
       // Clears the busy state whether or not the dialog was accepted.
       Wait(false);
       
       // Only an explicit false cancels. A null result falls through, and the void goes ahead.
       if (result.Result.HasValue)
       {
          if (!result.Result.Value)
             return;
       }

       // The refund offer comes before the estimate confirmation. Refund dialogs can therefore
       // appear even if the user then declines the void.
       await TryRefund();
       
       // Reads the override reason from the nested dialog results; the null-conditional chain
       // gives null when any level is absent.
       var outputModel = result.GetOutputResult<DialogResult>()?.GetOutputResult<HoldedOrderAdminOverrideInfoDto>();
       
       if (IsEstimate)
       {
          // A declined lifecycle confirmation stops the void before any server call.
          if (!await ConfirmSystemToSystemLifecycleAction(SaleOrderLifecycleUserAction.Void))
	          return;

          // After the server void, both grids get a refresh message for this order id, and then
          // the editor reloads its own data.
          await _saleOrderService.VoidOrder(new ActionModel { ObjectId = Model.Id.Value, ActionType = (int)ActionType.VoidOrder });
          Messenger.Send<long?>(EventMessageTypes.RefreshOrderItemGridAfterSOUpdate, Model.Id);
          Messenger.Send<long?>(EventMessageTypes.RefreshAllocationGridAfterSaleOrderUpdate, Model.Id);
          await RefreshData();
       }
       else
       {
          // Non-estimate orders are voided through the actions manager panel, which saves next and
          // carries the admin-override reason.
          SaleOrderActionsManagerPanelViewModel.Show(new SaleOrderActionManagerInputModel
          {
             SaleOrderId = Model.Id,
             SaleOrderStatus = SalesOrderStatus.Value,
             Action = ActionType.Void,
             ActionDisplayName = string.Format(Resources.Dictionary.t_voidSaleOrderActionManagerTitle, Number),
             NextAction = ActionsManagerNextAction.Save,
             Reason = outputModel.Reason,
          });
       }
    }

    /// <summary>
    /// When explainedByRelatedOrderWarning is true, estimates skip the lifecycle confirmation, and
    /// non-estimates pass the flag on to the panel.
    /// </summary>
    private async Task CloseOrder(bool explainedByRelatedOrderWarning = false)
    {
	    if (IsEstimate)
	    {
		    if (explainedByRelatedOrderWarning == false && 
			        !await ConfirmSystemToSystemLifecycleAction(SaleOrderLifecycleUserAction.Close))
			    return;

          await _saleOrderService.CloseOrder(new ActionModel { ObjectId = Model.Id.Value, ActionType = (int)ActionType.CloseOrder });
	       Messenger.Send<long?>(EventMessageTypes.RefreshOrderItemGridAfterSOUpdate, Model.Id);
	       Messenger.Send<long?>(EventMessageTypes.RefreshAllocationGridAfterSaleOrderUpdate, Model.Id);
	       await RefreshData();
       }
       else
       {
          // Unlike the void panel, the close panel also gets the order number and the
          // related-order flag.
          SaleOrderActionsManagerPanelViewModel.Show(new SaleOrderActionManagerInputModel
          {
              SaleOrderId = Model.Id,
              SaleOrderStatus = SalesOrderStatus.Value,
              Action = ActionType.Close,
              ActionDisplayName = string.Format(Resources.Dictionary.t_closeSaleOrderActionManagerTitle, Number),
              NextAction = ActionsManagerNextAction.Save,
              SaleOrderNumber = Number,
              ExplainedByRelatedOrderWarning = explainedByRelatedOrderWarning
          });
       }
    }

    /// <summary>
    /// Wait(false) is in finally, so it runs on every exit path, including the early return after
    /// No.
    /// </summary>
    private async Task CompleteEstimate()
    {
	    try
	    {
		    // Only No aborts; the confirmation text is a literal string, not a resource entry.
		    if (_messageDialog.Show("Are you sure you want to Complete order?", MessageType.Question,
			        MessageBoxButton.YesNo) == MessageBoxResult.No)
			    return;

		    Wait(true);
		    await _saleOrderService.CompleteEstimate(new ActionModel { ObjectId = Model.Id.Value, ActionType = (int)ActionType.CompleteEstimate });
		    Messenger.Send<long?>(EventMessageTypes.RefreshOrderItemGridAfterSOUpdate, Model.Id);
		    Messenger.Send<long?>(EventMessageTypes.RefreshAllocationGridAfterSaleOrderUpdate, Model.Id);
		    await RefreshData();
	    }
	    finally
	    {
		    Wait(false);
	    }
    }

    /// <summary>
    /// Opens the panel straight away with no confirmation; the panel itself performs the conversion
    /// and then saves.
    /// </summary>
    private void ConvertToDraft()
    {
       SaleOrderActionsManagerPanelViewModel.Show(new SaleOrderActionManagerInputModel
       {
          SaleOrderId = Model.Id,
          SaleOrderStatus = SalesOrderStatus.Value,
          Action = ActionType.ConvertToDraft,
          ActionDisplayName = string.Format(Resources.Dictionary.t_convertOrderToDraftActionManagerTitle, Number),
          NextAction = ActionsManagerNextAction.Save,
       });
    }

    /// <summary>
    /// Voids only the focused row, ignoring any checked rows.
    /// </summary>
    private void VoidSelectedOrderItem()
    {
       VoidOrderItem(SelectedOrderItem);
    }
    
    /// <summary>
    /// Passing null makes the shared overload use the checked rows.
    /// </summary>
    private void VoidOrderItem()
    {
       VoidOrderItem(null);
    }

    private void RejectOrderItem()
    {
       // Uses the same selection rule as voiding, but always starts from the checked rows.
       var selectedOrderItems = OrderItemsView.OfType<SaleOrderItemViewModel>()
          .Where(x => x.Selected).ToList();
       
       if(selectedOrderItems.Count==0 && SelectedOrderItem != null)
          selectedOrderItems.Add(SelectedOrderItem);

       List<SaleOrderActionManagerInputModel> viewParamsList = new List<SaleOrderActionManagerInputModel>();
       // Rows without CanVoidItem or CanEditQty are dropped silently. The list may end up empty
       // and is still handed to the panel.
       foreach (var selectedOrderItem in selectedOrderItems.Where(x => x.CanVoidItem && x.CanEditQty).ToList())
       {
          viewParamsList.Add(new SaleOrderActionManagerInputModel
          {
             SaleOrderId = Model.Id,
             SaleOrderStatus = SalesOrderStatus.Value,
             SaleOrderItemId = selectedOrderItem.Model.Id.Value,
             SaleOrderItemStatus = selectedOrderItem.Status,
             Action = ActionType.RejectEstimateItem,
             ActionDisplayName = string.Format(Resources.Dictionary.t_rejectSaleOrderItemActionManagerTitle, selectedOrderItem.SelectedItemShortModel.Name),
          });
       }

       SaleOrderActionsManagerPanelViewModel.Show(viewParamsList);
    }
    
    private void VoidOrderItem(SaleOrderItemViewModel selectedOrderItem = null)
    {
	    // An explicitly passed item wins; otherwise every checked row in the view is used.
	    var selectedOrderItems = selectedOrderItem == null ? OrderItemsView.OfType<SaleOrderItemViewModel>()
		    .Where(x => x.Selected).ToList() : new List<SaleOrderItemViewModel>(new []{selectedOrderItem});
       
       // Fallback to the focused row. For example, with no checked rows and focused row A, the
       // list becomes [A].
       if(selectedOrderItems.Count==0 && SelectedOrderItem != null)
          selectedOrderItems.Add(SelectedOrderItem);

       List<SaleOrderActionManagerInputModel> viewParamsList = new List<SaleOrderActionManagerInputModel>();
       // Keeps only rows that allow both voiding and quantity edits, and builds one panel request
       // per row.
       foreach (var orderItem in selectedOrderItems.Where(x => x.CanVoidItem && x.CanEditQty).ToList())
       {
          viewParamsList.Add(new SaleOrderActionManagerInputModel
          {
             SaleOrderId = Model.Id,
             SaleOrderStatus = SalesOrderStatus.Value,
             SaleOrderItemId = orderItem.Model.Id.Value,
             SaleOrderItemStatus = orderItem.Status,
             Action = ActionType.VoidOrderItem,
             ActionDisplayName = string.Format(Resources.Dictionary.t_voidSaleOrderItemActionManagerTitle, orderItem.SelectedItemShortModel.Name),
          });
       }
       SaleOrderActionsManagerPanelViewModel.Show(viewParamsList);
    }

    /// <summary>
    /// Runs only when the company setting asks for refund suggestions and at least one payment on
    /// this order can still be refunded.
    /// </summary>
    private async Task TryRefund()
    {
       var companySetting = await _companySettingsProvider.Get();
       if (companySetting.SuggestPaymentRefundOnSoVoidDelete)
       {
           var paymentIds = await _paymentService.LoadAvailableToRefundPaymentIdsBySaleOrderId(Model.Id.Value);
          if (paymentIds.Count > 0)
          {
             // A single Yes covers every refundable payment.
             var result = _messageDialog.Show(Resources.Dictionary.m_DoYouWantToRefund, MessageType.Question, MessageBoxButton.YesNo);
             if (result == MessageBoxResult.Yes)
             {
                // Opens the bulk payments dialog once per payment. Before each opening, ViewParams
                // gets the customer id and the current payment id.
                foreach (var paymentId in paymentIds)
                {
                   ViewParams["Id"] = Model.Customer?.Id;
                   ViewParams["InputParameter"] = paymentId;
                   _navigationExplorer.ShowInvoiceBulkPaymentsDialog();
                }
             }
          }
       }
    }

    private async Task DeleteItem()
    {
       await DeleteItem(null);
    }

    /// <summary>
    /// If the caller passes an empty list and a row is focused, that row is added to the caller's
    /// own list.
    /// </summary>
    public async Task DeleteItem(IList<SaleOrderItemViewModel> selectedOrderItems = null)
    {
       selectedOrderItems  ??= OrderItemsView.OfType<SaleOrderItemViewModel>()
          .Where(x => x.Selected).ToList();
       
       if(selectedOrderItems.Count == 0 && SelectedOrderItem != null)
          selectedOrderItems.Add(SelectedOrderItem);
       
       // The order-level delete permission is checked after the selection is built, so an empty or
       // disallowed order sends nothing on.
       if (!CanDeleteOrder)
          return;
       List<SaleOrderActionManagerInputModel> viewParamsList = new List<SaleOrderActionManagerInputModel>();
       // Only rows allowing both deletion and quantity edits are kept, and empty placeholder rows
       // are skipped.
       foreach (var selectedItem in selectedOrderItems.Where(x => x.CanDeleteItem && x.CanEditQty).ToList())
       {
	       if(selectedItem.IsEmptyItem)
		       continue;
          // Item deletion is requested as a VoidOrderItem action under the delete title. The order
          // id comes from the item's own model.
          viewParamsList.Add(new SaleOrderActionManagerInputModel
          {
             SaleOrderId = selectedItem.Model.SaleOrderId,
             SaleOrderItemId = selectedItem.Model.Id.Value,
             SaleOrderStatus = SalesOrderStatus.Value,
             SaleOrderItemStatus = selectedItem.Status,
             Action = ActionType.VoidOrderItem,
             ActionDisplayName = string.Format(Resources.Dictionary.t_deleteSaleOrderItemActionManagerTitle, selectedItem.SelectedItemShortModel.Name),
          });
       }
       // The built list goes to ValidateDeletion instead of straight to the panel.
       await ValidateDeletion(viewParamsList);
    }

    #endregion
}
