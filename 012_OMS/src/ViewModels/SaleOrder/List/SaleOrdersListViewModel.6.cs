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

namespace OMS.ViewModels.SaleOrder.List;

public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>,
    IListViewModelWithStatuses
{
    private void UpdateSaleOrder(long? saleOrderId)
    {
        RefreshData().Forget();
    }

    /// <summary>
    /// Shipping is allowed in the Sales Orders and preview buckets, or on the Unpicked tab when
    /// buckets are hidden.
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

    private bool CanPrintReport(BaseChildControl window)
    {
        return Items.Any(x => x.Selected);
    }

    private async Task CustomerAccountVerification()
    {
        await CustomerAccountVerificationInternal(SelectedModel);
    }

    private async Task<bool> CustomerAccountVerificationInternal(SaleOrderListItemViewModel selectedModel, bool refreshData = true)
    {
        var materialActionDialogControl = new DialogControl<CloseParameter<MireDexCloseResult>>(typeof(CustomerOnHoldDialogControl));
        var responseResult = await materialActionDialogControl.ShowDialog(new CustomerOnHoldInitModel
        {
            SaleOrderId = selectedModel.Id,
            CustomerId = selectedModel.CustomerId,
            SaleOrderBucket = selectedModel.BucketElement,
            SaleOrderStatus = selectedModel.Status,
            InsufficientQuantity = selectedModel.InsufficientQuantity,
            IsPotentialFraud = selectedModel.IsPotentialFraud,
            SendNotification = selectedModel.SendNotification,
            RequiresShippingAddress = selectedModel.RequiresShippingAddress,
            EffectiveCustomerType = selectedModel.EffectiveCustomerType,
            CustomerStatus = selectedModel.Customer?.Status,
        });

        NeedUpdateGridSelection = true;

        // Cancel or any non-OK close returns false. The grid is still flagged for reselection
        // because the dialog took focus.
        if (responseResult is not { ResultType: CloseParameterResult.OK })
        {
            return false;
        }

        switch (responseResult.Result)
        {
            case MireDexCloseResult.PotentialNew:
            case MireDexCloseResult.Closed:
                // Approved outcomes seed the fast-pick view with this order and its customer.
                FastPickViewModel.SaleOrderId = selectedModel.Id;
                FastPickViewModel.CustomerId = selectedModel.CustomerId;

                // Bulk callers pass refreshData false so the list is reloaded once at the end, not
                // once per order.
                if (refreshData)
                {
                    await RefreshData();
                }

                return true;
            // NotApproved reloads the list but still reports false.
            case MireDexCloseResult.NotApproved:
                if (refreshData)
                {
                    await RefreshData();
                }

                break;
            case MireDexCloseResult.WarehouseManager:
                if (refreshData)
                {
                    await RefreshData();
                }

                return true;
        }

        return false;
    }

    private void ShowCustomerQuickView()
    {
        if (SelectedModel?.CustomerId == null)
        {
            return;
        }

        CustomerQuickViewDetailedPanel.Show(SelectedModel.CustomerId);
        SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
    }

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
            // The loading and error flags are only touched for the current order. A stale finished
            // call must not clear the loading state of a newer one.
            if (_holdDetailOrderId == id)
            {
                // Error is true whenever no detail was stored, and that includes a load that
                // threw.
                HoldDetailError = HoldDetail is null;
                HoldDetailLoading = false;
            }
        }
    }

    private async Task OverrideFromHold()
    {
        if (_holdDetailOrderId is not { } id)
        {
            return;
        }

        // The hold panel's order may have left Items after a refresh. In that case there is
        // nothing to verify.
        var item = Items?.FirstOrDefault(x => x.Id == id);
        if (item is null)
        {
            return;
        }

        var verified = await CustomerAccountVerificationInternal(item);

        // Ignore a result that landed after the user switched to another order mid-dialog.
        if (verified && _holdDetailOrderId == id)
        {
            await LoadHoldDetail(id);
        }
    }

    private async Task LockOrder()
    {
        if (SelectedModel is not { Id: > 0 } model)
        {
            return;
        }

        if (CheckBusy())
        {
            return;
        }

        IsBusy = true;
        try
        {
            // A null IsLocked is treated as unlocked, so the toggle always locks first.
            var isLocked = model.IsLocked == true;
            string reason = null;
            if (!isLocked)
            {
                reason = await PromptOrderLockReason(OMS.Check.WPF.Helpers.Common.CommonTexts.LockTitle);
                // A null reason means the modal was cancelled. An empty string is a confirmed
                // entry and still locks.
                if (reason is null)
                {
                    return; // modal cancelled
                }
            }

            var response = isLocked
                ? await _saleOrderService.UnlockSaleOrder(model.Id.Value)
                : await _saleOrderService.LockSaleOrder(model.Id.Value, reason);

            if (response?.Success != true)
            {
                var safeMessage = string.IsNullOrWhiteSpace(response?.Error)
                    ? OMS.Check.WPF.Helpers.Common.CommonTexts.LockToggleFallbackError
                    : response.Error;

                _messageDialog.Show(safeMessage, MessageType.Error, MessageBoxButton.OK);
                return;
            }

            // The row is updated locally only after the server confirms, with no full refresh. The
            // lock owner is shown as the current user's login.
            model.IsLocked = !isLocked;
            model.LockedByUserName = isLocked ? null : _securityManager?.CurrentUser?.Login;
        }
        catch (OperationCanceledException) when (CancellationTokenSource.IsCancellationRequested)
        {
            _messageDialog.Show(OMS.Check.WPF.Helpers.Common.CommonTexts.RequestRejected, MessageType.Error, MessageBoxButton.OK);
        }
        catch (Exception ex) when (!ex.Log())
        {
        }
        catch
        {
            _messageDialog.Show(OMS.Check.WPF.Helpers.Common.CommonTexts.LockToggleFallbackError, MessageType.Error, MessageBoxButton.OK);
        }
        finally
        {
            IsBusy = false;
        }
    }

    private async Task<string> PromptOrderLockReason(string actionLabel)
    {
        // ViewParams must be set before the dialog is built so the dialog control can read its
        // input settings.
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

        // Null or cancel maps to null. A null result after OK becomes an empty string so callers
        // can tell confirm from cancel.
        return closeInfo is null || closeInfo.IsCancel
            ? null
            : closeInfo.Result ?? string.Empty;
    }

    private bool CanCopySaleOrder() => true;

    private async Task CopySaleOrder()
    {
        if (SelectedModel is null)
        {
            _sendNotificationManager.Warning(Resources.Dictionary.m_SelectSaleOrder);
            return;
        }

        ViewParams["InputParameter"] = new ActionReasonDialogInitModel
        {
            ReasonLabel = Resources.Dictionary.c_DestinationCustomerNumber,
            ReasonMaxLength = 50,
            IsReasonIsRequired = true
        };

        var materialActionDialogControl = new DialogControl<CloseParameter<string>>(typeof(ActionReasonDialogControl));
        var customerNumberDialogResult = await materialActionDialogControl.ShowDialog(new ActionReasonInitModel
        {
            Title = OMS.ViewModels.Resources.Properties.Resources.m_CopyOrder,
            ButtonName = OMS.ViewModels.Resources.Properties.Resources.m_CopyOrder
        });

        if (customerNumberDialogResult == null || customerNumberDialogResult.IsCancel)
        {
            return;
        }

        // The busy check comes after the customer-number prompt, so the dialog can open even while
        // another action runs.
        if (CheckBusy())
        {
            return;
        }

        IsBusy = true;
        try
        {
            var customerNumber = customerNumberDialogResult.Result
                ?? string.Empty;

            // Without a customer filter service, every non-digit character is stripped from the
            // entered number. For example, "C-0123 " becomes "0123".
            var customerNumberFilter = _customerfilerservice is null
                ? new string(customerNumber.Where(char.IsDigit).ToArray())
                : customerNumber;

            if (string.IsNullOrWhiteSpace(customerNumberFilter) == true)
            {
                _sendNotificationManager.Warning(Resources.Dictionary.m_SpecifyCustomerNumber);

                return;
            }

            // The call asks for one result starting at 0. It only checks that the customer exists,
            // and the copy itself is sent the number text.
            var foundedCustomers = await _customerService.Search(new(customerNumberFilter, 0, 1), false, true);
            var foundedCustomer = foundedCustomers.FirstOrDefault();

            if (foundedCustomer == null)
            {
                _sendNotificationManager.Warning(Resources.Dictionary.m_CustomerWasNotFound);

                return;
            }

            var response = await _saleOrderService.CopySaleOrder(new(customerNumberFilter, SelectedModel.Id.Value));

            // The list refreshes whether the copy succeeded or failed, so a partial server-side
            // change is still shown.
            await RefreshData();

            if (response?.Success != true)
            {
                _sendNotificationManager.Error(response?.Error);
                return;
            }

            var title = !string.IsNullOrWhiteSpace(response.Result?.SaleOrderNumber)
                ? $"{Resources.Dictionary.c_Order} {response.Result.SaleOrderNumber} {Resources.Dictionary.c_Created}"
                : Resources.Dictionary.m_SaleOrderWasSuccessfulyCreated;

            // The print action is offered only when the server asks for it, and the report is
            // built for the new order's id.
            var action = response.Result?.ShowPrint == true
                ? new Action(async () => await Report(new ReportRequestModel(ReportName.SaleOrder,
                                                                             response.Result.SaleOrderId,
                                                                             additionalParameters: true)))
                : null;

            _sendNotificationManager.Info(title, response.Result?.SaleOrderNumber, action);
        }
        catch (OperationCanceledException) when (CancellationTokenSource.IsCancellationRequested)
        {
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

        if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.PurchaseOrderView) == true)
        {
            PurchaseOrderQuickViewDetailedPanel.Show(model.Id.Value);
            return;
        }

        _sendNotificationManager.Error(Resources.Dictionary.m_AccessDenied);
    }

    private bool ShowBrandColumn() => IsExtendedSearch && UseBrands;

    private bool ShowCategoryColumn() => IsExtendedSearch && UseCategories;

    private bool ShowRequestLabelColumn()
    {
        // The request-label column shows for printed orders: the New bucket with Printed status,
        // or the Printed tab when buckets are hidden.
        var isPrinted = SelectedBucket == SaleOrderBucket.New && SelectedStatus == SaleOrderStatus.Printed ||
                        !ShowBuckets && SelectedTab == SaleOrderListTab.Printed;

        return UseLabels && isPrinted;
    }

    private bool ShowLabelColumn() => IsExtendedSearch && UseLabels;


    private async Task<bool> ContextMenuOpening(bool param)
    {
        var selectedModel = SelectedModel;

        // SelectedModel is read again here instead of the local copy, so a selection change during
        // the await may fetch the count for one order but store it on another.
        int userTasksCount = await _userTaskProvider.LoadUserTasksCount(SelectedModel.Id.Value, Models.Shared.Enums.UserTask.UserTaskEntityType.SaleOrder);

        selectedModel.UserTasksCount = userTasksCount;


        return true;
    }

    private bool ShowExtendedColumns() => IsExtendedSearch;

    // Only the visible rows are requested; a response that arrives after _restrictionsGeneration
    // has changed is dropped so it cannot stamp stale rows.
    private async Task LoadingItemsRestrictions()
    {
        // Take a snapshot of the generation before awaiting, so the check after the await can
        // detect a reload that happened meanwhile.
        var generation = _restrictionsGeneration;

        // Skip and Take slice Items to the current page. Rows without an id are dropped because
        // the service needs one.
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

        // A null or empty result leaves the existing RestrictionInfo values on the rows unchanged.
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
            if (byId.TryGetValue(restriction.SaleOrderId, out var item))
            {
                item.RestrictionInfo = restriction.RestrictionInfo;
            }
        }
    }

    private async Task LoadingItemsProfitAndLoss()
    {
        if (!ShowCOGAndNet)
        {
            return;
        }

        try
        {
            IsLoadingItemsProfitAndLoss = true;

            // Only rows without a summary are requested, so rows loaded earlier are not fetched
            // again.
            var ids = Items.Where(x => x.ProfitAndLossSummary == null && x.Id != null).Select(x => x.Id.Value).ToList();
            var profitAndLossSummaries = await _saleOrderService.LoadProfitAndLossSummary(ids);

            // The rows are queried again after the await because Items may have changed during the
            // load. A row with no matching summary stays null and is asked for next time.
            var items = Items.Where(x => x.ProfitAndLossSummary == null && x.Id != null).ToList();

            foreach (var item in items)
            {
                item.ProfitAndLossSummary = profitAndLossSummaries.FirstOrDefault(x => x.SaleOrderId == item.Id);
            }
        }
        finally
        {
            IsLoadingItemsProfitAndLoss = false;
        }
    }

    private async Task LoadingProfitAndLossTotal()
    {
        if (!ShowCOGAndNet)
        {
            return;
        }

        // A request made while a load is running is only flagged. The running load then reloads
        // once with the latest Filter instead of starting a second call in parallel.
        if (IsLoadingProfitAndLossTotal)
        {
            NeedUpdateProfitAndLossTotal = true;
            return;
        }

        try
        {
            IsLoadingProfitAndLossTotal = true;

            // The totals are zeroed first so stale figures are not shown while the new request is
            // in flight.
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

                // This recursive call sees IsLoadingProfitAndLossTotal still true, so further
                // requests during it are flagged rather than started. The outer finally then
                // clears both flags.
                await LoadingProfitAndLossTotal();
            }
        }
        finally
        {
            IsLoadingProfitAndLossTotal = false;
            NeedUpdateProfitAndLossTotal = false;
        }
    }

    private void UpdateOrderItemsStatus()
    {
        var list = GetSelectedItems();

        if (list.Count == 0)
        {
            _messageDialog.Show("At least one Sale Order must be selected.", MessageType.Warning);

            return;
        }

        // GetSelectedItems may return rows whose Id is null, and Id.Value then throws here.
        var ids = list.Select(static x => x.Id.Value).ToList();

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

        SaleOrderListViewItemsPanelViewModel.Show(new OMS.ViewModels.Orders.ViewItemsPanel.Models.OrderListViewItemsPanelModel { SaleOrderIds = ids });
    }

    private bool CanViewItems()
    {
        // Without buckets, items can be viewed only on the Unpicked tab.
        if (!ShowBuckets)
        {
            return SelectedTab == SaleOrderListTab.Unpicked;
        }

        return SelectedBucket is SaleOrderBucket.Editing or SaleOrderBucket.OutsideFulfillment;
    }

    private bool CanBulkDeleteOrders()
    {
        return true;
    }

    private bool HasSelectedItems()
    {
        if (Items == null || Items.Count == 0)
        {
            return false;
        }

        // With no rows checked, the focused row still counts as a selection.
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
        if (Items == null || Items.Count == 0)
        {
            return [];
        }

        var list = Items.Where(static x => x.Selected).ToList();

        // The focused row is used only when no row is checked. It is never merged with checked
        // rows.
        if (list.Count == 0 && SelectedModel != null)
        {
            list.Add(SelectedModel);
        }

        return list;
    }

    private async Task Schedule()
    {
        if (!SelectedModel.IdValue.HasValue)
        {
            return;
        }

        await ScheduleHelper.OpenScheduleFormByEntity(_urlHelper,
                                                      _model.GetType().Name,
                                                      _model,
                                                      SelectedModel.IdValue.Value,
                                                      SelectedModel.Number,
                                                      (int)ScheduleType.SaleOrder);
    }

    private async Task Merge()
    {
        if (!SelectedModel.IdValue.HasValue)
        {
            return;
        }

        // Ids of zero or less are unsaved orders, so no merge request is sent for them.
        if (SelectedModel.IdValue.Value <= 0)
        {
            return;
        }

        if (CheckBusy())
        {
            return;
        }

        IsBusy = true;

        try
        {
            var response = await _userTaskService.Merge(SelectedModel.IdValue.Value);

            if (response?.Success != true)
            {
                _sendNotificationManager.Error(response?.Error);

                return;
            }

            await RefreshData();

            _sendNotificationManager.Success(Resources.Dictionary.c_TasksMerged);
        }
        catch (Exception ex)
        {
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

        var parameter = new CloseParameter<List<int>>(CloseParameterResultType.OK, null);
        // The template dialog appears only for a single order. Batches use the default OK result
        // with a null list, which means file type 0.
        if (items.Count == 1)
        {
            parameter = await _dialogService.ShowDialogWithParameters<List<int>>(new ExportFileDialogViewModel(), "Select file template", 1210, 600);
        }

        if (parameter.ResultType != CloseParameterResultType.OK)
        {
            return;
        }

        if (CheckBusy())
        {
            return;
        }

        ShowBusyIndicator(Properties.Resources.m_WaitingForData);

        var fileType = 0;
        if (parameter?.Result?.Count > 0)
        {
            fileType = parameter.Result[0];
        }

        var request = new CreateOrderFromReferenceRequestModel
        {
            SaleOrderIds = items.Select(x => x.Id.Value).ToList(),
            ExportType = fileType,
        };

        var response = await _saleOrderService.ExportItemBarcodes(request);

        CloseBusyIndicator();

        if (response is null || !response.Success)
        {
            _sendNotificationManager.Error(response?.Error ?? Properties.Resources.m_GlogalHttpErrorMessage);

            return;
        }

        // The closure checks that the file still exists when the user clicks, since it may have
        // been moved after the notification was shown.
        void ShowFileLocation()
        {
            try
            {
                if (File.Exists(response.Result))
                {
                    _explorerProcessManager.Select(response.Result);
                }
                else
                {
                    _sendNotificationManager.Error(Properties.Resources.m_ErrorCouldNotFindSourceFile);
                }
            }
            catch (Exception ex)
            {
                _sendNotificationManager.Error(ex.Message);
            }
        }

        _sendNotificationManager.Info(Resources.Dictionary.m_ItemsBarcodesFileSaved, Path.GetFileName(response.Result), ShowFileLocation);
    }

    private async Task SaveSaleOrdersExcelReport() => await SaveSaleOrdersExcelReportInternal(false);

    private async Task SaveSaleOrdersExcelReportWithItems() => await SaveSaleOrdersExcelReportInternal(true);

    private async Task UploadFile()
    {
        this.ViewParams["FileDialogTitle"] = OMS.ViewModels.Attention.Properties.Resources.m_UploadOrderFiles;
        this.ViewParams["FileDialogMultiselect"] = false;
        this.ViewParams["FileDialogType"] = FileDialogType.Document;

        OMS.View.Core.Controls.Dialog.DialogControl<OMS.View.Core.Models.CloseParameter<List<FileModel>>> materialActionDialogControl = new(typeof(OMS.View.Core.UserControls.Dialog.SelectFileDialogControl));
        var closeDialog = await materialActionDialogControl.ShowDialog();
        if (closeDialog?.IsOk == true && closeDialog.Result?.Count > 0)
        {
            if (CheckBusy())
            {
                return;
            }

            ShowBusyIndicator("Uploading Sales Orders...");

            var files = closeDialog.Result;
            // Only the first file whose name maps to an importer picks the importer process, and
            // later files keep it.
            var activeImporterProcessName = string.Empty;

            var fileRequestModels = new List<FileRequestModel>();
            for (var i = 0; i < files.Count; i++)
            {
                var file = files[i];
                var fileRequest = new FileRequestModel
                {
                    Guid = file?.Guid ?? string.Empty,
                    OriginalFileName = file?.OriginalFileName ?? string.Empty,
                    Size = file?.Size ?? 0,
                    Category = (int)FileCategory.Document,
                    Usage = (int)SaleOrderUploadProcessor.FileUsage,
                };

                try
                {
                    SaleOrderImportFileValidator.Validate(
                        fileRequest.OriginalFileName,
                        file?.OriginalFileName,
                        fileRequest.Category,
                        fileRequest.Usage);

                    if (activeImporterProcessName.Length == 0
                        && UploadFilesProvider.TryGetImporterProcessName(fileRequest.OriginalFileName, out var pickerProcessName))
                    {
                        activeImporterProcessName = pickerProcessName;
                    }
                }
                catch (RequestException ex)
                {
                    _messageDialog.Show(ex.Message, MessageType.Error, MessageBoxButton.OK);
                    CloseBusyIndicator();
                    return;
                }

                fileRequestModels.Add(fileRequest);
            }

            var uploadRequestModel = new BatchUploadFilesRequestModel
            {
                Files = fileRequestModels,
                FileCategory = (int)FileCategory.Document,
                FileUsage = (int)SaleOrderUploadProcessor.FileUsage,
            };

            if (activeImporterProcessName.Length > 0)
            {
                uploadRequestModel.ActiveImporterProcessName = activeImporterProcessName;
            }

            var uploadFilesResponse = await UploadFilesProvider.UploadFilesEx(uploadRequestModel,
                false,
                activeImporterProcessName);

            CloseBusyIndicator();

            // Select Sale Orders imported files
            if (uploadFilesResponse?.Result != null)
            {
                uploadFilesResponse.Result = uploadFilesResponse.Result
                    .Where(x => x.Category == (int)FileCategory.Document && x.Usage == (int)SaleOrderUploadProcessor.FileUsage)
                    .ToList();
            }

            if (uploadFilesResponse?.Success != true)
            {
                _messageDialog.Show(uploadFilesResponse?.Error, MessageType.Error, MessageBoxButton.OK);

                return;
            }

            await RefreshData();
        }
    }

    private async Task SaveSaleOrdersExcelReportInternal(bool showItems)
    {
        if (CheckBusy())
        {
            return;
        }

        ShowBusyIndicator(Properties.Resources.m_WaitingForData);

        var request = new CreateOrderFromReferenceRequestModel
        {
            Filter = Filter,
            ShowItems = showItems,
            ExportType = 1,
        };

        var response = await _saleOrderService.ExportOrderFilters(request);

        CloseBusyIndicator();

        if (response is null || !response.Success)
        {
            _sendNotificationManager.Error(response?.Error ?? Properties.Resources.m_GlogalHttpErrorMessage);

            return;
        }

        void ShowFileLocation()
        {
            try
            {
                if (File.Exists(response.Result))
                {
                    _explorerProcessManager.Select(response.Result);
                }
                else
                {
                    _sendNotificationManager.Error(Properties.Resources.m_ErrorCouldNotFindSourceFile);
                }
            }
            catch (Exception ex)
            {
                _sendNotificationManager.Error(ex.Message);
            }
        }

        _sendNotificationManager.Info(Resources.Dictionary.m_SaleOrdersExcelFileSaved, Path.GetFileName(response.Result), ShowFileLocation);
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var res = await _warehouseService.Search(filter.GetNameFilter(), ExcludeWarehouseTypeStores, false, true);

        // Skip 0 starts a new search and replaces the list. Later pages append to it.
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

        // CurrentUser is used here without a null check. Customer-role users only see users from
        // their own warehouse, if one is set.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.Customer))
        {
            var warehouseId = _securityManager.CurrentUser?.WarehouseId;

            if (warehouseId.HasValue)
            {
                request.WarehouseId = warehouseId.Value;
            }
        }

        var res = await _userService.Search(request);
        // The result is turned into an array once so it is not enumerated twice.
        var resArray = res as UserModel[] ?? res.ToArray();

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

        var ids = items.Select(static x => x.Id.Value).ToList();

        if (CheckBusy())
        {
            return;
        }

        IsBusy = true;

        var response = await _saleOrderService.MarkAsUnRead(new SaleOrderMarkAsUnReadRequestModel(ids));

        // Busy is cleared by hand on each path because there is no finally here. An exception from
        // the service leaves IsBusy set.
        if (response is null || !response.Success)
        {
            IsBusy = false;

            _sendNotificationManager.Error(response?.Error ?? Properties.Resources.m_GlogalHttpErrorMessage);

            return;
        }

        await RefreshData();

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

        var response = await _saleOrderService.MarkAsRead(new SaleOrderMarkAsReadRequestModel(ids));

        // Busy is cleared by hand, the same as in MarkAsUnRead. A thrown error leaves the view
        // busy.
        if (response is null || !response.Success)
        {
            IsBusy = false;

            _sendNotificationManager.Error(response?.Error ?? Properties.Resources.m_GlogalHttpErrorMessage);

            return;
        }

        await RefreshData();

        IsBusy = false;
    }

    private async Task BulkProcess()
    {
        if (CheckBusy())
        {
            return;
        }

        IsBusy = true;
        try
        {
            var selectedItems = GetSelectedItems();

            if (selectedItems.Count == 0)
            {
                _sendNotificationManager.Warning(message: Resources.Dictionary.m_SelectSaleOrder);

                IsBusy = false;

                return;
            }

            var ids = selectedItems.Select(x => x.Id.Value).ToList();

            try
            {
                var restrictions = await _saleOrderService.GetProcessingRestrictionsBatch(ids);
                // Only the first hard-blocking order is reported, and it stops the whole batch.
                // The deposit check below runs only when no order is blocked here.
                var blocked = restrictions.FirstOrDefault(static x => x.IsHardBlockingError);

                if (blocked != null)
                {
                    var blockedNumber = selectedItems.FirstOrDefault(x => x.Id == blocked.SaleOrderId)?.Number
                        ?? string.Empty;

                    // A too-early order opens its plan panel so it can be rescheduled. Every other
                    // blocking reason gets the too-late message.
                    if (SaleOrderProcessingError.ResolveBlockingError(blocked.ProcessingErrors) == SaleOrderProcessingError.ShippingEarly)
                    {
                        _messageDialog.Show(string.Format(Resources.Dictionary.m_SaleOrderTooEarlyOrderMessage, blockedNumber));

                        var planPanel = new OMS.ViewModels.SaleOrder.PlanPanel.SaleOrderPlanPanelViewModel(_model,
                            _saleOrderService,
                            _sendNotificationManager);

                        await planPanel.ShowBySaleOrderIdAndRefreshList(blocked.SaleOrderId);
                    }
                    else
                    {
                        _messageDialog.Show(string.Format(Resources.Dictionary.m_SaleOrderTooLateCannotBeProcessedMessage, blockedNumber));
                    }

                    return;
                }

                // Only orders blocked for deposit reach this list, and only after the
                // first-blocker check above found none.
                var depositBlocked = restrictions.Where(static x => x.IsHardBlockingError
                        && SaleOrderProcessingError.ResolveBlockingError(x.ProcessingErrors) == SaleOrderProcessingError.DepositBlocked)
                    .ToList();

                if (depositBlocked.Count > 0)
                {
                    // Declining the prompt or the admin authorization cancels the whole bulk run,
                    // including orders that were not blocked.
                    if (!await ResolveDepositBlockedOrders(depositBlocked, selectedItems))
                    {
                        return;
                    }
                }
            }
            catch (RequestException ex)
            {
                _sendNotificationManager.Error(ex.Message);

                return;
            }

            // Orders that were not blocked, and orders whose deposit was overridden, are all
            // processed together with the original id list.
            await ProcessBulkInternal(ids, async () => await RefreshData(), false);
        }
        finally
        {
            IsBusy = false;
        }
    }

    private async Task<bool> ResolveDepositBlockedOrders(IList<SaleOrderProcessingRestrictionsDto> depositBlocked, IList<SaleOrderListItemViewModel> selectedItems)
    {
        // The prompt shows the charged, required and remaining amounts of the first
        // deposit-blocked order only. When there is no deposit info, it shows zeros.
        var deposit = depositBlocked[0].ProcessingRestrictions?.DepositBlocked;
        var blockedNumbers = depositBlocked
            .Select(x => GetBulkOrderName(x.SaleOrderNo, x.SaleOrderId))
            .ToList();

        var message = string.Format(Resources.Dictionary.m_BulkDepositBlockedMessage,
            deposit == null ? 0m : deposit.ChargedAmount,
            deposit == null ? 0m : deposit.RequiredAmount,
            deposit == null ? 0m : deposit.RemainingAmount,
            string.Join(", ", blockedNumbers));

        if (!await new DialogControl<bool>(typeof(QuestionDialogControl)).ShowDialog(new QuestionInitModel { Message = message }))
        {
            return false;
        }

        // A single admin authorization covers every deposit-blocked order in the group and is
        // reused for each override call.
        var authorization = await new AdminOverrideAuthWindow().ShowForGroupAsync(1, depositBlocked.Count);

        // A null authorization means the admin dialog was cancelled, and nothing is overridden.
        if (authorization == null)
        {
            return false;
        }

        var failures = new List<string>();

        var processing = depositBlocked.ToList();
        // Each pass retries only the orders that failed in the previous pass. The loop stops when
        // a whole pass clears nothing or when every order has cleared. For example, with 3 blocked
        // orders: if pass one clears 1, pass two retries 2. If pass two clears none, the loop
        // breaks, so it cannot spin forever on orders that keep failing.
        while (processing.Count > 0)
        {
            var next = new List<SaleOrderProcessingRestrictionsDto>();

            foreach (var order in processing)
            {
                var listItem = selectedItems.FirstOrDefault(x => x.Id == order.SaleOrderId);

                // Orders missing from the selection, or with nothing left to pay, are skipped and
                // never added to the retry list.
                if (listItem == null || (order.ProcessingRestrictions?.DepositBlocked?.RemainingAmount ?? 0) <= 0)
                {
                    continue;
                }

                // The amount overridden is this order's own RemainingAmount, not the amount of the
                // first order shown in the prompt.
                var failure = await OverrideBulkDepositAsync(order, order.ProcessingRestrictions.DepositBlocked, authorization);

                if (failure != null)
                {
                    next.Add(order);
                    failures.Add($"{GetBulkOrderName(listItem.Number, listItem.Id ?? 0)}: {failure}");
                }
            }

            // No progress in this pass, so retrying again would give the same result and loop
            // without end.
            if (next.Count == processing.Count)
            {
                break;
            }

            processing = next;
        }

        // This returns true even when some overrides failed. The failures list is gathered but
        // never shown, and bulk processing then goes ahead for every selected id.
        return true;
    }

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

            // An empty server message falls back to the generic HTTP error text, so a failure
            // string is never null. A null return means success.
            return string.IsNullOrWhiteSpace(response?.Message) ? Resources.Dictionary.m_GlogalHttpErrorMessage : response.Message;
        }
        catch (RequestException)
        {
            return Resources.Dictionary.m_GlogalHttpErrorMessage;
        }
    }

    /// <summary>
    /// When the order number is blank, the id is formatted into the fallback text instead.
    /// </summary>
    private string GetBulkOrderName(string saleOrderNumber, long saleOrderId)
        => !string.IsNullOrWhiteSpace(saleOrderNumber)
            ? saleOrderNumber
            : string.Format(Resources.Dictionary.l_orderIdFallbackFormat, saleOrderId);
}
