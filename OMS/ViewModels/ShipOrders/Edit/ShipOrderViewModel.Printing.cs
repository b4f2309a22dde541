/*
 * Handles the ship order editor's print, save, email and scan actions, plus carrier search and
 * user tasks. Each print, save or email path first passes a guard, either ship-before-print or the
 * printed/changes check. It then builds a ShipOrderReportParam from Model and the rows flattened
 * by GerOrderItems, passes it to a print service, and stamps DatePrinted through MarkPrinted. For
 * scanning, ScanItemsHistory saves any unsaved rows so each has an Id before it opens the scan
 * panel. ApplyScannedItems then adds scanned quantities back onto the matching rows and saves each
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ShipOrders;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Report.ShipOrder;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;

namespace OMS.ViewModels.ShipOrders.Edit;

    public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel, IAskAndQuickSaveViewModel<ShipOrderModel>
    {
        /// <summary>
        /// If the guard declines, nothing is saved and DatePrinted is left unchanged.
        /// </summary>
        private async Task SaveReportInternal(BaseChildControl window, bool quickSave, bool saveByOrderQty = false)
        {
            if (!await CheckShipBeforePrintAndChanges(window))
            {
                return;
            }

            // Copies the current dictionary view models into Model before the param captures
            // Model, so the saved report uses the edited list.
            Model.CustomDictionaries = CustomDictionaries.Select(x => x.Model).ToList();

            ShipOrderReportParam param = GetReportParamModel(false, quickSave, saveByOrderQty);
            await _shipOrderPrintService.SaveReport(param, false);
            MarkPrinted();
        }

        /// <summary>
        /// Uses only the printed/changes check, unlike SaveReportInternal, so no ship-before-print
        /// prompt appears for the bill of lading.
        /// </summary>
        private async void SaveBillOfLadingReport(BaseChildControl window)
        {
            if (!await CheckIsPrintedAndChanges())
            {
                return;
            }

            ShipOrderReportParam param = GetReportParamModel(false, false, false);
            await _billOfLadingPrintService.SaveReport(param, false);
            MarkPrinted();
        }

        private async void ScanItemsHistory()
        {
            // Each ScanItemModel below reads EntityId from Model.Id!.Value, so rows without an Id
            // are saved and reloaded first.
            if (ShipOrderItems.Any(x => !x.IsEmptyItem && !x.Model.Id.HasValue))
            {
                await SaveAndReload();
            }

            List<ScanItemModel> scanItems = ShipOrderItems.Where(x => !x.IsEmptyItem)
                                                          .Select(x => new ScanItemModel
                                                          {
                                                              BusinessObjectType = BusinessObjectType.ShipOrderItem,
                                                              ItemId = x.Model.ItemId,
                                                              Name = x.Model.Name,
                                                              Description = x.Descriptions.FirstOrDefault(d => d.ShowAsDefault)?.Text,
                                                              OrderQty = x.QtyDisplay,
                                                              EntityId = x.Model.Id!.Value,
                                                              EntityType = BusinessObjectType.ShipOrderItem,
                                                              UnitOfMeasure = x.SelectedUnitOfMeasure,
                                                          })
                                             .ToList();

            // Applying scans is allowed only while the order status is NotAvailable.
            ScanItemsInputModel param = new()
            {
                Items = scanItems,
                EntityType = BusinessObjectType.ShipOrderItem,
                WarehouseId = Warehouse?.Id!,
                OrderId = Model.Id!.Value,
                OrderType = BusinessObjectType.ShipOrder,
                CanApply = Model.ShipOrderStatus == ShipOrderStatus.NotAvailable
            };
            ScanItemsDetailedPanelViewModel.Show(param);
        }

        /// <summary>
        /// Every non-empty row with the scanned ItemId gets the same scanned quantity added. For
        /// example, a null ScannedQty plus a scan of 5 gives 5, and a later scan of 3 makes it 8.
        /// </summary>
        private async void ApplyScannedItems(ScanItemModel result)
        {
            if (result.EntityType != BusinessObjectType.ShipOrderItem)
            {
                return;
            }

            List<ShipOrderItemViewModel> orderItems = ShipOrderItems.Where(x => !x.IsEmptyItem && x.Model.ItemId == result.ItemId)
                                                                    .ToList();

            foreach (ShipOrderItemViewModel itemViewModel in orderItems)
            {
                // A null running total is set to zero first, because adding to null in C# lifted
                // arithmetic would keep it null.
                itemViewModel.ScannedQty ??= 0.0M;
                itemViewModel.ScannedQty += result.ScannedQty ?? 0.0M;
                // Qty is overwritten with the running scanned total, not kept at the ordered
                // amount.
                itemViewModel.Qty = itemViewModel.ScannedQty;

                itemViewModel.UpdatePackingInfo(result.QtyCasePack, result.CasePack, result.CasePerPallet, result.NumberOfPallets);

                itemViewModel.CheckScannedQty();
                itemViewModel.CalculateCasesByQty();
                // The row is saved before the pallet split because the split and the pallet reload
                // both use the row's Id.
                await _shipOrderItemService.Save(itemViewModel.Model, Model.Id!.Value);

                // The split runs only when the scan carries both a pallet and a quantity; Pallets
                // is then reloaded so the row shows the new split.
                if (result.PalletId != null && result.ScannedQty != null)
                {
                    await _shipOrderItemService.SplitInventoriesByPallet(itemViewModel.Model.Id!.Value, result.PalletId.Value, result.ScannedQty!.Value);
                    IList<NameQtyDto> pallets = await _palletService.LoadByShipOrderItemAsync(itemViewModel.Model.Id!.Value);
                    itemViewModel.Pallets = pallets;
                }
            }
        }

        /// <summary>
        /// Scanning is allowed only outside the Cc and Passed buckets and when some row has
        /// Available above zero; a null item list gives false.
        /// </summary>
        private bool CanOpenScanItems()
        {
            if (Model.Bucket is not (ShipOrderBucket.Cc or ShipOrderBucket.Passed) && ShipOrderItems != null)
            {
                return ShipOrderItems.Any(x => x.Available > 0);
            }

            return false;
        }

        /// <summary>
        /// Returns false when the guard declines, otherwise true after sending.
        /// </summary>
        private async Task<bool> EmailReportAsync(BaseChildControl window)
        {
            if (!await CheckShipBeforeEmailAndChanges(window))
            {
                return false;
            }

            ShipOrderReportParam reportParam = GetReportParamModel(false, false, false);

            // For an order linked to a sale order, the amount due is replaced by that order's
            // balance. Under a culture with comma grouping and dot decimals, 1234.5 is formatted
            // as $1,234.50.
            if (reportParam.Model.SaleOrderId.HasValue)
            {
                decimal saleOrderBalance = await _saleOrderService.LoadBalance(reportParam.Model.SaleOrderId);
                reportParam.Model.AmountDue = saleOrderBalance;
                reportParam.Model.AmountDueString = saleOrderBalance.ToString("$#,##0.00");
            }

            await _shipOrderPrintService.EmailReport(reportParam);
            MarkPrinted();

            return true;
        }

        private ShipOrderReportParam GetReportParamModel(bool printCurrency, bool quickSave, bool saveByOrderQty)
        {
            // The default arguments keep rows without pack data and leave group sub-items out as
            // standalone rows.
            List<ShipOrderItemModel> orderItems = GerOrderItems();

            ShipOrderReportParam param = new()
            {
                Model = Model,
                Items = orderItems,
                PrintCurrency = printCurrency,
                QuickSave = quickSave,
                PrintByOrderQty = saveByOrderQty
            };

            return param;
        }

        /// <summary>
        /// Orders without an Id get no stamp. The local time is copied to the transaction panel so
        /// both displays agree.
        /// </summary>
        private void MarkPrinted()
        {
            if (!Model.Id.HasValue)
            {
                return;
            }

            Model.DatePrinted = DateTime.Now;

            if (TransactionPanel?.OrderInfo != null)
            {
                TransactionPanel.OrderInfo.DatePrinted = Model.DatePrinted;
            }
        }

        private async void PrintReport(BaseChildControl window)
        {
            await PrintReportInternal(window, false, false, false, true);
        }

        private async void PrintReportByOrderQty(BaseChildControl window)
        {
            // Same as PrintReport except that the fourth argument is true.
            await PrintReportInternal(window, false, false, true, true);
        }

        private async void QuickPrintReport(BaseChildControl window)
        {
            // Differs from PrintReport in the third argument (true) and the last argument (false).
            await PrintReportInternal(window, false, true, false, false);
        }

        private async void PrintReportWithHiddenEmptyFreight(BaseChildControl window)
        {
            // Passes only two arguments; the rest take PrintReportInternal's defaults.
            await PrintReportInternal(window, true, false);
        }

        private async void PrintInvoiceAndPackingSlip(BaseChildControl window)
        {
            // The guard runs before settings load and before the Id check, so an unsaved order can
            // still trigger the guard's prompts.
            if (!await CheckIsPrintedAndChanges())
            {
                return;
            }

            CompanySettingsDto settings = await _companySettingsProvider.Get();

            if (!Model.Id.HasValue)
            {
                return;
            }

            try
            {
                // The busy indicator is cleared in finally, so a failed invoice load or print does
                // not leave it showing.
                Wait(true);
                IList<InvoiceModel> invoices = await _invoiceService.LoadInvoiceModelsByShipOrderIds(new List<long> { Model.Id.Value });

                // Invoices print only when the ship order report reports no errors. The two-copies
                // setting is passed to both prints.
                bool noErrors = await PrintReportInternal(window, false, false, true, settings.PrintTwoInvoicesAndPackingSlips);
                if (noErrors)
                {
                    foreach (InvoiceModel invoice in invoices)
                    {
                        // Each invoice is printed with its own items and expenses.
                        await _invoicePrintService.PrintReport(window, invoice, invoice.OrderItems, invoice.Expenses, false, false, false, null, settings.PrintTwoInvoicesAndPackingSlips);
                    }
                }
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// When the bucket does not require shipping first, this falls back to the printed/changes
        /// check. Otherwise the user must confirm, and the Ship action must then succeed. Declining
        /// the prompt cancels the print.
        /// </summary>
        private async Task<bool> CheckShipBeforePrintAndChanges(BaseChildControl window)
        {
            if (!_shipBeforePrintManager.IsRequired(Model.Bucket))
            {
                return await CheckIsPrintedAndChanges();
            }

            if (!await _shipBeforePrintManager.ConfirmPrintAsync())
            {
                return false;
            }

            return await RunGuardedShipAction(window, ShipOrderActionType.Ship);
        }

        /// <summary>
        /// Same flow as the print guard, but it asks with the email confirmation prompt.
        /// </summary>
        private async Task<bool> CheckShipBeforeEmailAndChanges(BaseChildControl window)
        {
            if (!_shipBeforePrintManager.IsRequired(Model.Bucket))
            {
                return await CheckIsPrintedAndChanges();
            }

            if (!await _shipBeforePrintManager.ConfirmEmailAsync())
            {
                return false;
            }

            return await RunGuardedShipAction(window, ShipOrderActionType.Ship);
        }

        private void PrintPelvevexPackingSlipReport(BaseChildControl window)
        {
            PrintPelvevexPackingSlipReportInternal(window, false);
        }

        private void PrintPelvevexPackingSlipReport4X6(BaseChildControl window)
        {
            // The 4X6 variant differs only by passing true.
            PrintPelvevexPackingSlipReportInternal(window, true);
        }

        /// <summary>
        /// Flattens the item rows into models for reports. skipWithoutPack drops rows missing
        /// QtyCasePack or CasePack. When skipGroupItems is true, group sub-items appear only inside
        /// their header's ChildItems. For example, header 7 with two sub-items whose GroupId is 7
        /// yields one row with two children.
        /// </summary>
        private List<ShipOrderItemModel> GerOrderItems(bool skipWithoutPack = false, bool skipGroupItems = true)
        {
            List<ShipOrderItemViewModel> items = ShipOrderItems.Where(x => !x.IsEmptyItem && (!skipWithoutPack || x is { QtyCasePack: not null, CasePack: not null })).ToList();

            List<ShipOrderItemModel> orderItems = new();
            foreach (ShipOrderItemViewModel work in items)
            {
                if (work is ShipOrderGroupSubItemViewModel && skipGroupItems)
                {
                    continue;
                }

                if (work is ShipOrderGroupItemViewModel groupItemViewModel)
                {
                    ShipOrderItemModel groupHeaderModel = groupItemViewModel.Model;

                    // Custom order data is written onto the model before it is added, so reports
                    // see those values.
                    CustomOrderDataManager.MapCustomOrderDataToModel(groupHeaderModel, groupItemViewModel);

                    // Children come from the already filtered list, so skipWithoutPack also
                    // removes sub-items from ChildItems. A null GroupId never matches a header.
                    List<ShipOrderItemViewModel> childItems = items.Where(x => x is ShipOrderGroupSubItemViewModel { Model.GroupId: var gId } && gId != null && gId == groupHeaderModel.Id).ToList();
                    groupHeaderModel.ChildItems = childItems.Select(x => x.Model).ToList();
                    orderItems.Add(work.Model);
                }
                else
                {
                    CustomOrderDataManager.MapCustomOrderDataToModel(work.Model, work);
                    orderItems.Add(work.Model);
                }
            }

            return orderItems;
        }

        /// <summary>
        /// When Skip is zero this is a new search and the collection is replaced; any other Skip
        /// appends the next page. Returns false when the page is empty.
        /// </summary>
        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            // Passes an empty carrier type list, so only the name filter is supplied.
            var carriers = await _carrierService.Search(filter.GetNameFilter(), new List<CarrierType>());

            if (filter.Skip == 0)
            {
                Carriers = new ObservableRangeCollection<CarrierDto>(carriers);
            }
            else
            {
                Carriers.AddRange(carriers);
            }

            return carriers.Any();
        }

        /// <summary>
        /// A null task or a task without an Id is ignored. The popup is closed before opening the
        /// task in the web portal.
        /// </summary>
        private void OpenTaskInWeb(INameModel? task)
        {
            if (task?.Id == null)
            {
                return;
            }

            IsOpenTasksWebPopupOpen = false;
            _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
        }

        private async void OpenTasksList()
        {
            if (!Model.Id.HasValue)
            {
                return;
            }

            IList<UserTaskListItemModel>? tasks = await _userTaskService.GetByItemId(Model.Id.Value, UserTaskEntityType.ShippingOrders);
            // Cancelled tasks are excluded, and a null result is treated as an empty list.
            List<UserTaskListItemModel> openTasks = (tasks?.Where(t => t.Status != UserTaskStatus.Cancelled).ToList()) ?? new List<UserTaskListItemModel>();
            OpenUserTasks = openTasks;
            // A single task opens directly and several tasks open the chooser popup. With none,
            // OpenUserTasks becomes empty and the popup state is left as it was.
            if (openTasks.Count == 1)
            {
                OpenTaskInWeb(openTasks[0]);
            }
            else if (openTasks.Count > 1)
            {
                IsOpenTasksWebPopupOpen = true;
            }
        }

        private void AddNewUserTask()
        {
            // Links the new task to this order's Id and number. The Id is null on an unsaved
            // order.
            UserTaskModel model = new() { EntityType = UserTaskEntityType.ShippingOrders, TaskEntity = new NameDto { Id = Model.Id, Name = Model.ShipOrderNumber } };
            // ViewParams must be filled in before ShowUserTaskEdit is called: Id is cleared and
            // the prepared model is set as InputModel.
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = model;
            _navigationExplorer.ShowUserTaskEdit();
        }
    }
