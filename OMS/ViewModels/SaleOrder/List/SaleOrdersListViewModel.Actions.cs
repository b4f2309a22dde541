/*
 * Handles the commands of the sale order list screen: locking and merging orders, copying an order
 * to another customer, shipping, printing, Excel export and import, read flags, quick-view panels,
 * the hold card, and filling row restrictions and profit-and-loss figures as rows load. Most bulk
 * commands take their rows from GetSelectedItems, which uses the checked rows or, when none is
 * checked, the focused row. Commands that change server data check CheckBusy first, set IsBusy
 * while they run, and call RefreshData once the server has confirmed the change. Work that can
 * finish late is tied to the request that started it: hold detail loads compare against
 * _holdDetailOrderId, and restriction loads compare against _restrictionsGeneration. Dialog
 * settings are put into ViewParams before the dialog is shown.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Providers.UserTask;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.User;
using OMS.Helpers;
using OMS.Managers;
using OMS.Models.Shared;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Models;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UserControls;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Dialogs.Models;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.SaleOrder.List.UpdateSaleOrderItemsStatus;
using OMS.ViewModels.SaleOrder.List.UpdateSaleOrderItemsStatus.Models;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.Warehouse;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using ZXing.Common;
using Microsoft.Win32;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.Filters;
using OMS.Models.Shared.Filter.Customer;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.SaleOrder.List;

public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>,
    IListViewModelWithStatuses
{
    /// <summary>
    /// Class-wide NLog logger; in this file only LockOrder writes to it, when an unexpected
    /// exception occurs and just before the generic error is shown.
    /// </summary>
    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Reloads the whole list without awaiting it; Forget lets this synchronous method return at
    /// once.
    /// </summary>
    private void UpdateSaleOrder(long? saleOrderId)
    {
        RefreshData().Forget();
    }

    /// <summary>
    /// Shipping is allowed on the Sales Orders and Sale Orders Preview buckets, and on the Unpicked
    /// tab whatever the bucket; every other view disables it.
    /// </summary>
    private bool CanShip()
    {
        // Sales Orders tab
        if (SelectedBucket == SaleOrderBucket.SalesOrders ||
            SelectedBucket == SaleOrderBucket.SaleOrdersPreview ||
            // Unpicked tab
            SelectedTab == SaleOrderListTab.Unpicked)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Enabled only when at least one row is checked; a focused row that is not checked does not
    /// enable it, even though PrintSaleOrders would fall back to that row.
    /// </summary>
    private bool CanPrintReport(BaseChildControl window)
    {
        return Items.Any(x => x.Selected);
    }

    private async Task CustomerAccountVerification()
    {
        // Verifies the focused row and keeps the default refreshData of true, so the list reloads
        // after the dialog.
        await CustomerAccountVerificationInternal(SelectedModel);
    }

    private async Task<bool> CustomerAccountVerificationInternal(SaleOrderListItemViewModel selectedModel, bool refreshData = true)
    {
        // The account verification dialog decides the outcome; bulk callers pass refreshData
        // false so the list is reloaded once at the end, not once per order.
        return await ShowSelectedOrderAdminVerificationDialog(selectedModel, refreshData);
    }

    private void ShowCustomerQuickView()
    {
        if (SelectedModel?.CustomerId == null)
        {
            return;
        }

        // Only one quick-view panel is shown at a time: opening the customer panel hides the sale
        // order and purchase order panels.
        CustomerQuickViewDetailedPanel.Show(SelectedModel.CustomerId);
        SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
    }

    /// <summary>
    /// Fetches the hold detail for one order and stores it only if the hold card still shows that
    /// order. The finally block clears the loading flag and sets the error flag whenever HoldDetail
    /// is null at that point; this also covers a failed call, whose exception still propagates.
    /// </summary>
    private async Task LoadHoldDetail(long id)
    {
        try
        {
            var detail = await _saleOrderService.LoadHoldDetail(id);

            // Ignore the response if the user moved to another order while it was loading.
            if (_holdDetailOrderId != id)
            {
                return;
            }

            HoldDetail = detail;
        }
        finally
        {
            // Checked again by id, so that a slow response for an earlier order cannot clear the
            // loading or error state of the order now on the card.
            if (_holdDetailOrderId == id)
            {
                HoldDetailError = HoldDetail is null;
                HoldDetailLoading = false;
            }
        }
    }

    private async Task OverrideFromHold()
    {
        // Works on the order the hold card is showing, not on the focused row; with no card order
        // nothing happens.
        if (_holdDetailOrderId is not { } id)
        {
            return;
        }

        // The order must still be among the loaded rows; if a refresh has removed it, the override
        // is skipped.
        var item = Items?.FirstOrDefault(x => x.Id == id);
        if (item is null)
        {
            return;
        }

        var verified = await CustomerAccountVerificationInternal(item);

        // Ignore a result that landed after the user switched to another order mid-dialog.
        if (verified && _holdDetailOrderId == id)
        {
            // Reloads the card so it shows the order's state after verification.
            await LoadHoldDetail(id);
        }
    }

    private async Task LockOrder()
    {
        // Unsaved rows, where Id is null or not positive, are ignored. The pattern binds model, so
        // later reads after the awaits use this row even if the focus moves.
        if (SelectedModel is not { Id: > 0 } model)
        {
            return;
        }

        if (CheckBusy())
        {
            return;
        }

        // IsBusy is set before the reason prompt, so no other action can start while the modal is
        // open; returning on cancel still runs finally and clears it.
        IsBusy = true;
        try
        {
            // A row whose primary restriction is the order lock is unlocked; any other row is
            // locked first.
            var isLocked = model.IsOrderLockedRow;
            string reason = null;
            if (!isLocked)
            {
                // The prompt title and button use the row's own lock action label.
                reason = await PromptOrderLockReason(model.OrderLockActionLabel);
                if (reason is null)
                {
                    return; // modal cancelled
                }
            }

            // Before processing the whole order is locked; after that only its shipping. Clearing
            // the flags lifts the lock.
            var response = await _orderLockService.ApplyOrderLock(new LockOrderRequest
            {
                SaleOrderId = model.Id.Value,
                CustomerId = model.CustomerId,
                LockFlags = isLocked
                    ? OrderLockFlags.None
                    : model.Status.IsNotProcessed() ? OrderLockFlags.OrderEntry : OrderLockFlags.Shipping,
                Reason = reason,
                AppliedByUserId = _securityManager?.CurrentUser?.Id
            });

            // A null response counts as failure, and a blank server message is replaced by the
            // generic HTTP error text.
            if (response?.Success != true)
            {
                var safeMessage = string.IsNullOrWhiteSpace(response?.Message)
                    ? Resources.Dictionary.m_GlogalHttpErrorMessage
                    : response.Message;

                _messageDialog.Show(safeMessage, MessageType.Error, MessageBoxButton.OK);
                return;
            }

            // The lock state of a row comes from its restrictions, so the list is reloaded after
            // the server confirms.
            await RefreshData();
        }
        catch (OperationCanceledException)
        {
            // A cancelled request is reported as a timeout. This catch must stay ahead of the
            // general Exception catch, which would otherwise handle it.
            _messageDialog.Show(Resources.Dictionary.m_RequestWasRejectedByTimeout, MessageType.Error, MessageBoxButton.OK);
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            _messageDialog.Show(Resources.Dictionary.m_GlogalHttpErrorMessage, MessageType.Error, MessageBoxButton.OK);
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Reason prompt shared by LockOrder and Merge: the reason is required and limited to 500
    /// characters. Returns null when the dialog is cancelled or gives no result; otherwise it
    /// returns the entered text, with a null value turned into an empty string, so callers can tell
    /// a cancel apart from an empty answer.
    /// </summary>
    private async Task<string> PromptOrderLockReason(string actionLabel)
    {
        // The init model is put into ViewParams before the dialog is created and shown.
        ViewParams["InputParameter"] = new ActionReasonDialogInitModel
        {
            ReasonMaxLength = 500,
            IsReasonIsRequired = true
        };

        var materialActionDialogControl = new DialogControl<CloseParameter<string>>(typeof(ActionReasonDialogControl));
        var closeInfo = await materialActionDialogControl.ShowDialog(new ActionReasonInitModel
        {
            Title = actionLabel,
            ButtonName = actionLabel
        });

        return closeInfo is null || closeInfo.IsCancel
            ? null
            : closeInfo.Value ?? string.Empty;
    }

    /// <summary>
    /// Always enabled; the check for a selected row happens inside CopySaleOrder, which warns when
    /// there is none.
    /// </summary>
    private bool CanCopySaleOrder() => true;

    private async Task CopySaleOrder()
    {
        if (SelectedModel is null)
        {
            _sendNotificationManager.Warning(Resources.Dictionary.m_SelectSaleOrder);
            return;
        }

        // Uses the reason dialog as a one-field input for the destination customer number, limited
        // to 50 characters.
        ViewParams["InputParameter"] = new ActionReasonDialogInitModel
        {
            ReasonLabel = Resources.Dictionary.c_DestinationCustomerNumber,
            ReasonMaxLength = 50,
            IsReasonIsRequired = true
        };

        var materialActionDialogControl = new DialogControl<CloseParameter<string>>(typeof(ActionReasonDialogControl));
        var customerNumberDialogResult = await materialActionDialogControl.ShowDialog(new ActionReasonInitModel
        {
            Title = Resources.Dictionary.m_CopyOrder,
            ButtonName = Resources.Dictionary.m_CopyOrder
        });

        if (customerNumberDialogResult == null || customerNumberDialogResult.IsCancel)
        {
            return;
        }

        // The busy check comes after the dialog, so cancelling the dialog never touches IsBusy.
        if (CheckBusy())
        {
            return;
        }

        IsBusy = true;
        try
        {
            var customerNumber = customerNumberDialogResult.Value
                ?? string.Empty;

            // Every non-digit character is stripped from the entered number. For example,
            // "C-0123 " becomes "0123".
            var customerNumberFilter = new string(customerNumber.Where(char.IsDigit).ToArray());

            if (string.IsNullOrWhiteSpace(customerNumberFilter) == true)
            {
                _sendNotificationManager.Warning(Resources.Dictionary.m_SpecifyCustomerNumber);

                return;
            }

            // Searches customers with the digits as the name filter and asks for one result (skip
            // 0, take 1), only to confirm that a match exists. The copy request then carries the
            // digit string, not the id of the customer found.
            var foundedCustomers = await _customerService.Search(new CustomerFilter { Name = customerNumberFilter }, 0, 1);
            var foundedCustomer = foundedCustomers.FirstOrDefault();

            if (foundedCustomer == null)
            {
                _sendNotificationManager.Warning(Resources.Dictionary.m_CustomerWasNotFound);

                return;
            }

            var response = await _saleOrderService.CopySaleOrder(new(customerNumberFilter, SelectedModel.Id.Value));

            // The list is reloaded before the response is checked, so it refreshes after a failed
            // copy too.
            await RefreshData();

            if (response?.IsSuccess != true)
            {
                _sendNotificationManager.Error(response?.ErrorMessage);
                return;
            }

            // With SaleOrderNumber "1045" the title is c_Order, then "1045", then c_Created,
            // joined by spaces; with a blank number the generic success text is used.
            var title = !string.IsNullOrWhiteSpace(response.Result?.SaleOrderNumber)
                ? $"{Resources.Dictionary.c_Order} {response.Result.SaleOrderNumber} {Resources.Dictionary.c_Created}"
                : Resources.Dictionary.m_SaleOrderWasSuccessfulyCreated;

            // When the server sets ShowPrint, the notification gets an action that prints the new
            // order by its SaleOrderId; otherwise no action is attached.
            var action = response.Result?.ShowPrint == true
                ? new Action(async () => await _saleOrderPrintService.PrintReport(null,
                                                                                  new List<long> { response.Result.SaleOrderId },
                                                                                  false))
                : null;

            _sendNotificationManager.Info(title, response.Result?.SaleOrderNumber, action);
        }
        catch (OperationCanceledException)
        {
            // Only cancellation is handled here; any other exception leaves the method after
            // finally has cleared IsBusy.
            _sendNotificationManager.Warning(Resources.Dictionary.m_RequestWasRejectedByTimeout);
        }
        finally
        {
            IsBusy = false;
        }
    }

    private void OpenPurchaseOrder(INameModel model)
    {
        if (model?.Id.HasValue != true)
        {
            return;
        }

        // Only users with the PurchaseOrderView role may open it; a missing user or role list is
        // treated as no access.
        if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.PurchaseOrderView) == true)
        {
            PurchaseOrderQuickViewDetailedPanel.Show(model.Id.Value);
            return;
        }

        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
    }

    /// <summary>
    /// Brand, category and label columns appear only in extended search, and only when the matching
    /// feature is turned on.
    /// </summary>
    private bool ShowBrandColumn() => IsExtendedSearch && UseBrands;

    private bool ShowCategoryColumn() => IsExtendedSearch && UseCategories;

    private bool ShowRequestLabelColumn()
    {
        // Two cases count as printed: the New bucket filtered to Printed status, or the Printed
        // tab when buckets are hidden. && binds tighter than ||, so each case is evaluated as a
        // whole.
        var isPrinted = SelectedBucket == SaleOrderBucket.New && SelectedStatus == SaleOrderStatus.Printed ||
                        !ShowBuckets && SelectedTab == SaleOrderListTab.Printed;

        return UseLabels && isPrinted;
    }

    private bool ShowLabelColumn() => IsExtendedSearch && UseLabels;


    private async Task<bool> ContextMenuOpening(bool param)
    {
        // The row is captured before the await, so the count is written to the row that was
        // focused when the call started.
        var selectedModel = SelectedModel;

        // Always returns true once the count is loaded.
        int userTasksCount = await _userTaskProvider.LoadUserTasksCount(SelectedModel.Id.Value, Models.Shared.Enums.UserTask.UserTaskEntityType.SaleOrders);

        selectedModel.UserTasksCount = userTasksCount;


        return true;
    }

    private bool ShowExtendedColumns() => IsExtendedSearch;

    // Only the visible rows are requested; a response that arrives after _restrictionsGeneration
    // has changed is dropped so it cannot stamp stale rows.
    private async Task LoadingItemsRestrictions()
    {
        var generation = _restrictionsGeneration;

        // Takes the current page by Filter.Skip and Filter.Take; for example, Skip 50 and Take 25
        // covers rows 50 to 74. Rows without an id are removed after paging, so a page can give
        // fewer ids than Take.
        var pageRows = Items
            .Skip((int)Filter.Skip)
            .Take((int)Filter.Take)
            .Where(static x => x.Id.HasValue)
            .ToList();

        if (pageRows.Count is 0)
        {
            return;
        }

        var restrictions = await _saleOrderService.LoadRestrictions(pageRows.Select(static x => x.Id.Value).ToList());

        // A null or empty response leaves the existing RestrictionInfo of the rows as it is.
        if (generation != _restrictionsGeneration || restrictions is null or { Count: 0 })
        {
            return;
        }

        // Duplicate rows share an id; the first occurrence per id receives the restriction info.
        var byId = pageRows
            .GroupBy(static x => x.Id.Value)
            .ToDictionary(static x => x.Key, static x => x.First());

        foreach (var restriction in restrictions)
        {
            // Restrictions for ids that are not on this page are ignored.
            if (byId.TryGetValue(restriction.SaleOrderId, out var item))
            {
                item.RestrictionInfo = restriction.RestrictionInfo;
            }
        }
    }

    /// <summary>
    /// Fills profit-and-loss summaries only for rows that have none, so rows already loaded are not
    /// requested again.
    /// </summary>
    private async Task LoadingItemsProfitAndLoss()
    {
        if (!ShowCOGAndNet)
        {
            return;
        }

        try
        {
            // The flag is set inside try, so finally clears it even if the request fails.
            IsLoadingItemsProfitAndLoss = true;

            var ids = Items.Where(x => x.ProfitAndLossSummary == null && x.Id != null).Select(x => x.Id.Value).ToList();
            var profitAndLossSummaries = await _saleOrderService.LoadProfitAndLossSummary(ids);

            // The row set is computed again after the await, so rows that received a summary in
            // the meantime are skipped.
            var items = Items.Where(x => x.ProfitAndLossSummary == null && x.Id != null).ToList();

            foreach (var item in items)
            {
                // Pairs rows with summaries by SaleOrderId through a linear search; a row with no
                // match keeps a null summary and is requested again on the next call.
                item.ProfitAndLossSummary = profitAndLossSummaries.FirstOrDefault(x => x.SaleOrderId == item.Id);
            }
        }
        finally
        {
            IsLoadingItemsProfitAndLoss = false;
        }
    }

    /// <summary>
    /// Loads the footer totals for the whole Filter, not only the visible page.
    /// </summary>
    private async Task LoadingProfitAndLossTotal()
    {
        if (!ShowCOGAndNet)
        {
            return;
        }

        // While a load is running, a new call only sets NeedUpdateProfitAndLossTotal and returns.
        if (IsLoadingProfitAndLossTotal)
        {
            NeedUpdateProfitAndLossTotal = true;
            return;
        }

        try
        {
            IsLoadingProfitAndLossTotal = true;

            // Totals are set to zero before the request, so old figures are not shown while the
            // new ones load.
            TotalCOGS = decimal.Zero;
            TotalNetValue = decimal.Zero;
            TotalNetPercent = decimal.Zero;

            var res = await _saleOrderService.LoadProfitAndLossTotal(Filter);

            TotalCOGS = res.TotalCOGS;
            TotalNetValue = res.TotalNetValue;
            TotalNetPercent = res.TotalNetPercent;

            if (NeedUpdateProfitAndLossTotal)
            {
                NeedUpdateProfitAndLossTotal = false;

                await LoadingProfitAndLossTotal();
            }
        }
        finally
        {
            // Both flags are cleared whether the load succeeded or failed.
            IsLoadingProfitAndLossTotal = false;
            NeedUpdateProfitAndLossTotal = false;
        }
    }

    private void UpdateOrderItemsStatus()
    {
        var list = GetSelectedItems();

        // GetSelectedItems already falls back to the focused row, so this warning appears only
        // when there is neither a checked row nor a focused row.
        if (list.Count == 0)
        {
            _messageDialog.Show("At least one Sale Order must be selected.", MessageType.Warning);

            return;
        }

        var ids = list.Select(static x => x.Id.Value).ToList();

        // The panel receives only the order ids, not the row objects.
        UpdateSaleOrderItemsStatusPanelViewModel.Show(new UpdateSaleOrderItemsStatusPanelModel { SaleOrderIds = ids });
    }

    private void ViewItems()
    {
        var list = GetSelectedItems();

        if (list.Count == 0)
        {
            _messageDialog.Show("At least one Sale Order must be selected.", MessageType.Warning);

            return;
        }

        var ids = list.Select(static x => x.Id.Value).ToList();

        // Opens the items panel for every selected order at once.
        SaleOrderListViewItemsPanelViewModel.Show(new OMS.ViewModels.Orders.ViewItemsPanel.Models.OrderListViewItemsPanelModel { SaleOrderIds = ids });
    }

    /// <summary>
    /// With buckets hidden, only the Unpicked tab allows it; with buckets shown, only the Editing
    /// and OutsideFulfillment buckets do.
    /// </summary>
    private bool CanViewItems()
    {
        if (!ShowBuckets)
        {
            return SelectedTab == SaleOrderListTab.Unpicked;
        }

        return SelectedBucket is SaleOrderBucket.Editing or SaleOrderBucket.OutsideFulfillment;
    }

    private bool CanBulkDeleteOrders()
    {
        // Always enabled.
        return true;
    }

    private bool HasSelectedItems()
    {
        // A null or empty list returns false, even if SelectedModel still points at a row.
        if (Items == null || Items.Count == 0)
        {
            return false;
        }

        if (Items.Count(x => x.Selected) > 0)
        {
            return true;
        }

        // With no checked rows, the focused row satisfies the selection requirement.
        return SelectedModel != null;
    }

    // Checked rows, or the focused row when the checkbox column is off (single-select list).
    private List<SaleOrderListItemViewModel> GetSelectedItems()
    {
        // Builds a new list on each call, so callers can filter it freely; a null or empty Items
        // gives an empty list rather than the focused row.
        if (Items == null || Items.Count == 0)
        {
            return [];
        }

        var list = Items.Where(static x => x.Selected).ToList();

        // The focused row is added only when nothing is checked; once any row is checked, a
        // focused row that is not checked is left out.
        if (list.Count == 0 && SelectedModel != null)
        {
            list.Add(SelectedModel);
        }

        return list;
    }

    private async Task Schedule()
    {
        // Rows without an id are dropped; with no ids left the panel is not opened.
        var ids = GetSelectedItems().Where(static x => x.Id.HasValue).Select(static x => x.Id.Value).ToList();

        if (ids.Count == 0)
        {
            return;
        }

        // The schedule panel plans ship orders, so the ship orders of the selected sale orders
        // are loaded and handed to it.
        var shipOrders = await _shippingScheduleService.LoadBySaleOrderIds(ids);

        ScheduleOrderDetailedPanel.Show(shipOrders);
    }

    private async Task Merge()
    {
        var ids = GetSelectedItems().Where(static x => x.Id.HasValue).Select(static x => x.Id.Value).ToList();

        // A single non-positive id cancels the whole merge instead of being filtered out.
        if (ids.Count == 0 || ids.Any(static x => x <= 0))
        {
            return;
        }

        if (CheckBusy())
        {
            return;
        }

        // Uses the same required reason prompt as locking, with the merge label as title and
        // button text.
        var reason = await PromptOrderLockReason(Resources.Dictionary.l_mergeOrders);

        // A null reason means the modal was cancelled.
        if (reason is null)
        {
            return;
        }

        // IsBusy is set only after a reason is given, so cancelling the prompt needs no reset.
        IsBusy = true;

        try
        {
            var response = await _saleOrderService.Merge(ids, reason);

            if (response?.IsSuccess != true)
            {
                _sendNotificationManager.Error(response?.ErrorMessage);

                return;
            }

            // The list reloads only after a successful merge.
            await RefreshData();

            _sendNotificationManager.Success(Resources.Dictionary.m_SaleOrdersMerged);
        }
        catch (Exception ex)
        {
            // Any exception, including a timeout, is shown as its own message.
            _sendNotificationManager.Error(ex.Message);
        }
        finally
        {
            IsBusy = false;
        }
    }

    private async Task ExportItemBarcodes()
    {
        var items = GetSelectedItems();

        if (items.Count == 0)
        {
            _sendNotificationManager.Warning(message: Resources.Dictionary.m_AtLeastOneSaleOrderMustBeSelected);

            return;
        }

        // The suggested file name contains the local date in yyyy-MM-dd format.
        var sfd = new SaveFileDialog
        {
            FileName = $"Sale_Orders_Item_Barcodes_{DateTime.Now:yyyy-MM-dd}.xlsx",
            Filter = "XLSX|*.xlsx"
        };

        if (sfd.ShowDialog() != true)
        {
            return;
        }

        // The busy check comes after the save dialog, so a cancelled save dialog leaves busy state
        // untouched.
        if (CheckBusy())
        {
            return;
        }

        ShowBusyIndicator(Resources.Dictionary.DefaultLoadingMessage);

        try
        {
            // The report receives both the current filter and the ids of the selected orders.
            var request = new SaleOrderReportFilter
            {
                ObjectFilter = Filter,
                SelectedIds = items.Select(x => x.Id.Value).ToList(),
                ReportType = ReportExportType.Excel,
            };

            // await using disposes the report stream after it has been copied to disk.
            await using var stream = await _saleOrderReportService.BuildSaleOrderBarcodesExcelReport(request);
            await SaveReportFile(stream, sfd.FileName);
        }
        catch (Exception ex)
        {
            _sendNotificationManager.Error(ex.Message ?? Resources.Dictionary.m_GlogalHttpErrorMessage);

            // Returning from catch skips the success notification; finally still closes the
            // indicator.
            return;
        }
        finally
        {
            CloseBusyIndicator();
        }

        // The notification action opens the file's folder when clicked.
        _sendNotificationManager.Info(Resources.Dictionary.m_ItemsBarcodesFileSaved, Path.GetFileName(sfd.FileName), () => ShowFileLocation(sfd.FileName));
    }

    // The file may have been moved after the notification was shown, so it is checked when the
    // user clicks.
    private void ShowFileLocation(string fileName)
    {
        try
        {
            // The file is checked only when the user clicks, because it may have been moved or
            // deleted after the notification appeared.
            if (File.Exists(fileName))
            {
                _dialogHelper.OpenFolder(fileName, true);
            }
            else
            {
                _sendNotificationManager.Error(Resources.Dictionary.m_FileIsNotAvailable);
            }
        }
        catch (Exception ex)
        {
            _sendNotificationManager.Error(ex.Message);
        }
    }

    private static async Task SaveReportFile(Stream stream, string fileName)
    {
        // The returned stream may be positioned at its end after being written; rewinding ensures
        // the whole workbook is copied.
        if (stream.CanSeek)
        {
            stream.Seek(0, SeekOrigin.Begin);
        }

        // File.Create replaces any existing file at the chosen path.
        await using var fileStream = File.Create(fileName);
        await stream.CopyToAsync(fileStream);
    }

    private async Task SaveSaleOrdersExcelReport() => await SaveSaleOrdersExcelReportInternal(false);

    private async Task SaveSaleOrdersExcelReportWithItems() => await SaveSaleOrdersExcelReportInternal(true);

    private async Task UploadFile()
    {
        // The sheet is parsed against the sale order import template; the rows then go to the
        // bulk save dialog, which creates the orders.
        var modelResult = await _excelHelper.UploadFile<SaleOrderInfo>(ExcelUploadObjectType.SaleOrder);

        if (modelResult?.Result is null)
        {
            return;
        }

        // The parsed rows and a new Guid are passed to the bulk save dialog through ViewParams.
        ViewParams["InputModel"] = modelResult.Result;
        ViewParams["InputParameter"] = Guid.NewGuid();

        _navigationExplorer.ShowBulkSaveSaleOrdersDialog();

        // The list is reloaded once the dialog call returns.
        await RefreshData();
    }

    /// <summary>
    /// Exports the list for the current Filter rather than the checked rows. showItems adds item
    /// lines, and the COG and net columns follow the screen's ShowCOGAndNet setting. The save
    /// dialog, busy indicator and notification work as in ExportItemBarcodes.
    /// </summary>
    private async Task SaveSaleOrdersExcelReportInternal(bool showItems)
    {
        var sfd = new SaveFileDialog
        {
            FileName = $"Sale_Orders_{DateTime.Now:yyyy-MM-dd}.xlsx",
            Filter = "XLSX|*.xlsx"
        };

        if (sfd.ShowDialog() != true)
        {
            return;
        }

        if (CheckBusy())
        {
            return;
        }

        ShowBusyIndicator(Resources.Dictionary.DefaultLoadingMessage);

        try
        {
            var request = new SaleOrderReportFilter
            {
                ObjectFilter = Filter,
                ShowItems = showItems,
                ShowCOGAndNet = ShowCOGAndNet,
                ReportType = ReportExportType.Excel,
            };

            await using var stream = await _saleOrderReportService.CreateSaleOrderListExcelReport(request);
            await SaveReportFile(stream, sfd.FileName);
        }
        catch (Exception ex)
        {
            _sendNotificationManager.Error(ex.Message ?? Resources.Dictionary.m_GlogalHttpErrorMessage);

            return;
        }
        finally
        {
            CloseBusyIndicator();
        }

        _sendNotificationManager.Info(Resources.Dictionary.m_SaleOrdersExcelFileSaved, Path.GetFileName(sfd.FileName), () => ShowFileLocation(sfd.FileName));
    }

    /// <summary>
    /// Paged search for the warehouse picker: Skip 0 replaces the collection and later pages are
    /// appended. Returns true when this page had any results.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var res = await _warehouseService.Search(filter.GetNameFilter(), ExcludeWarehouseTypeStores, false, true);

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(res);
        }
        else
        {
            Warehouses.AddRange(res);
        }

        return res.Any();
    }

    private async Task<bool> SearchUsersByName(SearchFilterModel filter)
    {
        var nameFilter = filter.GetNameFilter();

        var request = new UserFilter
        {
            Name = nameFilter.Name,
            Skip = nameFilter.Skip,
            Take = nameFilter.Take,
        };

        // For users with the Customer role, the search is limited to their own warehouse when one
        // is set.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.Customer))
        {
            var warehouseId = _securityManager.CurrentUser?.WarehouseId;

            if (warehouseId.HasValue)
            {
                request.WarehouseId = warehouseId.Value;
            }
        }

        var res = await _userService.Search(request);
        // The result is turned into an array once, so it is not enumerated twice, once for the
        // collection and once for Any.
        var resArray = res as UserModel[] ?? res.ToArray();

        // Skip 0 starts a new result list; later pages are appended to Users.
        if (filter.Skip == 0)
        {
            Users = new ObservableRangeCollection<UserModel>(resArray);
        }
        else
        {
            Users.AddRange(resArray);
        }

        return resArray.Any();
    }

    /// <summary>
    /// Panel save handlers reload the list without awaiting it.
    /// </summary>
    private void SaleOrderListViewItemsPanelViewModel_Saved(object sender, EventArgs e)
    {
        RefreshData().Forget();
    }

    private void UpdateSaleOrderItemsStatusPanelViewModel_Saved(object sender, EventArgs e)
    {
        RefreshData().Forget();
    }

    private async Task MarkAsUnRead()
    {
        var items = GetSelectedItems();

        if (items.Count == 0)
        {
            _sendNotificationManager.Warning(message: Resources.Dictionary.m_AtLeastOneSaleOrderMustBeSelected);

            return;
        }

        // The ids are taken before the busy check; nothing is sent while another action is
        // running.
        var ids = items.Select(static x => x.Id.Value).ToList();

        if (CheckBusy())
        {
            return;
        }

        IsBusy = true;

        var response = await _saleOrderService.MarkAsUnRead(ids);

        // On failure IsBusy is cleared by hand before the error is shown, and the list is not
        // reloaded.
        if (!response)
        {
            IsBusy = false;

            _sendNotificationManager.Error(Resources.Dictionary.m_GlogalHttpErrorMessage);

            return;
        }

        await RefreshData();

        // IsBusy is cleared only after the reload has finished.
        IsBusy = false;
    }

    private async Task MarkAsRead()
    {
        var items = GetSelectedItems();

        if (items.Count == 0)
        {
            _sendNotificationManager.Warning(message: Resources.Dictionary.m_AtLeastOneSaleOrderMustBeSelected);

            return;
        }

        var ids = items.Select(static x => x.Id.Value).ToList();

        if (CheckBusy())
        {
            return;
        }

        IsBusy = true;

        // Same flow as MarkAsUnRead: failure clears IsBusy and shows the generic error, success
        // reloads the list and then clears IsBusy.
        var response = await _saleOrderService.MarkAsRead(ids);

        if (!response)
        {
            IsBusy = false;

            _sendNotificationManager.Error(Resources.Dictionary.m_GlogalHttpErrorMessage);

            return;
        }

        await RefreshData();

        IsBusy = false;
    }

    private async Task<bool> ResolveDepositBlockedOrders(IList<SaleOrderProcessingRestrictionsDto> depositBlocked, IList<SaleOrderListItemViewModel> selectedItems)
    {
        // The deposit prompt and the single admin override for the whole group are handled by the
        // account verification; true means processing goes ahead.
        return await CustomerAccountVerification(depositBlocked, selectedItems);
    }

    /// <summary>
    /// Returns null on success or an error text otherwise, so a caller can collect failures per
    /// order. Only the deposit is overridden (OverrideHold false), for the deposit's remaining
    /// amount, using the admin details from the given authorization. A missing CustomerId is sent
    /// as 0.
    /// </summary>
    private async Task<string> OverrideBulkDepositAsync(SaleOrderProcessingRestrictionsDto order, SaleOrderProcessingRestrictionDto deposit, HoldedOrderAdminOverrideInfoDto authorization)
    {
        try
        {
            var response = await _saleOrderService.Override(new HoldedOrderAdminOverrideInfoDto
            {
                Id = order.SaleOrderId,
                Total = order.OrderTotal,
                CustomerId = order.CustomerId ?? 0,
                AdminUserId = authorization.AdminUserId,
                AdminLogin = authorization.AdminLogin,
                AdminPassword = authorization.AdminPassword,
                Reason = authorization.Reason,
                OverrideHold = false,
                OverrideDeposit = true,
                DepositAmount = deposit.RemainingAmount
            });

            // Only an actual deposit clearance counts as success.
            if (response?.DepositOverridden == true)
            {
                return null;
            }

            return string.IsNullOrWhiteSpace(response?.Message) ? Resources.Dictionary.m_GlogalHttpErrorMessage : response.Message;
        }
        catch (RequestException)
        {
            // Only RequestException becomes the generic message; other exceptions propagate to the
            // caller.
            return Resources.Dictionary.m_GlogalHttpErrorMessage;
        }
    }

    /// <summary>
    /// A blank order number falls back to l_orderIdFallbackFormat filled with the id; for example,
    /// id 42 is formatted into that text.
    /// </summary>
    private string GetBulkOrderName(string saleOrderNumber, long saleOrderId)
        => !string.IsNullOrWhiteSpace(saleOrderNumber)
            ? saleOrderNumber
            : string.Format(Resources.Dictionary.l_orderIdFallbackFormat, saleOrderId);

    // An action that is still running keeps a second one from starting.
    private bool CheckBusy() => IsBusy;

    private void ShowBusyIndicator(string message)
    {
        // The message is set before the wait state is turned on, and CloseBusyIndicator undoes
        // both in reverse order.
        SetProgressMessage(message);
        Wait(true);
    }

    private void CloseBusyIndicator()
    {
        Wait(false);
        SetProgressMessage(null);
    }

    private void ShowQuickView()
    {
        if (SelectedModel?.Id == null)
        {
            return;
        }

        // Opening the sale order quick view hides the customer and purchase order panels.
        SaleOrderQuickViewDetailedPanel.Show(SelectedModel.Id);
        CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
        PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
    }

    // Opens the hold card for the row and loads its detail; a response for an order the user
    // has since left is dropped by LoadHoldDetail.
    private void ShowHoldDetail(SaleOrderListItemViewModel model)
    {
        if (model?.Id is not { } id)
        {
            return;
        }

        // The id is stored first so LoadHoldDetail can compare against it. The previous detail and
        // error are cleared so the card does not show the last order's data while this one loads.
        _holdDetailOrderId = id;
        HoldDetail = null;
        HoldDetailError = false;
        HoldDetailLoading = true;
        IsHoldCardOpen = true;

        // Not awaited; Forget keeps this method synchronous while the detail loads.
        LoadHoldDetail(id).Forget();
    }

    private async Task Ship()
    {
        // Rows without an id are dropped before shipping.
        var items = GetSelectedItems().Where(static x => x.Id.HasValue).ToList();

        if (items.Count == 0)
        {
            _sendNotificationManager.Warning(Resources.Dictionary.m_SelectSaleOrder);

            return;
        }

        if (CheckBusy())
        {
            return;
        }

        IsBusy = true;

        try
        {
            var failed = new List<string>();

            // Orders are shipped one after another; a failed order does not stop the rest.
            foreach (var item in items)
            {
                if (!await _saleOrderService.ShipBySaleOrderId(item.Id))
                {
                    // Failed orders are named by order number, or by the id fallback text when the
                    // number is blank.
                    failed.Add(GetBulkOrderName(item.OrderNumber, item.Id.Value));
                }
            }

            // The list is reloaded before any failures are reported, so it reflects the orders
            // that did ship.
            await RefreshData();

            if (failed.Count > 0)
            {
                // All failures are shown together in one warning after the generic error text,
                // separated by commas.
                _messageDialog.Show($"{Resources.Dictionary.m_GlogalHttpErrorMessage}{Environment.NewLine}{string.Join(", ", failed)}", MessageType.Warning);
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    private async Task PrintSaleOrders(BaseChildControl window)
    {
        // Uses the checked rows or, when none is checked, the focused row; rows without an id are
        // dropped.
        var ids = GetSelectedItems().Where(static x => x.Id.HasValue).Select(static x => x.Id.Value).ToList();

        if (ids.Count == 0)
        {
            return;
        }

        await _saleOrderPrintService.PrintReport(window, ids, false);
    }
}
