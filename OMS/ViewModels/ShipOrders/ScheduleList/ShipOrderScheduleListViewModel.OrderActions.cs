/*
 * A partial of the ship-order schedule list view model that runs its row and bulk actions:
 * shipping, reserving, merging, invoicing, labels, closing transfer orders, resending shipped
 * notices, opening quick views and accepting payment. Most actions start from
 * GetApplicableShipOrderModels or GetSelectedOrderModels, turn the rows into ids or request
 * models, and pass them to controllers, services or panels. Merge, CreateInvoice and
 * ResendShippedMessage first ask a yes/no question through the lazily built ConfirmationHost.
 * Afterwards the list is either rebuilt in place from the rows it holds (LoadData) or reloaded in
 * the background (Refresh). The quick-view methods share one rule: before a panel opens, a visible
 * panel with unsaved changes must be discarded, and every other panel is then hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.Domain.Models.ActionsManager;
using OMS.Domain.Models.ActionsManager.TransferOrder;
using OMS.Domain.Models.Filter;
using OMS.Resources;
using OMS.Measurements;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Reports;
using OMS.Reports.Client;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Orders.Interfaces;
using OMS.ViewModels.Orders.ViewItemsPanel.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.User;
using OMS.Utils.Exceptions;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.ShipOrders.ScheduleList;
using Dictionary = OMS.Resources.Dictionary;

public partial class ShipOrderScheduleListViewModel
    : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses
{
    #region ShowTrackingInfo
    /// <summary>
    /// Opens the tracking panel for a single ship order; a row with no ship order id does nothing.
    /// </summary>
    private void ShowTrackingInfo(long? shipOrderId)
    {
        if (!shipOrderId.HasValue)
            return;

        TrackingInfoPanel.Show(new List<long>
        {
            shipOrderId.Value
        });
    }
    #endregion

    #region BulkShipOrders
    /// <summary>
    /// Ships the applicable rows in bulk by firing an event, closes the active child window,
    /// refreshes statuses, then reselects the first shipped row.
    /// </summary>
    private async Task BulkShipOrders()
    {
        List<ShipOrderScheduleListItemModel> bulkShipOrderModels = GetApplicableShipOrderModels();
        // Rows without a ship order id are dropped here, so the list may be shorter than the row
        // list.
        List<long> shipOrderIds = bulkShipOrderModels
            .Where(x => x.ShipOrder?.Id.HasValue == true)
            .Select(x => x.ShipOrder.Id.Value)
            .ToList();

        // Only rows with a source order id count, and their warehouse ids are de-duplicated;
        // warehouses 5, 5 and null give [5].
        List<long> originFacilityIds = bulkShipOrderModels
            .Where(x => x.SourceOrder?.Id.HasValue == true)
            .Select(x => x.WarehouseId)
            .FilterNull()
            .Distinct()
            .ToList();

        // The user is read before the event is awaited, so the status check below uses the user
        // who started the action.
        CurrentUserModel user = _securityManager.CurrentUser;
        await BulkShipOrdersEventHost.Fire(new BulkShipOrdersEventModel(shipOrderIds, originFacilityIds));
        ((BaseChildControl)NavigationManager.GetActiveWindowBaseControl())?.Close();
        // Statuses of every ship-order row in the list are refreshed, except when the current user
        // is the configured web API user.
        if (user.Id != AppSettings.WebApiUserId)
            await _shippingScheduleService.UpdateStatuses(GetAllOrders());

        // An empty id list gives FirstOrDefault 0, which becomes null here, and SelectEntryByKey
        // then does nothing; with ids [12, 15] the row for 12 is selected.
        SelectEntryByKey("Id", (shipOrderIds.FirstOrDefault() == 0 ? (long?)null : shipOrderIds.FirstOrDefault())?.ToString());
    }
    #endregion

    #region BulkReserveItems
    /// <summary>
    /// Reserves items for the applicable rows; a reservation that refers to warehouses or units of
    /// measure that have changed is reported in a dialog instead of being thrown.
    /// </summary>
    private async Task BulkReserveItems()
    {
        List<ShipOrderScheduleListItemModel> bulkShipOrderModels = GetApplicableShipOrderModels();

        List<ReservationSourceWithOriginFacilityModel> bulkReservationModels = GetReservationSourceWithFacilityModels(bulkShipOrderModels);

        try
        {
            await _shippingScheduleService.BulkReserveItems(bulkShipOrderModels);
        }
        catch (ObsoletedReservationException obsoletedReservationException)
        {
            // When the exception names neither warehouses nor units there is nothing to list, so
            // it is rethrown to the caller unchanged.
            if (obsoletedReservationException.ObsoletedWarehouseIds.IsEmpty() &&
                obsoletedReservationException.ObsoletedUnitOfMeasureIds.IsEmpty())
                throw;

            string warehouseNames = GetExistingWarehouseNames(obsoletedReservationException.ObsoletedWarehouseIds);
            string measurementNames =
                GetExistingMeasurementNames(obsoletedReservationException.ObsoletedUnitOfMeasureIds);
            string warehouseString = warehouseNames.IsNotNullOrEmpty() ? $"Warehouses = {warehouseNames}" : null;
            string measurementString =
                measurementNames.IsNotNullOrEmpty() ? $"Measurements = {measurementNames}" : null;
            // Names in both parts give "Warehouses = A, B\nMeasurements = #7". With only units,
            // the null warehouse part adds nothing and the result is "Measurements = #7". When
            // none of the ids are known the result is empty.
            string allExistingString = warehouseString + (measurementString.IsNotNullOrEmpty() && warehouseString.IsNotNullOrEmpty() ? $"\n{measurementString}" : measurementString);
            // The warehouse wording is used whenever any warehouse id came back; otherwise the
            // general wording is used.
            _messageDialog.Show(string.Format(obsoletedReservationException.ObsoletedWarehouseIds.IsEmpty()
                ? Dictionary.m_ReservationDataIsChangedWithoutInput
                : Dictionary.m_ReservationWarehouseDataIsChangedWithoutInput, allExistingString));
        }
    }
    #endregion

    #region ViewItems
    /// <summary>
    /// Opens the items panel for the applicable rows, with their sale orders, transfer orders and
    /// ship orders passed as separate id lists.
    /// </summary>
    private void ViewItems()
    {
        List<ShipOrderScheduleListItemModel> applicableModels = GetApplicableShipOrderModels();


        List<NameDto> sourceOrders = applicableModels.Where(x => x.SourceOrder?.Id.HasValue == true)
            .Select(x => x.SourceOrder)
            .ToList();

        // The check counts any source order with an id, whatever its type, before the ids are
        // split by type.
        if (sourceOrders.Count == 0)
        {
            _messageDialog.Show("At least one Order must be selected.");
            return;
        }

        // Source orders that are neither sale nor transfer orders pass the check above but land in
        // neither list.
        List<long> saleOrderIds = sourceOrders.Where(x => x.Id.HasValue && x.BusinessObjectType == BusinessObjectType.SaleOrder)
            .Select(x => x.Id.Value)
            .ToList();
        List<long> transferOrdersIds = sourceOrders.Where(x => x.Id.HasValue && x.BusinessObjectType == BusinessObjectType.TransferOrder)
            .Select(x => x.Id.Value)
            .ToList();
        List<long> shipOrderIds = applicableModels.Where(x => x.ShipOrder?.Id.HasValue == true)
            .Select(x => x.ShipOrder.Id.Value)
            .ToList();

        // The panel is told whether the Attention bucket is the one currently shown.
        SaleOrderListViewItemsPanelViewModel.Show(new OrderListViewItemsPanelModel
        {
            SaleOrderIds = saleOrderIds,
            TransferOrderIds = transferOrdersIds,
            IsAttention = SelectedBucket == ShipOrderSchedulingBucket.Attention,
            ShipOrderIds = shipOrderIds
        });
    }
    #endregion

    #region ShowItemAvailability

    public async Task ShowItemAvailability()
    {
        List<ShipOrderScheduleListItemModel> data = GetApplicableShipOrderModels();

        // Only rows whose source order has an id count; when none do, a message is shown and the
        // method returns.
        List<NameDto> sourceOrders = data.Where(x => x.SourceOrder.Id != null)
            .Select(x => x.SourceOrder)
            .ToList();

        if (sourceOrders.Count == 0)
        {
            _messageDialog.Show(Dictionary.m_AtLeastOneOrderMustBeSelected);
            return;
        }
    }

    #endregion

    #region UnReserve
    private async Task UnReserve()
    {
        List<ShipOrderScheduleListItemModel> list = GetApplicableShipOrderModels();

        // RequestVoid shows the wait indicator for the unreserve request and reports any failure
        // other than cancellation in a dialog.
        await RequestVoid(_reserveOrderItemsController.UnReserve<ShipOrderScheduleListItemModel>(list));
    }
    #endregion

    #region Merge
    private async Task Merge()
    {
        // Holds the ship order id of each row planned for merging; a row without a ship order
        // contributes a null entry.
        List<long?> shipOrderIds = GetApplicableShipOrderModels().Where(x => x.IsPlannedToMerge()).Select(x => x.ShipOrder?.Id).ToList();

        // A null list or one with fewer than two entries stops here. Null entries count, so three
        // rows where one has no ship order pass, and the ids array then holds 2.
        if (shipOrderIds is not { Count: > 1 })
        {
            _messageDialog.Show(Dictionary.m_AtLeastTwoShippingScheduleOrdersMustBeSelected);
            return;
        }

        var ids = shipOrderIds.FilterNull().ToArray();
        // The key is built from two names, "ValidateModelErrors" and "Merge", so the same string
        // is produced every time.
        string confirmationKey = nameof(ValidateModelErrors) + nameof(ShippingScheduleAction
        .Merge);

        // When the host already holds an entry under that key, it is fired instead of asking for
        // confirmation.
        if(ConfirmationHost.ExistsAndContainsKey(confirmationKey))
        {
            ConfirmationHost.Fire(confirmationKey);
        }
        else
        {
            Wait(true);
            // The wait indicator is on while the merge question is asked and answered.
            ModelWithValidationResult<long[]> result = await ConfirmationHost.FireInputWithParameter<long[], ModelWithValidationResult<long[]>>(ids);
            Wait(false);

            if (result == null)
                return;

            // A missing confirmation result means the merge goes ahead with no flags set; a
            // refusal stops it.
            if (result.ModelWithConfirmationResult != null)
            {
                if (!result.ModelWithConfirmationResult.Confirmed)
                    return;

                // Carries the answer's request to skip the next step, and marks the generic
                // confirmation as already given in ViewParams.
                CancelNextAction = result.ModelWithConfirmationResult.CancelNextAction;
                ViewParams.Add(GenericConfirmMessagePanelValidationKey.ParameterName, true);
            }
        }

        // The original id list, including any nulls, is what goes to the controller.
        IList<ShipOrderScheduleListItemModel> mergedList = await _shipOrdersController.Merge(shipOrderIds);

        // The merged rows are dropped and replaced by the merged rows returned by the server, so
        // the grid shows the result without a full reload.
        LoadData(data => data.AsEnumerable()
            .Where(x => !(x.IsPlannedToMerge() && shipOrderIds.Contains(x.ShipOrder?.Id)))
            .Concat(mergedList));
        // Keeps the cached last response in line with the rebuilt rows.
        LastResponse.Update(x => x.Data = Models.AsEnumerable());
    }
    #endregion

    #region Command SearchSalesRepByName

    /// <summary>
    /// Loads one page of sales representatives by name and returns true when that page had any
    /// items.
    /// </summary>
    private async Task<bool> SearchSalesRepByName(SearchFilterModel filter)
    {
        IList<SalesRepresentativeDto> items = await _salesRepService.Search(filter.GetNameFilter(), true);

        // A first page (Skip 0) replaces the collection; later pages are appended to it.
        if (filter.Skip == 0)
            SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(items);
        else
            SalesReps.AddRange(items);

        return items.Any();
    }

    #endregion

    #region BulkCancelLabels

    private bool CanBulkCancelLabel()
    {
        // Enabled when at least one applicable row has a label.
        return GetApplicableShipOrderModels().Any(x => x.HasLabel);
    }

    private async Task BulkCancelLabels()
    {
        // The list is reloaded in the background once the cancel request finishes.
        await _shipOrdersController.BulkCancelLabel(GetApplicableShipOrderModels());
        Refresh();
    }

    #endregion


    #region BulkPrintGenericLabel

    private bool CanBulkPrintGenericLabel()
    {
        // Enabled when any applicable row has a ship order id; the same rule filters the rows sent
        // below.
        return GetApplicableShipOrderModels().Any(x => x.ShipOrder?.Id != null);
    }

    private async Task BulkPrintGenericLabel()
    {
        // Each print request carries the row's label type, packing-slip flag and status along with
        // the ship order id.
        List<ShippingLabelPrintModel> shipOrders = GetApplicableShipOrderModels().Where(x => x.ShipOrder?.Id != null)
            .Select(x => new ShippingLabelPrintModel
            {
                ShipOrderId = x.ShipOrder.Id.Value,
                ShippingLabelType = x.ShippingLabelType,
                IsDoNotPrintPackingSlip = x.IsDoNotPrintPackingSlip,
                ShipOrderStatus = x.ShipOrderStatus
            })
            .ToList();

        await _shipOrdersController.BulkPrintGenericLabel(shipOrders);
        Refresh();
    }

    #endregion

    #region PrintLabel

    /// <summary>
    /// Enabled when any applicable row has a label.
    /// </summary>
    private bool CanPrintLabel(BaseChildControl window)
    {
        return GetApplicableShipOrderModels().Any(x => x.HasLabel);
    }

    private async Task PrintLabel(BaseChildControl window, bool doNotPrintPackingSlip = false)
    {
        // The window is closed only after printing finishes, and the list is then reloaded in the
        // background.
        await _shipOrdersController.PrintLabel(GetApplicableShipOrderModels(), doNotPrintPackingSlip);
        window.Close();
        Refresh();
    }

    #endregion

    #region BulkCloseTransferOrders

    private bool CanBulkCloseTransferOrders()
    {
        return GetApplicableShipOrderModels().Any(x => x.SourceOrder.BusinessObjectType == BusinessObjectType.TransferOrder);
    }

    private void BulkCloseTransferOrders()
    {
        // Nothing happens with no applicable rows; otherwise the user must answer Yes before
        // anything is sent.
        List<ShipOrderScheduleListItemModel> list = GetApplicableShipOrderModels();
        if (list.Count == 0)
            return;

        MessageBoxResult r = _messageDialog.Show(AppendSkippedRoutingDocumentsNote(Dictionary._mAreYouSureWantCloseTransferOrder),
            OMS.Shared.Common.Enums.MessageType.Question, MessageBoxButton.YesNo);
        if (r != MessageBoxResult.Yes)
            return;

        // Only rows with a transfer order source that has an id are passed on, rebuilt as name
        // records of type TransferOrder.
        List<NameDto> applicable = list.Where(x => x.SourceOrder.BusinessObjectType == BusinessObjectType.TransferOrder)
            .Where(x => x.SourceOrder.Id.HasValue)
            .Select(x => new NameDto
            {
                Id = x.SourceOrder.Id,
                BusinessObjectType = BusinessObjectType.TransferOrder,
                Name = x.SourceOrder.Name
            })
            .ToList();

        // The actions manager is started in its prepare-for-closing step, with no follow-up
        // action, and is told the ship-order schedule list called it.
        var data = new TransferOrderActionManagerInputModel
        {
            TransferOrdersToBulkClose = applicable,
            Action = ActionType.PrepareForClosing,
            ActionDisplayName = Dictionary.t_BulkCloseOrderActionManagerTitle,
            NextAction = ActionsManagerNextAction.None,
            CallerId = OrderListViewItemsPageType.ShipOrderScheduled
        };

        TransferOrderActionsManagerPanelViewModel.Show(data);
    }

    #endregion

    #region OpenTaskInWeb
    /// <summary>
    /// A task with no id is ignored; otherwise it is opened in the web portal by id.
    /// </summary>
    private void OpenTaskInWeb(INameModel task)
    {
        if (task?.Id == null)
            return;

        _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
    }
    #endregion

    #region ShowQuickView
    /// <summary>
    /// Opens the quick view that matches the record's type, unless the user keeps unsaved changes
    /// in an open panel.
    /// </summary>
    private void ShowQuickView(INameModel model)
    {
        if (model?.Id == null)
            return;

        if (!TryLeaveDirtyQuickView())
            return;

        // Customer and pick order records fall to the default case, which returns without opening
        // a panel and leaves the other panels as they are.
        switch (model.BusinessObjectType)
        {
            case BusinessObjectType.SaleOrder:
                SaleOrderQuickViewDetailedPanel.Show(model.Id);

                break;

            case BusinessObjectType.TransferOrder:
                TransferOrderQuickViewPanel.Show(model.Id);

                break;

            case BusinessObjectType.ShipOrder:
                ShipOrderQuickViewDetailedPanel.Show(model.Id);

                break;

            case BusinessObjectType.CustomerCredit:
                CustomerCreditQuickViewDetailedPanel.Show(model.Id);

                break;

            case BusinessObjectType.PurchaseOrder:
                PurchaseOrderQuickViewDetailedPanel.Show(model.Id);

                break;

            case BusinessObjectType.VendorCredit:
                VendorCreditQuickViewDetailedPanel.Show(model.Id);

                break;

            default:
                return;
        }

        // Runs only after a panel was opened, so that exactly one quick view stays visible.
        HideOtherQuickViewPanels(model.BusinessObjectType);
    }

    private bool TryLeaveDirtyQuickView()
    {
        // Finds the first visible panel that reports unsaved changes; panels that do not implement
        // IQuickViewUnsavedChanges never count as dirty.
        DetailedPanelViewModel dirty = QuickViewPanels()
            .Select(x => x.Panel)
            .FirstOrDefault(x => x is { IsVisiblePanel: true } && x is IQuickViewUnsavedChanges u && u.HasUnsavedChanges);
        if (dirty == null)
            return true;

        // Answering No returns false, so the caller opens nothing and the dirty panel keeps its
        // changes.
        MessageBoxResult result = _messageDialog.Show(Dictionary.m_QuickViewDiscardUnsavedChanges,
            OMS.Shared.Common.Enums.MessageType.Question,
            MessageBoxButton.YesNo);
        if (result != MessageBoxResult.Yes)
            return false;

        // On Yes the panel's data is cleared before it is hidden, so reopening it does not bring
        // back the discarded edits.
        dirty.ClearData();
        dirty.IsVisiblePanel = false;

        return true;
    }

    private void HideOtherQuickViewPanels(BusinessObjectType keepOpen)
    {
        // Every panel whose type differs from keepOpen is hidden; the panel that matches keeps its
        // visibility.
        foreach ((BusinessObjectType businessObjectType, DetailedPanelViewModel panel) in QuickViewPanels())
            if (businessObjectType != keepOpen)
                panel.IsVisiblePanel = false;
    }

    /// <summary>
    /// Lists the eight quick-view panels paired with their record types. Because it is an iterator,
    /// each call reads the current panel properties.
    /// </summary>
    private IEnumerable<(BusinessObjectType BusinessObjectType, DetailedPanelViewModel Panel)> QuickViewPanels()
    {
        yield return (BusinessObjectType.SaleOrder, SaleOrderQuickViewDetailedPanel);
        yield return (BusinessObjectType.TransferOrder, TransferOrderQuickViewPanel);
        yield return (BusinessObjectType.ShipOrder, ShipOrderQuickViewDetailedPanel);
        yield return (BusinessObjectType.CustomerCredit, CustomerCreditQuickViewDetailedPanel);
        yield return (BusinessObjectType.PurchaseOrder, PurchaseOrderQuickViewDetailedPanel);
        yield return (BusinessObjectType.VendorCredit, VendorCreditQuickViewDetailedPanel);
        yield return (BusinessObjectType.Customer, CustomerQuickViewDetailedPanel);
        yield return (BusinessObjectType.PickOrder, PickOrderQuickViewDetailedPanel);
    }

    /// <summary>
    /// Opens the customer quick view under the same unsaved-changes rule, then hides the other
    /// panels.
    /// </summary>
    private void ShowCustomerQuickView(long? customerId)
    {
        if (!customerId.HasValue)
            return;

        if (!TryLeaveDirtyQuickView())
            return;

        CustomerQuickViewDetailedPanel.Show(customerId.Value);

        HideOtherQuickViewPanels(BusinessObjectType.Customer);
    }

    #endregion

    #region AcceptPayment
    /// <summary>
    /// Opens bulk invoice payment for the selected rows, filling ViewParams with their invoice ids
    /// and, when known, the customer.
    /// </summary>
    private void AcceptPayment()
    {
        var customer = default(CustomerShortDto);
        List<ShipOrderScheduleListItemModel> selectedEntries = GetSelectedOrderModels();
        // First throws on an empty selection; CanAcceptPayment returns false in that case and
        // makes sure all rows share one customer, so the first row's customer stands for all.
        ShipOrderScheduleListItemModel model = selectedEntries
            .First();

        if (model.Customer != null &&
            model.Customer.Id != null)
        {
            customer = new CustomerShortDto
            {
                Id = model.Customer?.Id,
                Name = model.Customer?.Name
            };
        }

        List<long> invoiceIds = selectedEntries.Where(x => x.Invoice?.Id != null)
            .Select(x => x.Invoice.Id.Value)
            .Distinct()
            .ToList();

        // Invoice ids are de-duplicated, so two rows on one invoice add it once; the "Id" entry is
        // set only when the customer has an id.
        ViewParams["InputParameter"] = invoiceIds;
        if (customer != null)
            ViewParams["Id"] = customer;

        _navigationExplorer.ShowInvoiceBulkPayments();
    }

    private bool CanAcceptPayment()
    {
        List<ShipOrderScheduleListItemModel> selectedEntries = GetSelectedOrderModels();
        if (selectedEntries.Count == 0)
            return false;

        // The first row's customer id, possibly null, is the value every other row is compared
        // with.
        long? customerId = selectedEntries
            .First()
            .Customer?.Id;
        // Customers 4, 4 and null give false; rows that all have no customer give true.
        return selectedEntries.All(x => x.Customer?.Id == customerId);
    }
    #endregion

    #region CreateInvoice

    /// <summary>
    /// Asks for confirmation, creates invoices for the selected sale-order rows that have none,
    /// then refreshes those rows and their statuses. Returns true only when creation returned a
    /// response.
    /// </summary>
    private async Task<bool> CreateInvoice()
    {
        List<ShipOrderScheduleListItemModel> applicableModels = GetSelectedOrderModels();
        List<long?> applicablePickOrders = applicableModels
            .Select(TransformToSaleOrderModel())
            .FilterNull()
            .Select(x => x.SaleOrderPickId)
            .ToList();

        if (applicableModels.Count == 0)
            return false;

        // The confirmation handler receives the full selection, so the count in the question
        // includes rows that are filtered out later.
        ModelWithValidationResult<List<ShipOrderScheduleListItemModel>> result =
            await ConfirmationHost.FireInputWithParameter<List<ShipOrderScheduleListItemModel>, ModelWithValidationResult<List<ShipOrderScheduleListItemModel>>>(applicableModels);
        if (result == null)
            return false;

        // Stops when the confirmation result reports it was skipped or its Result is false.
        if (result.ModelWithConfirmationResult != null)
        {
            if (result.ModelWithConfirmationResult.Skipped)
                return false;

            if (!result.ModelWithConfirmationResult.Result)
                return false;
        }

        // The rows are read again and narrowed to sale-order rows without an invoice, and only
        // these are sent to be invoiced.
        applicableModels = GetApplicableSelectedEntries();

        if (applicableModels.Count == 0)
            return false;

        // Each row becomes a sale order source; its pick id is the row's ship order id.
        List<SourceInvoiceCreationResult> response =
            await _documentCreatorController.CreateInvoice(applicableModels.Select(TransformToSaleOrderModel()).ToList());
        if (response == null)
            return false;

        // The pick ids of the invoiced rows are passed to the refresh service.
        _refreshDataService.RefreshData(applicableModels.FilterNull(TransformToSaleOrderModel())
            .Select(x => x.SaleOrderPickId as long?)
            .ToByteArrayCollection());

        // Results are grouped by their Invoice value, and only groups whose key holds an invoice
        // id are kept.
        IEnumerable<List<SourceInvoiceCreationResult>> grouped = response.GroupBy(x => x.Invoice)
            .Where(x => x.Key?.Any(z => z.Id.HasValue) == true).Select(x => x.ToList());

        // From each group, the pick id of its first result with an invoice id is sent for a status
        // update.
        await _refreshDataService.UpdateStatuses(grouped
            .Select(x => x.FirstOrDefault(z => z.Invoice.Any(c => c.Id.HasValue)))
            .Where(x => x != null)
            .Select(x => x?.SaleOrderPick?.Id).FilterNull()
            .ToList());

        return true;
    }

    private bool CanCreateInvoice()
    {
        // Rows waiting for accounting integration are excluded, even when they have no invoice and
        // come from a sale order.
        return GetSelectedOrderModels().Any(x => x.Invoice?.Id == null &&
                                                 x.SourceOrder?.BusinessObjectType == BusinessObjectType.SaleOrder &&
                                                 x.ShipOrderStatus != ShipOrderStatus.WaitingForAccountingIntegration);
    }

    private bool CanLinkProject()
    {
        return HasApplicableShipOrders();
    }

    #endregion

    #region ResendShippedMessage

    /// <summary>
    /// Sends shipped messages again for the applicable ship orders, not to the customer, after a
    /// confirmation that also settles which rows to include.
    /// </summary>
    private async Task ResendShippedMessage()
    {
        CheckItemSerialsResultModel result = await ConfirmationHost.Fire<ResendShippedMessageInputModel, ModelWithValidationResult<CheckItemSerialsResultModel>>(new ResendShippedMessageInputModel
        {
            ShipOrderModels = GetApplicableShipOrderModels()
        });

        // A null result (cancelled) or an empty selection ends the action with nothing sent.
        List<ShipOrderScheduleListItemModel> filteredModelsByOption = FilteredModelsByOption(result);

        if (filteredModelsByOption is null || !filteredModelsByOption.Any())
            return;

        // Ship orders and their source types are passed as two lists in the same row order, so
        // index i in one matches index i in the other.
        await _shipOrdersController.ResendShippedMessage(filteredModelsByOption.Select(w => w.ShipOrder)
            .ToList(),
            filteredModelsByOption.Select(w => w.SourceOrder.BusinessObjectType)
                .ToList(),
            messageNeedsToSendToCustomer: false);
    }

    private bool CanResendShippedMessage()
    {
        return HasApplicableShipOrders();
    }
    #endregion

    #region Bulk action support

    /// <summary>
    /// Built on first use through the ConfirmationHost property.
    /// </summary>
    private ConfirmationHost _confirmationHost;
    /// <summary>
    /// Created on first use through the LastResponse property, starting from the rows held at that
    /// moment.
    /// </summary>
    private ListResponseCache<ShipOrderScheduleListItemModel> _lastResponse;

    /// <summary>
    /// True when the next bulk step was asked to be left out by a confirmation.
    /// </summary>
    public bool CancelNextAction { get; set; }

    /// <summary>
    /// The rows the list loaded last, kept for the bulk actions that change rows in place.
    /// </summary>
    private ListResponseCache<ShipOrderScheduleListItemModel> LastResponse =>
        _lastResponse ??= new ListResponseCache<ShipOrderScheduleListItemModel> { Data = Models };

    /// <summary>
    /// The confirmations the list's bulk actions ask: merging, creating invoices and sending
    /// shipped notices again.
    /// </summary>
    private ConfirmationHost ConfirmationHost => _confirmationHost ??= CreateConfirmationHost();

    /// <summary>
    /// Registers one handler per input/result type pair; FireInputWithParameter picks the handler
    /// by those types.
    /// </summary>
    private ConfirmationHost CreateConfirmationHost()
    {
        var host = new ConfirmationHost();
        // Merging three ids asks the merge question formatted with 3.
        host.RegisterInput<long[], ModelWithValidationResult<long[]>>(ids => Task.FromResult(new ModelWithValidationResult<long[]>
        {
            Model = ids,
            ModelWithConfirmationResult = Confirm(string.Format(Dictionary.m_AreYouSureMergeShipOrders, ids.Length))
        }));
        // The invoice question is formatted with the number of rows passed in.
        host.RegisterInput<List<ShipOrderScheduleListItemModel>, ModelWithValidationResult<List<ShipOrderScheduleListItemModel>>>(models => Task.FromResult(new ModelWithValidationResult<List<ShipOrderScheduleListItemModel>>
        {
            Model = models,
            ModelWithConfirmationResult = Confirm(string.Format(Dictionary.m_AreYouSureCreateInvoices, models.Count))
        }));
        // OrdersWithCompleteSerials is the whole list, so FilteredModelsByOption returns every row
        // whichever option is set.
        host.RegisterInput<ResendShippedMessageInputModel, ModelWithValidationResult<CheckItemSerialsResultModel>>(input => Task.FromResult(new ModelWithValidationResult<CheckItemSerialsResultModel>
        {
            // The rows carry no serial numbers of their own, so every order counts as complete.
            Model = new CheckItemSerialsResultModel
            {
                ShipOrderModels = input.ShipOrderModels,
                OrdersWithCompleteSerials = input.ShipOrderModels
            },
            ModelWithConfirmationResult = Confirm(string.Format(Dictionary.m_AreYouSureResendShippedMessage, input.ShipOrderModels.Count))
        }));
        return host;
    }

    private ConfirmationResult Confirm(string question)
    {
        // Confirmed is true only when the user answers Yes; No or closing the dialog gives false.
        return new ConfirmationResult
        {
            Confirmed = _messageDialog.Show(question, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes
        };
    }

    /// <summary>
    /// True when the rows to merge can be merged: orders of one customer shipping from one
    /// warehouse.
    /// </summary>
    private bool ValidateModelErrors()
    {
        // Looks only at the applicable rows planned for merging.
        var rows = GetApplicableShipOrderModels().Where(x => x.IsPlannedToMerge()).ToList();
        // A missing customer counts as a distinct value: customers 1, 1 and null give 2, so the
        // result is false. With no rows the result is true.
        return rows.Select(x => x.Customer?.Id).Distinct().Count() <= 1
               && rows.Select(x => x.WarehouseId).Distinct().Count() <= 1;
    }

    /// <summary>
    /// The ids of the ship orders of every row the list shows.
    /// </summary>
    private IList<long> GetAllOrders() =>
        Items.Where(x => x.IsShipOrderRow && x.Model?.ShipOrder?.Id != null).Select(x => x.Model.ShipOrder.Id.Value).ToList();

    /// <summary>
    /// Selects the row whose key ("Id": its ship order id) has the value given; nothing when no
    /// row has it.
    /// </summary>
    private void SelectEntryByKey(string key, string value)
    {
        // Only the "Id" key is handled; any other key, or an empty value, leaves the selection
        // unchanged.
        if (key != "Id" || string.IsNullOrEmpty(value))
        {
            return;
        }

        // Ship order ids are compared as strings, and the first matching row wins.
        var row = Items.FirstOrDefault(x => x.Model?.ShipOrder?.Id?.ToString() == value);
        if (row != null)
        {
            SelectedModel = row;
        }
    }

    /// <summary>
    /// The rows given with the facility (warehouse) each reserves in.
    /// </summary>
    private List<ReservationSourceWithOriginFacilityModel> GetReservationSourceWithFacilityModels(IList<ShipOrderScheduleListItemModel> models)
    {
        // Produces one model per row in the same order, with the row's warehouse id as the
        // facility.
        return models.Select(x => new ReservationSourceWithOriginFacilityModel { Source = x, OriginFacilityId = x.WarehouseId }).ToList();
    }

    /// <summary>
    /// The names of the warehouses with these ids the list knows, joined by commas.
    /// </summary>
    private string GetExistingWarehouseNames(IList<long> warehouseIds)
    {
        // Only warehouses present in the list's Warehouses collection are named; with ids [2, 9]
        // and only 2 known, the result is just that warehouse's name. A null collection gives an
        // empty string.
        return string.Join(", ", (Warehouses ?? new ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto>())
            .Where(x => x.Id.HasValue && warehouseIds.Contains(x.Id.Value))
            .Select(x => x.Name));
    }

    /// <summary>
    /// The units of measure with these ids; the list holds no unit names, so they are given by id.
    /// </summary>
    private string GetExistingMeasurementNames(IList<long> unitOfMeasureIds)
    {
        // Ids [3, 9] give "#3, #9".
        return string.Join(", ", unitOfMeasureIds.Select(x => $"#{x}"));
    }

    /// <summary>
    /// Runs a bulk request with the wait indicator; a failure is shown to the user.
    /// </summary>
    private async Task RequestVoid(Task request)
    {
        // The task was already created by the caller, so only its failure is caught here; any
        // exception other than cancellation becomes an error dialog, and cancellation propagates.
        Wait(true);
        try
        {
            await request;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _messageDialog.Show(ex.Message, MessageType.Error);
        }
        finally
        {
            // Runs on success, on failure and on cancellation, so the wait indicator is never left
            // on.
            Wait(false);
        }
    }

    /// <summary>
    /// Replaces the rows of the list with those the function makes of them.
    /// </summary>
    private void LoadData(Func<IEnumerable<ShipOrderScheduleListItemModel>, IEnumerable<ShipOrderScheduleListItemModel>> transform)
    {
        // The transform runs on the current models, and Items is then cleared and refilled from
        // the result.
        var rows = transform(Models).ToList();
        Items.Clear();
        Items.AddRange(MapSearchResults(rows));
    }

    /// <summary>
    /// Reloads the list in the background.
    /// </summary>
    private void Refresh() => RefreshData().Forget();

    /// <summary>
    /// Reads a row as the sale order source of its ship order; null for a row without one.
    /// </summary>
    private Func<ShipOrderScheduleListItemModel, ShipOrderSaleOrderSource> TransformToSaleOrderModel()
    {
        // A row without a ship order id maps to null, so callers drop it with FilterNull.
        // SaleOrderId is set only for sale-order sources.
        return x => x?.ShipOrder?.Id == null
            ? null
            : new ShipOrderSaleOrderSource
            {
                SaleOrderId = x.SourceOrder?.BusinessObjectType == BusinessObjectType.SaleOrder ? x.SourceOrder.Id : null,
                SaleOrderPickId = x.ShipOrder.Id,
                ShipOrderNumber = x.ShipOrder.Name
            };
    }

    /// <summary>
    /// The selected rows that invoices can still be made for.
    /// </summary>
    private List<ShipOrderScheduleListItemModel> GetApplicableSelectedEntries()
    {
        // The same rule as CanCreateInvoice, but without the accounting-integration status check.
        return GetSelectedOrderModels()
            .Where(x => x.Invoice?.Id == null && x.SourceOrder?.BusinessObjectType == BusinessObjectType.SaleOrder)
            .ToList();
    }

    /// <summary>
    /// The rows the shipped notice goes out for again, after the serial check: all of them, or
    /// only those with complete serial numbers; null when the check was cancelled.
    /// </summary>
    private List<ShipOrderScheduleListItemModel> FilteredModelsByOption(CheckItemSerialsResultModel result)
    {
        if (result == null)
        {
            return null;
        }

        // The flag chooses between the complete-serials list and the full list; a copy is returned
        // either way.
        return (result.OnlyOrdersWithCompleteSerials ? result.OrdersWithCompleteSerials : result.ShipOrderModels).ToList();
    }

    #endregion
}
