/*
 * Creates follow-on documents from a sale order view model: a linked sale order or change order,
 * and an invoice. It also decides whether invoicing is available. Both create methods follow the
 * same path. They save pending edits through the save managers, pick line ids from the grid, and
 * may pass the estimate approval gate. They then call the remote service under a busy indicator,
 * pass the result to the next view through the shared view parameters and navigator, reload the
 * current order and raise change notifications. Every other method reads the view model through
 * GetViewModel after Initialize has stored it with SetViewModel.
 */
using MireDex.Client.Utils;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.SaleOrder;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.Managers
{
    /// <summary>
    /// Holds only injected collaborators; all order data it reads and changes lives in the view
    /// model.
    /// </summary>
    public class SaleOrderCreateLinkedOrdersManager : OMS.ViewModels.Core.Managers.BaseViewModelManager<OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel>
    {
        private readonly OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderSaveDraftManager _saleOrderSaveDraftManager;

        private readonly OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderSaveAndCloseManager _saleOrderSaveAndCloseManager;

        /// <summary>
        /// Reloads the current order after a document is created. Unlike four of the managers
        /// below, it is not set up in Initialize; it receives the view model with each Init call.
        /// </summary>
        private readonly OMS.ViewModels.SaleOrder.Managers.SaleOrderInitManager _saleOrderInitManager;

        private readonly OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderUtilsManager _saleOrderUtilsManager;

        private readonly OMS.Remote.Services.Invoice.InvoiceService _invoiceService;

        private readonly OMS.Remote.Services.Orders.SaleOrder.SaleOrderService _saleOrderService;

        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;

        /// <summary>
        /// Shared parameter bag written just before each navigation call. "Id" carries the new sale
        /// order or change order id, or is set to null when an invoice model is passed under
        /// "InputModel".
        /// </summary>
        private readonly MireDex.Client.Utils.ViewParams _viewParams;

        private readonly OMS.ViewModels.Core.Helpers.MessageDialog _messageDialog;

        private readonly OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderSaveManager _saleOrderSaveManager;

        public SaleOrderCreateLinkedOrdersManager(OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderSaveDraftManager saleOrderSaveDraftManager, OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderSaveAndCloseManager saleOrderSaveAndCloseManager, OMS.ViewModels.SaleOrder.Managers.SaleOrderInitManager saleOrderInitManager, OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderUtilsManager saleOrderUtilsManager, OMS.Remote.Services.Invoice.InvoiceService invoiceService, OMS.Navigation.NavigationExplorer navigationExplorer, MireDex.Client.Utils.ViewParams viewParams, OMS.Remote.Services.Orders.SaleOrder.SaleOrderService saleOrderService, OMS.ViewModels.Core.Helpers.MessageDialog messageDialog, OMS.ViewModels.SaleOrder.Managers.Core.SaleOrderSaveManager saleOrderSaveManager)
        {
            _saleOrderSaveDraftManager = saleOrderSaveDraftManager;
            _saleOrderSaveAndCloseManager = saleOrderSaveAndCloseManager;
            _saleOrderInitManager = saleOrderInitManager;
            _saleOrderUtilsManager = saleOrderUtilsManager;
            _invoiceService = invoiceService;
            _navigationExplorer = navigationExplorer;
            _viewParams = viewParams;
            _saleOrderService = saleOrderService;
            _messageDialog = messageDialog;
            _saleOrderSaveManager = saleOrderSaveManager;
        }

        /// <summary>
        /// Stores the view model for GetViewModel and hands the same instance to the save-draft,
        /// save-and-close, utils and save managers, so their later calls act on this order.
        /// </summary>
        public void Initialize(OMS.ViewModels.SaleOrder.Edit.SaleOrderViewModel viewModel)
        {
            SetViewModel(viewModel);

            _saleOrderSaveDraftManager.Initialize(viewModel);
            _saleOrderSaveAndCloseManager.Initialize(viewModel);
            _saleOrderUtilsManager.Initialize(viewModel);
            _saleOrderSaveManager.Initialize(viewModel);
        }

        #region Create Sale Order

        public async Task<bool> CreateSaleOrder(BaseChildControl window)
        {
            var saleOrderViewModel = GetViewModel();

            // Unprocessed orders are quick-saved as a quote, and a failed save stops the whole
            // action. Processed orders only push changed items, only when updates are allowed, and
            // no result is checked.
            if (saleOrderViewModel.SalesOrderStatus.IsNotProcessed())
            {
                if (!await _saleOrderSaveDraftManager.QuickSaveQuote(window))
                {
                    return false;
                }
            }
            else
            {
                if (saleOrderViewModel.IsAllowUpdate)
                {
                    await _saleOrderSaveDraftManager.UpdateChangedItems();
                }
            }

            var selectedItemsIds = new List<long>();

            // Eligible lines are saved, non-empty, not fully invoiced, not canceled or completed
            // by quantity, and their model has an Id. This is why the later Id!.Value only meets
            // lines that passed this filter.
            var orderItems = saleOrderViewModel.OrderItems
                .Where(x => !x.IsEmptyItem && x.Id.HasValue && x.InvoicedQty.GetValueOrDefault() < x.Ordered && x.Status != OMS.Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.Canceled && x.Status != OMS.Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.CompletedByQuantity && x.Model.Id.HasValue)
                .ToList();

            // Ticked lines win, and with none ticked every eligible line is taken. For example,
            // three eligible lines with one ticked give one id; with none ticked they give three
            // ids.
            if (orderItems.Any(x => x.Selected))
            {
                selectedItemsIds = orderItems.Where(x => x.Selected).Select(x => x.Model.Id!.Value).ToList();
            }
            else
            {
                selectedItemsIds = orderItems.Select(x => x.Model.Id!.Value).ToList();
            }

            // Set before the estimate gate and left set even when the gate stops the action.
            saleOrderViewModel.Model.IgnoreCheckPriceCost = true;

            // For an unapproved estimate this starts the approval command and ends the creation
            // with false.
            if (!PrepareToProcessEstimate(window))
            {
                return false;
            }

            saleOrderViewModel.Wait(true);
            try
            {
                //create new order by selected order items
                var saleOrderId = saleOrderViewModel.Model.Id!.Value;
                // With at least one id, a new linked order is built from those lines and opened in
                // a dialog. With no eligible line at all, a change order of the whole order is
                // requested instead and opened with ShowSaleOrder.
                if (selectedItemsIds.Count > 0)
                {
                    var model = new GetNewLinkedSaleOrderModel
                    {
                        SaleOrderId = saleOrderId,
                        SaleOrderItemsIds = selectedItemsIds,
                        IncludeItems = true,
                        RaiseItemStatusesToDefault = true
                    };
                    // Sent with IncludeItems and RaiseItemStatusesToDefault both on; the returned
                    // id is stored under "Id" before ShowSaleOrderDialog is called.
                    var newSaleOrderId = await _saleOrderService.GetNewLinkedSaleOrder(model);
                    _viewParams["Id"] = newSaleOrderId;
                    _navigationExplorer.ShowSaleOrderDialog();
                }
                else
                {
                    var changeOrderId = await _saleOrderService.GetNewChangeOrder(saleOrderId);
                    _viewParams["Id"] = changeOrderId;
                    _navigationExplorer.ShowSaleOrder();
                }

                // Re-runs initialization of this view model with its own id once the new document
                // exists, still inside the busy state.
                await _saleOrderInitManager.Init(saleOrderViewModel, saleOrderViewModel.Model.Id!);

                // Wait(false) comes after the reload so that the busy state covers the whole round
                // trip. It runs even if one of the awaited calls throws.
                saleOrderViewModel.ColumnSelector.Refresh();
            }
            finally
            {
                saleOrderViewModel.Wait(false);
            }

            // Raised only on success and after Wait(false), so bindings for linked documents and
            // invoiced quantity update once.
            saleOrderViewModel.RaisePropertyChanged(() => saleOrderViewModel.HasLinkedDocuments);
            saleOrderViewModel.RaisePropertyChanged(() => saleOrderViewModel.HasInvoicedQty);

            return true;
        }

        #endregion

        #region Create Invoice

        public async Task<bool> CreateInvoice(BaseChildControl window)
        {
            var saleOrderViewModel = GetViewModel();

            // Pending edits are saved by the first matching branch. An open, changed, non-Post
            // order must pass CanSaveAndCloseWithoutValidate and then a full Save that keeps it
            // open. Otherwise an unprocessed order is quick-saved as a quote, or an updatable
            // order pushes changed items. The last two branches are skipped once all ship orders
            // are printed.
            if (saleOrderViewModel.SalesOrderStatus.IsOpen() && saleOrderViewModel.SaleOrderType != OMS.Shared.Common.Enums.SaleOrder.SaleOrderType.Post && saleOrderViewModel.IsChanged)
            {
                if (!_saleOrderSaveManager.CanSaveAndCloseWithoutValidate(window))
                {
                    return false;
                }

                if (!await _saleOrderSaveManager.Save(window, SaveSaleOrderNextAction.KeepOpen, true))
                {
                    return false;
                }
            }
            else if (saleOrderViewModel.SalesOrderStatus.IsNotProcessed() && !saleOrderViewModel.Model.AllShipOrdersPrinted)
            {
                if (!await _saleOrderSaveDraftManager.QuickSaveQuote(window))
                {
                    return false;
                }
            }
            else if (saleOrderViewModel.IsAllowUpdate && !saleOrderViewModel.Model.AllShipOrdersPrinted)
            {
                await _saleOrderSaveDraftManager.UpdateChangedItems();
            }

            // Stays empty for advance billing invoices, so CreateBySaleOrder then gets no line
            // ids.
            var selectedItemsIds = new List<long?>();

            InvoiceModel invoiceModel;

            if (!saleOrderViewModel.AdvanceBillingInvoice)
            {
                #region Create regular invoice

            // The first pass takes ticked lines that are saved, non-empty, not fully invoiced and
            // not drop-ship; order items must also not be consignment.
            var selectedOrderItemViewModels = saleOrderViewModel.OrderItems.Where(x => x.Selected && !x.IsEmptyItem && x.Id.HasValue && x.InvoicedQty.GetValueOrDefault() < x.Ordered &&
                                   !x.IsDropShip && !x.Consignment).ToList();

            var selectedExpenseItemViewModels = saleOrderViewModel.Expenses.Where(x => x.Selected && !x.IsEmptyItem && x.Id.HasValue && x.InvoicedQty.GetValueOrDefault() < x.Ordered &&
               !x.IsDropShip).ToList();
            
            // With nothing ticked, the fallback takes every line meeting the same conditions
            // except the saved-id one; expenses default to an empty list if the collection is
            // null.
            if (selectedOrderItemViewModels.Count == 0 && selectedExpenseItemViewModels.Count == 0)
            {
                selectedOrderItemViewModels = saleOrderViewModel.OrderItems?.Where(x => !x.IsEmptyItem && x.InvoicedQty.GetValueOrDefault() < x.Ordered &&
                                           !x.IsDropShip && !x.Consignment).ToList();

                selectedExpenseItemViewModels = saleOrderViewModel.Expenses?.Where(x => !x.IsEmptyItem && x.InvoicedQty.GetValueOrDefault() < x.Ordered &&
                                               !x.IsDropShip).ToList() ?? new List<SaleOrderItemExpenseItemViewModel>();
            }

            // On a non-Post order that is already processed, only processed lines may be invoiced.
            // For example, with line A processed and line B not, only A's id is sent. Order items
            // and expenses are narrowed separately by the same condition.
            if (saleOrderViewModel.SaleOrderType != OMS.Shared.Common.Enums.SaleOrder.SaleOrderType.Post && !saleOrderViewModel.SalesOrderStatus.IsNotProcessed())
            {
                    selectedOrderItemViewModels = selectedOrderItemViewModels.Where(x => x.IsProcessed).ToList();
            }

            if (saleOrderViewModel.SaleOrderType != OMS.Shared.Common.Enums.SaleOrder.SaleOrderType.Post && !saleOrderViewModel.SalesOrderStatus.IsNotProcessed())
            {
                    selectedExpenseItemViewModels = selectedExpenseItemViewModels.Where(x => x.IsProcessed).ToList();
            }

            // Order item ids come first, then expense ids; the list is nullable because the model
            // ids are.
            selectedItemsIds = selectedOrderItemViewModels.Select(x => x.Model.Id).Concat(selectedExpenseItemViewModels.Select(x => x.Model.Id)).ToList();

            #endregion
        }

            // Advance billing invoices always keep the ship order. For an estimate without advance
            // billing this stays false, because no question is asked.
            var keepShipOrder = saleOrderViewModel.AdvanceBillingInvoice;

            if (!saleOrderViewModel.IsEstimate && !saleOrderViewModel.AdvanceBillingInvoice)
            {
                // Yes keeps the ship order, No drops it, and Cancel aborts before anything is sent
                // to the server.
                var dialogResult = _messageDialog.Show(OMS.Resources.Dictionary.m_stillWantToShip, OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNoCancel);

                if (dialogResult == System.Windows.MessageBoxResult.Cancel)
                {
                    return false;
                }

                keepShipOrder = dialogResult == System.Windows.MessageBoxResult.Yes;
            }

            // The estimate gate runs after the save steps and is skipped when the status is
            // already ProcessedInvoice.
            if (saleOrderViewModel.SalesOrderStatus.GetValueOrDefault() != SaleOrderStatus.ProcessedInvoice && saleOrderViewModel.IsEstimate)
            {
                saleOrderViewModel.Model.IgnoreCheckPriceCost = true;
                if (!PrepareToProcessEstimate(window))
                {
                    return false;
                }
            }

            saleOrderViewModel.Wait(true);

            // The server builds the invoice from the order id and the chosen line ids. The
            // returned model is marked with the ship choice and passed on under "InputModel", with
            // "Id" cleared.
            invoiceModel = await _invoiceService.CreateBySaleOrder(saleOrderViewModel.Model.Id!, selectedItemsIds);
            invoiceModel.KeepShipOrder = keepShipOrder;
            _viewParams["Id"] = null;
            _viewParams["InputModel"] = invoiceModel;

            _navigationExplorer.ShowInvoiceDialog();

            // Re-initializes the order with its own id after the invoice dialog call and before
            // the busy state ends.
            await _saleOrderInitManager.Init(saleOrderViewModel, saleOrderViewModel.Model.Id!);

            saleOrderViewModel.Wait(false);

            saleOrderViewModel.RaisePropertyChanged(() => saleOrderViewModel.HasLinkedDocuments);
            saleOrderViewModel.RaisePropertyChanged(() => saleOrderViewModel.HasInvoicedQty);

            return true;
        }

        /// <summary>
        /// Repeats CreateInvoice's line selection, except that the first pass here does not require
        /// a saved id, then rejects the selection on several rules. It saves nothing and shows no
        /// dialog.
        /// </summary>
        public bool CanCreateInvoice(BaseChildControl window)
        {
            var saleOrderViewModel = GetViewModel();

            if (saleOrderViewModel.OrderItems == null ||
                saleOrderViewModel.Expenses == null) return false;

            // Only open orders qualify, except Post orders, which pass whatever their status.
            if (!saleOrderViewModel.SalesOrderStatus.IsOpen() && saleOrderViewModel.SaleOrderType != OMS.Shared.Common.Enums.SaleOrder.SaleOrderType.Post)
            {
                return false;
            }

            // Advance billing is allowed while no order item has been invoiced. All is true on an
            // empty list, so an advance billing order with no items also returns true here.
            if (saleOrderViewModel.AdvanceBillingInvoice && saleOrderViewModel.OrderItems.All(x => x.InvoicedQty.GetValueOrDefault() == decimal.Zero))
            {
                return true;
            }

        var selectedOrderItemViewModels = saleOrderViewModel.OrderItems?.Where(x => x.Selected && !x.IsEmptyItem && x.InvoicedQty.GetValueOrDefault() < x.Ordered &&
                               !x.IsDropShip && !x.Consignment).ToList() ?? new List<SaleOrderItemViewModel>();

        // The first pass over expenses filters on ticked, non-empty, uninvoiced and non drop-ship lines.
        var selectedExpenseItemViewModels =
            saleOrderViewModel.Expenses?.Where(x => x.Selected && !x.IsEmptyItem && x.InvoicedQty.GetValueOrDefault() < x.Ordered && !x.IsDropShip)
                .ToList() ?? new List<SaleOrderItemExpenseItemViewModel>();

            if (selectedOrderItemViewModels.Count == 0 && selectedExpenseItemViewModels.Count == 0)
            {
                selectedOrderItemViewModels = saleOrderViewModel.OrderItems?.Where(x => !x.IsEmptyItem && x.InvoicedQty.GetValueOrDefault() < x.Ordered &&
                                           !x.IsDropShip && !x.Consignment).ToList();

                selectedExpenseItemViewModels =
                    saleOrderViewModel.Expenses?.Where(x => !x.IsEmptyItem && x.InvoicedQty.GetValueOrDefault() < x.Ordered &&
                                                            !x.IsDropShip).ToList() ?? new List<SaleOrderItemExpenseItemViewModel>();
            }

            if (saleOrderViewModel.SaleOrderType != OMS.Shared.Common.Enums.SaleOrder.SaleOrderType.Post && !saleOrderViewModel.SalesOrderStatus.IsNotProcessed())
            {
                selectedOrderItemViewModels = selectedOrderItemViewModels.Where(x => x.IsProcessed).ToList();
                
                selectedExpenseItemViewModels =
                    selectedExpenseItemViewModels.Where(x => x.IsProcessed).ToList();
            }

            // Nothing left after the processed filter means nothing to invoice.
            if (selectedOrderItemViewModels.Count == 0 && selectedExpenseItemViewModels.Count == 0) return false;

            // One canceled or completed-by-quantity line blocks the whole action rather than being
            // filtered out. For example, two ticked lines with one canceled return false.
            if (selectedOrderItemViewModels.Any(x => x.Status is SaleOrderItemStatus.Canceled or SaleOrderItemStatus.CompletedByQuantity) ||
                selectedExpenseItemViewModels.Any(x => x.Status is SaleOrderItemStatus.Canceled or SaleOrderItemStatus.CompletedByQuantity))
            {
                return false;
            }

            // Any order item in the selection that is a group sub-item in Mandatory group mode
            // disables invoicing; expenses are not checked for this.
            if (selectedOrderItemViewModels.Any(x => x.OrderItemGroupMode == OMS.Shared.Common.Enums.OrderItemGroupMode.Mandatory &&
                                                     x is OMS.ViewModels.Core.Groups.IGroupSubItem))
            {
                return false;
            }

            // Post orders skip the availability check. The selection is known to be non-empty
            // here, so the result depends only on HasErrors.
            if (saleOrderViewModel.SaleOrderType == OMS.Shared.Common.Enums.SaleOrder.SaleOrderType.Post)
            {
                return (selectedOrderItemViewModels.Count > 0 || selectedExpenseItemViewModels.Count > 0) && !saleOrderViewModel.HasErrors;
            }

            // Other orders need at least one selected line with available quantity above zero or
            // with all quantity available, and no validation errors.
            if ((selectedOrderItemViewModels.Any(x => x.AvailableQty > 0 || x.AllQtyIsAvailable) ||
                 selectedExpenseItemViewModels.Any(x => x.AvailableQty > 0 || x.AllQtyIsAvaliable)) && !saleOrderViewModel.HasErrors)
            {
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Approval gate for estimates: true lets the caller continue, false stops it.
        /// </summary>
        private bool PrepareToProcessEstimate(BaseChildControl window)
        {
            var saleOrderViewModel = GetViewModel();

            // Nothing to do unless the order is an estimate whose status is either not processed
            // or ProcessedInvoice.
            if (!saleOrderViewModel.IsEstimate || (!saleOrderViewModel.SalesOrderStatus.IsNotProcessed() && saleOrderViewModel.SalesOrderStatus.GetValueOrDefault() != SaleOrderStatus.ProcessedInvoice))
            {
                return true;
            }

            // An estimate in ActiveOrder status that the customer has not approved starts the
            // approval command and stops the caller. If any link in the chain to the command is
            // null, nothing runs but false is still returned.
            if (saleOrderViewModel.SalesOrderStatus.GetValueOrDefault() == SaleOrderStatus.ActiveOrder && !saleOrderViewModel.IsApprovedByCustomer)
            {
                saleOrderViewModel.TransactionPanel?.OrderInfo?.AcknowledgementInfo?.ApprovalCommand?.Execute(null);

                return false;
            }

            return true;
        }
    }
}
