/*
 * Binds to one sale order view model and answers selection questions about its grid lines. It also
 * runs the allocation dialog and writes the dialog's results back onto the lines, applies customer
 * approval, switches the order between sale order and quote, checks overpayment, and turns the
 * grid lines into models for saving. Initialize must be called first, because every member except
 * ClearSoNumber reads the bound view model through GetViewModel. The allocation dialog gets its
 * input from _viewParams, which CheckAllocationInfo fills just before opening the dialog through
 * _navigationExplorer.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Params;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.Domain.Models.OrderDescription;
using Microsoft.VisualStudio.Threading;
using OverpaymentDialogResult = OMS.Domain.Enums.SaleOrder.OverpaymentDialogResult;
using OMS.ViewModels.Core.Managers.CustomOrderData;

namespace OMS.ViewModels.SaleOrder.Managers.Core;

public partial class SaleOrderUtilsManager : BaseViewModelManager<SaleOrderViewModel>
{
    /// <summary>
    /// Shared parameter bag. CheckAllocationInfo stores the allocation dialog's input here under
    /// "CheckAvailabilityInputModel" before the dialog is shown.
    /// </summary>
    private readonly ViewParams _viewParams;
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Used by ApproveSaleOrder to send the approval and linked-quote refresh events, each carrying
    /// the order id.
    /// </summary>
    private readonly Messenger _messenger;
    /// <summary>
    /// Used only by ChangeOrderType, to generate a new number when the order type changes.
    /// </summary>
    private readonly CustomerService _customerService;

    public SaleOrderUtilsManager(ViewParams viewParams,
        NavigationExplorer navigationExplorer,
        Messenger messenger,
        CustomerService customerService)
    {
        _viewParams = viewParams;
        _navigationExplorer = navigationExplorer;
        _messenger = messenger;
        _customerService = customerService;
    }

    /// <summary>
    /// Every member except ClearSoNumber calls GetViewModel, so this must run before any of them.
    /// </summary>
    public void Initialize(SaleOrderViewModel viewModel)
    {
        SetViewModel(viewModel);
    }

    /// <summary>
    /// Compares the count of selected rows with the count of non-empty rows, header rows included.
    /// For example, with 3 non-empty rows all selected the result is true. With no non-empty rows
    /// and nothing selected, 0 equals 0, so it is also true.
    /// </summary>
    public bool IsSelectAll()
    {
        var viewModel = GetViewModel();
        var rowsCount = viewModel.OrderItems.Count(x => x.Selected);
        var nonEmptyRowsCount = viewModel.OrderItems.Count(x => !x.IsEmptyItem);
        return rowsCount == nonEmptyRowsCount;
    }

    public bool HasQuotedItems()
    {
        var viewModel = GetViewModel();
        return viewModel.OrderItems.Any(x => x.Status == SaleOrderItemStatus.Quoted);
    }

    public IList<SaleOrderItemViewModel> GetSelectedItems()
    {
        var viewModel = GetViewModel();
        return viewModel.OrderItems.Where(x => x.Selected).ToList();
    }

    /// <summary>
    /// Sends a set of lines to the allocation dialog and copies the chosen allocation back onto the
    /// matching grid lines. It returns true in several cases: when allocation is skipped, when
    /// there is nothing to send, or when the dialog returns results. It returns false when the
    /// dialog returns null, or when an unprocessed order checked without selectedItem still has a
    /// line with allocation None.
    /// </summary>
    public bool CheckAllocationInfo(bool toActionsManger,bool skipAllocation, SaleOrderItemViewModel? selectedItem = null, IList<SaleOrderItemViewModel>? items = null)
    {
        var viewModel = GetViewModel();
        // Lines are only chosen here when the caller passes none; items the caller passes go to
        // the dialog as given, and skipAllocation is then ignored.
        if (items == null || items.Count == 0)
        {
            items = new List<SaleOrderItemViewModel>();
            var viewModelItems = viewModel.OrderItems.Where(x => !x.IsEmptyItem && !x.IsHeader).ToList();
            //skip allocation
            if (skipAllocation)
            {
                foreach (var pos in viewModelItems.Where(x => x.AllocationType != AllocationType.Excluded && !x.IsProcessed).ToList())
                {
                    pos.AllocationType = AllocationType.NotReserveAllocation;
                }

                return true;
            }

            // On this path only selectedItem is sent, so the caller must pass it.
            if (toActionsManger)
            {
                items.Add(selectedItem!);
            }
            else
            {
                // With no selected item each line is filtered below; with one, every editable line
                // goes to the dialog, not only the selected one.
                if (selectedItem == null)
                {
                    foreach (var orderItem in viewModelItems)
                    {
                        if (!orderItem.IsAssemblyItemChild
                            && orderItem.SelectedItemShortModel != null
                            && orderItem.SelectedItemShortModel.Type != ItemType.PriceGroup
                            && orderItem.CanEditSettings
                            && !orderItem.IsHeader)
                        {
                            // Lines whose Ordered quantity has no value are never sent.
                            if (orderItem.Ordered.HasValue)
                            {
                                // Quantities of 0 or less, and lines that already have linked
                                // quotes, are skipped.
                                if (orderItem.Ordered.Value <= 0 || orderItem.HasLinkedQuotes)
                                {
                                    continue;
                                }

                                // An unprocessed transfer-request line with no reservation info is
                                // sent again and bypasses the checks below, even though its type
                                // is not None.
                                if (!orderItem.IsProcessed && orderItem.AllocationType == AllocationType.TransferRequestReservation)
                                {
                                    if (orderItem.Model.TransferRequestReservationInfo == null||
                                        orderItem.Model.TransferRequestReservationInfo.Count == 0)
                                    {
                                        items.Add(orderItem);
                                        continue;
                                    }
                                }

                                // Apart from that case, only lines still at None or
                                // NotReserveAllocation remain candidates.
                                if (orderItem.AllocationType != AllocationType.None &&
                                    orderItem.AllocationType != AllocationType.NotReserveAllocation)
                                {
                                    continue;
                                }

                                if ((orderItem.AllocationType == AllocationType.NotReserveAllocation) &&
                                    orderItem.Status == SaleOrderItemStatus.Quoted)
                                {
                                    continue;
                                }

                                if (orderItem.AllocationType == AllocationType.NotReserveAllocation &&
                                    orderItem.NotReserveAllocationSubType != NotReserveAllocationSubType.None)
                                {
                                    continue;
                                }

                                // A line that already has a SaleOrderLine action for its model id
                                // is left for that action and not re-allocated.
                                if (viewModel.Actions != null &&
                                    viewModel.Actions.Count(x =>
                                        x.Action == ActionType.SaleOrderLine && x.ObjectId == orderItem.Model.Id) >
                                    0)
                                {
                                    continue;
                                }

                                // Service lines are dropped when they are shipped without
                                // reservation, or when they cannot create a PO request.
                                if (orderItem.SelectedItemShortModel != null &&
                                    (orderItem.SelectedItemShortModel.Type.IsServiceType() ||
                                     orderItem.SelectedItemShortModel.Type == ItemType.Service))
                                {
                                    if (orderItem.Status == SaleOrderItemStatus.Shipped && orderItem.AllocationType == AllocationType.NotReserveAllocation)
                                    {
                                        continue;
                                    }
                                    if (!orderItem.CanCreatePoRequest)
                                    {
                                        continue;
                                    }
                                }

                                items.Add(orderItem);
                            }
                        }
                    }
                }
                else
                    items = viewModelItems
                        .Where(x => x.CanEditSettings)
                        .ToList();
            }
        }

        // An empty set counts as success, and no dialog is shown.
        if (items.Count == 0)
        {
            return true;
        }

        // Builds a flat list for the dialog. Each group header is followed by its non-empty
        // children, while sub-items are never added on their own. A group line that is not a group
        // view model falls through and is added like a normal line.
        var list = new List<SaleOrderItemModel>();
        foreach (var item in items)
        {
            if (item.SelectedItemShortModel?.Type == ItemType.PriceGroup ||
                item.SelectedItemShortModel?.Type == ItemType.SalesGroup)
            {
                if (item is SaleOrderGroupItemViewModel groupItem)
                {
                    var headerItem = groupItem.Model;
                    if (groupItem.GroupItems is { Count: > 0 })
                    {
                        var childs = new List<SaleOrderItemModel>();
                        foreach (var x in groupItem.GroupItems.Where(x=>!x.IsEmptyItem))
                        {
                            var childItem = x.Model;
                            childs.Add(childItem);
                        }

                        // ChildItems is set on the live header model, even when the list is empty.
                        // A header with no non-empty children is left out of the list altogether.
                        headerItem.ChildItems = childs;
                        if (childs.Count > 0)
                        {
                            list.Add(headerItem);
                            foreach (var childItem in childs)
                            {
                                list.Add(childItem);
                            }
                        }
                    }

                    continue;
                }
        
            }

            if (item is not SaleOrderGroupSubItemViewModel)
            {
                list.Add(item.Model);
            }
        }

        // SalesOrderStatus!.Value throws if the status is unset. Items are passed through
        // DeepClone, and the results are matched back by InternalUniqueId rather than by
        // reference.
        var input = new SaleOrderAllocationManagerInputModel
        {
            ContinueToActionsManager = toActionsManger,
            SaleOrderStatus = viewModel.SalesOrderStatus!.Value,
            OrderId = viewModel.Model.Id,
            SaleOrderType = viewModel.SaleOrderType,
            Items = list.DeepClone(),
            SelectedItem = selectedItem?.Model,
            WarehouseId = viewModel.Warehouse?.Id,
            CheckOtherStores = viewModel.CheckOtherStores,
            DefaultAllocationWarehouseId = viewModel.AllocationWarehouse?.Id,
            IsWalkInCustomer = viewModel.SelectedCustomer?.IsAnonymous ?? false,
            CustomerId = viewModel.SelectedCustomer?.Id,
            CreateWorkOrderForLineAsync = line => viewModel.CreateWorkOrderForLine(line)
        };
        // The input must be stored under this key before the dialog is shown.
        _viewParams["CheckAvailabilityInputModel"] = input;
        var result = _navigationExplorer.ShowSaleOrderAllocationManagmentDialog().GetOutputResult<IList<SaleOrderItemModel>>();
        // A null result leaves every line unchanged and returns false.
        if (result != null)
        {
            var result2 = result;
            foreach (var resolvedItem in result2)
            {
                // Results whose InternalUniqueId matches no grid line are ignored.
                var item = viewModel.OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == resolvedItem.InternalUniqueId);
                if (item != null)
                {
                    item.Model.PointOfSaleProcessingActionType = PointOfSaleProcessingActionType.None;
                    
                    // The rate change is started without being awaited, so the steps below run
                    // before it finishes.
                    item.ChangeRate(resolvedItem.Rate, false).Forget();
                    if (item.CanCreatePoRequest != resolvedItem.CanCreatePoRequest)
                    {
                        item.CanCreatePoRequest = resolvedItem.CanCreatePoRequest;
                    }
                    if (item.AllocationType != resolvedItem.AllocationType)
                    {
                        item.AllocationType = resolvedItem.AllocationType;
                        // When a group header becomes Purchase, its unprocessed sub-items and
                        // their entries in result2 are set to Purchase too. When the loop reaches
                        // a sub-item's own entry, that entry already agrees with the sub-item. So
                        // the sub-items end as Purchase whatever order the results come in.
                        if (item is SaleOrderGroupItemViewModel &&
                            item.AllocationType == AllocationType.Purchase)
                        {
                            item.CanCreatePoRequest = true;
                            foreach (var groupItem in ((SaleOrderGroupItemViewModel)item).GroupItems.Where(x => !x.IsProcessed).ToList())
                            {
                                groupItem.CanCreatePoRequest = true;
                                groupItem.AllocationType = AllocationType.Purchase;

                                var resolvedGroupItem = result2.FirstOrDefault(x => x.InternalUniqueId == groupItem.Model.InternalUniqueId);
                                if (resolvedGroupItem != null)
                                {
                                    resolvedGroupItem.CanCreatePoRequest = true;
                                    resolvedGroupItem.AllocationType = AllocationType.Purchase;
                                }
                            }
                        }

                        // When a sub-item moves off Purchase, its header is reset to None and can
                        // no longer create a PO request.
                        if (item is SaleOrderGroupSubItemViewModel &&
                            item.AllocationType != AllocationType.Purchase &&
                            ((SaleOrderGroupSubItemViewModel)item).HeaderItem is { } headerItem)
                        {
                            headerItem.AllocationType = AllocationType.None;
                            headerItem.CanCreatePoRequest = false;
                        }
                    }

                    if (item.Consignment != resolvedItem.Consignment)
                    {
                        item.Consignment = resolvedItem.Consignment;
                    }

                    if (item.IsDropShip != resolvedItem.IsDropShip)
                    {
                        item.IsDropShip = resolvedItem.IsDropShip;
                    }

                    // The warehouse and reservation details are copied on every match, whether or
                    // not the allocation type changed.
                    item.Model.NotReserveAllocationSubType = resolvedItem.NotReserveAllocationSubType;
                    item.Model.AllocationWarehouseId = resolvedItem.Warehouse?.Id;
                    item.Model.InStockReservationInfo = resolvedItem.InStockReservationInfo;
                    item.Model.PurchaseOrderReservationInfo = resolvedItem.PurchaseOrderReservationInfo;
                    item.Model.ProductionLineRequestReservationInfo = resolvedItem.ProductionLineRequestReservationInfo;
                    item.Model.AddIntoExistingPurchaseOrder = resolvedItem.AddIntoExistingPurchaseOrder;
                    item.Model.TransferRequestReservationInfo = resolvedItem.TransferRequestReservationInfo;
                    // A line set to NotReserveAllocation is marked as not processed again.
                    if (item.AllocationType == AllocationType.NotReserveAllocation)
                    {
                        item.Model.IsProcessed = false;
                    }

                    // Refreshes lots, status and edit rights, then notifies the UI, after all
                    // fields above are written.
                    item.InitLots();
                    item.UpdateStatus(true);
                    item.UpdateCanEditSettings();
                    item.RaisePropertiesChanged();
                }
            }
        }
        else
        {
            return false;
        }

        // The order counts as drop-ship only when every non-empty line is drop-ship. With no
        // non-empty lines, hasNotPickUpItems is false, so InitIsDropShip receives true.
        var hasNotPickUpItems = viewModel.OrderItems.Where(x => !x.IsEmptyItem).Any(x => !x.IsDropShip);
        viewModel.InitIsDropShip(!hasNotPickUpItems);

        // A single pick-up line makes the whole order a pick-up order.
        var hasPickUpItems = viewModel.OrderItems.Where(x => !x.IsEmptyItem).Any(x => x.IsPickUpItem);
        viewModel.InitIsPickUpOrder(hasPickUpItems);

        viewModel.CalculateTotalAmount();
        
        // On this path UpdateSaleOrderItemStatuses is not called. The result is true only if no
        // non-empty, non-header line is left at allocation None.
        if (viewModel.Model.Status.IsNotProcessed() && selectedItem == null)
        {
            return viewModel.OrderItems.Count(x => !x.IsEmptyItem && !x.IsHeader && x.AllocationType == AllocationType.None) == 0;
        }

        viewModel.UpdateSaleOrderItemStatuses();

        return true;
    }

    /// <summary>
    /// Calls for any other order id are ignored. The approval flags are set in every status, but
    /// the status itself changes only from WaitingForApproval. An estimate then becomes
    /// ApprovedAndClosed with all non-empty lines Closed; anything else becomes InProgress.
    /// </summary>
    public void ApproveSaleOrder(long id)
    {
        var viewModel = GetViewModel();

        if (viewModel.Model.Id != id)
        {
            return;
        }

        viewModel.IsApprovedByCustomer = true;
        viewModel.WaitingApprovalFromCustomer = false;

        if (viewModel.SalesOrderStatus == SaleOrderStatus.WaitingForApproval)
        {
            if (viewModel.IsEstimate)
            {
                viewModel.SalesOrderStatus = SaleOrderStatus.ApprovedAndClosed;
                foreach (var item in viewModel.OrderItems.Where(x => !x.IsEmptyItem).ToList())
                {
                    item.Status = SaleOrderItemStatus.Closed;
                }
            }
            else
            {
                viewModel.SalesOrderStatus = SaleOrderStatus.InProgress;
            }
        }

        _messenger.Send(EventMessageTypes.OrderApprovedByCustomer, viewModel.Model.Id);
        _messenger.Send(EventMessageTypes.RefreshLinkedQuotes, viewModel.Model.Id);

        // Clearing IsChanged means the approval is not counted as an unsaved edit.
        viewModel.IsChanged = false;
        viewModel.CheckAbilityUpdateFields();
        CheckCanCreateInvoice();
        // A null property name tells bindings that every property may have changed.
        viewModel.RaisePropertyChanged(null);
    }

    /// <summary>
    /// Null or empty input is returned as given. Otherwise every "-D" is removed wherever it
    /// appears, not just at the end; for example, "SO-100-D" becomes "SO-100".
    /// </summary>
    public string ClearSoNumber(string soNumber)
    {
        if (string.IsNullOrEmpty(soNumber))
        {
            return soNumber;
        }

        return soNumber.Replace("-D", "");
    }

    public CloseParameter GetSuccessCloseParam()
    {
        var viewModel = GetViewModel();
        // Overwrites Model.OrderItems with a flat list. Custom data is not mapped, and sub-items
        // are listed alongside their headers.
        viewModel.Model.OrderItems = GetItemModels(false, false);
        var param = new CloseParameter
        {
            IsCancel = false,
            Result = viewModel.Model
        };

        return param;
    }

    /// <summary>
    /// The new value is the inverse of the SelectedAll flag, not of the current selection. Group
    /// headers and footers are not toggled.
    /// </summary>
    public void SelectAll()
    {
        var viewModel = GetViewModel();

        var rowItems = viewModel.OrderItems.Where(x => !x.IsEmptyItem && !(x is SaleOrderGroupItemViewModel) &&
                                                       !(x is SaleOrderGroupItemFooterViewModel)).ToList();
        var param = !viewModel.SelectedAll;
        rowItems.ForEach(x => x.Selected = param);
        // With no eligible rows SelectedAll stays false, so the next call tries to select again.
        viewModel.SelectedAll = rowItems.Count > 0 && rowItems.All(x => x.Selected);
        viewModel.RaisePropertyChanged(() => viewModel.SelectedAll);
    }

    /// <summary>
    /// The target type is taken from IsEstimate. Quotes get bucket QuoteChanged and sale orders get
    /// bucket All, and a new number is generated from the current one.
    /// </summary>
    public async Task ChangeOrderType()
    {
        var viewModel = GetViewModel();

        if (viewModel.IsEstimate)
        {
            viewModel.SaleOrderType = SaleOrderType.SaleQuote;
            viewModel.Bucket = SaleOrderBucket.QuoteChanged;
        }
        else
        {
            viewModel.SaleOrderType = SaleOrderType.SaleOrder;
            viewModel.Bucket = SaleOrderBucket.All;
        }

        viewModel.HidePaymentsTotalBlock = viewModel.SaleOrderType == SaleOrderType.SaleQuote;

        if (viewModel.SaleOrderType == SaleOrderType.SaleQuote)
        {
            // A quote made from a Closed or ApprovedAndInProgress order is numbered in the Closed
            // state; any other quote is numbered in the Planning state.
            if(viewModel.SalesOrderStatus is SaleOrderStatus.Closed or SaleOrderStatus.ApprovedAndInProgress)
                viewModel.Number = await _customerService.GenerateNumber(BusinessObjectType.SaleOrder, BusinessObjectState.Closed, BusinessObjectType.SalesQuote, viewModel.SelectedCustomer?.Id, viewModel.Number);
            else
                viewModel.Number = await _customerService.GenerateNumber(BusinessObjectType.SaleOrder, BusinessObjectState.Planning, BusinessObjectType.SalesQuote, viewModel.SelectedCustomer?.Id, viewModel.Number);
        }
        else if (viewModel.Bucket is SaleOrderBucket.All)
        {
            viewModel.Number = await _customerService.GenerateNumber(BusinessObjectType.SaleOrder, BusinessObjectState.Planning, null, viewModel.SelectedCustomer?.Id, viewModel.Number);
        }
        else
        {
            viewModel.Number = await _customerService.GenerateNumber(BusinessObjectType.SaleOrder, BusinessObjectState.Closed, null, viewModel.SelectedCustomer?.Id, viewModel.Number);
        }
        viewModel.ChangeTitle(AttributeHelper.GetDisplayName<SaleOrderType>(viewModel.SaleOrderType));

        // Only non-empty lines that CanChange are reset. For a quote they lose drop-ship,
        // consignment and allocation; for a sale order their allocation goes back to None and
        // their status is recomputed.
        foreach (var item in viewModel.OrderItems.Where(x => !x.IsEmptyItem && x.CanChange).ToList())
        {
            if (viewModel.IsEstimate)
            {
                item.IsDropShip = false;
                item.Consignment = false;
                item.AllocationType = AllocationType.NotApplicable;
                item.Status = SaleOrderItemStatus.None;
            }
            else
            {
                item.AllocationType = AllocationType.None;
                item.UpdateStatus();
            }
        }

        CheckCanCreateInvoice();
    }

    /// <summary>
    /// Returns false only when the overpayment dialog is declined.
    /// </summary>
    public async Task<bool> CheckOverpayment()
    {
        var viewModel = GetViewModel();

        // A negative PaymentDue means more was received than is due, so the overpayment dialog is
        // shown.
        if (viewModel.PaymentPanel.PaymentViewModel.PaymentDue < 0)
        {
            var value = await viewModel.PaymentPanel.ShowOverpaymentDialogAsync(0.0m, true, viewModel.SalesOrderStatus.IsNotProcessed(), false);

            if (!value)
            {
                return false;
            }
        }

        // OverpaymentDialogResult is read whether or not the dialog was shown in this call. Giving
        // change sets WithCashBack, and a check refund copies the refunds into the receive
        // payment.
        if (viewModel.PaymentPanel.OverpaymentDialogResult is OverpaymentDialogResult.GiveChange)
        {
            viewModel.Model.ReceivePayment.WithCashBack = true;
        }
        else if (viewModel.PaymentPanel.OverpaymentDialogResult is OverpaymentDialogResult.CheckRefund)
        {
            viewModel.Model.ReceivePayment.CheckRefunds = viewModel.PaymentPanel.PaymentViewModel.CheckRefunds;
        }


        return true;
    }

    /// <summary>
    /// The order's line models, read from the grid for saving; empty placeholder rows and group
    /// footers are left out. With mapCustomData the lines' custom fields are copied onto their
    /// models first. With attachGroupChildren a group header carries its sub-items as ChildItems
    /// and the sub-items do not appear on their own; otherwise every line is listed flat.
    /// </summary>
    public List<SaleOrderItemModel> GetItemModels(bool mapCustomData = true, bool attachGroupChildren = true)
    {
    var viewModel = GetViewModel();
    var items = new List<SaleOrderItemModel>();

    foreach (var item in viewModel.OrderItems.Where(x => !x.IsEmptyItem && x is not SaleOrderGroupItemFooterViewModel).ToList())
    {
        if (mapCustomData)
        {
            // Sub-items are mapped here and then skipped below; their data is mapped again when
            // GetModelsInTreeView collects them under their header.
            CustomOrderDataManager.MapCustomOrderDataToModel(item.Model, item);
        }

        if (attachGroupChildren && item is SaleOrderGroupSubItemViewModel)
        {
            continue;
        }

        if (attachGroupChildren && item is SaleOrderGroupItemViewModel group)
        {
            // A group with null GroupItems gets an empty ChildItems list.
            item.Model.ChildItems = GetModelsInTreeView(group.GroupItems?.Cast<SaleOrderItemViewModel>().ToList() ?? new List<SaleOrderItemViewModel>(), mapCustomData);
        }

        items.Add(item.Model);
    }

    return items;
    }

    /// <summary>
    /// The models of the given lines, with each group header carrying its sub-items as ChildItems;
    /// footers and empty rows are left out.
    /// </summary>
    public List<SaleOrderItemModel> GetModelsInTreeView(IList<SaleOrderItemViewModel> items, bool mapCustomData = true)
    {
    var models = new List<SaleOrderItemModel>();

    foreach (var item in items.Where(x => !x.IsEmptyItem && x is not SaleOrderGroupItemFooterViewModel))
    {
        if (mapCustomData)
        {
            CustomOrderDataManager.MapCustomOrderDataToModel(item.Model, item);
        }

        // A sub-item is skipped only when a group header in this same list holds it; a sub-item
        // whose header is not in the list stays at the top level.
        if (item is SaleOrderGroupSubItemViewModel subItem && items.OfType<SaleOrderGroupItemViewModel>().Any(x => x.GroupItems?.Contains(subItem) == true))
        {
            continue;
        }

        if (item is SaleOrderGroupItemViewModel group)
        {
            // Recurses into the group's own lines, so nested groups are built the same way.
            item.Model.ChildItems = GetModelsInTreeView(group.GroupItems?.Cast<SaleOrderItemViewModel>().ToList() ?? new List<SaleOrderItemViewModel>(), mapCustomData);
        }

        models.Add(item.Model);
    }

    return models;
    }

    /// <summary>
    /// Re-evaluates the order's invoice and sale-order create rights and the commands that
    /// depend on them.
    /// </summary>
    public void CheckCanCreateInvoice()
    {
    var viewModel = GetViewModel();
    // No values are stored here: raising the change makes bindings re-read both getters, and
    // RaiseCanExecuteChanged re-queries the dependent commands.
    viewModel.RaisePropertyChanged(() => viewModel.CanCreateInvoice);
    viewModel.RaisePropertyChanged(() => viewModel.CanCreateSaleOrder);
    viewModel.RaiseCanExecuteChanged();
    }
}
