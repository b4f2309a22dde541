/*
 * Builds the receipt's label report parameters and runs the print flows, which save and reload the
 * receipt before queuing barcode labels (production labels are queued without a save). It also
 * deletes single lines, checked lines or the whole receipt. Beside these it pages warehouse and
 * payment term searches and decides column visibility from feature flags and form builder
 * settings. It fills default receive locations, records actions manager results, and looks up the
 * order checklist. Most flows go through the save, init and print service managers held in fields
 * of the class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Microsoft.VisualStudio.Threading;
using NLog;
using NLog.Targets;
using OMS.Client.Data;
using OMS.Core.Base.Helpers;
using OMS.Core.Helpers;
using OMS.CashRegister;
using OMS.Helpers;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item;
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Reports.Client;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.ItemReceipt.Edit.Managers;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.View;
using OMS.Models.Shared.Inventory;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.Managers;
using OMS.Models.Shared.Dictionaries.Tag;
using OMS.Models.Shared.Filter;
using OMS.Quoting;
using OMS.Resources;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Report;
using OMS.Domain.Base;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.ItemReceipt.Edit.Actions;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel :
        BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>,
        IOrderViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<ItemReceiptModel>,
        IContainsMarkerDetailedPanel
    {
        // The report parameters of the label reports, the print queue they go through, and the
        // delete of lines and of the receipt.

        /// <summary>
        /// The receipt's report parameters, with the label reports it can print and how they are
        /// output (the preview, or the printer).
        /// </summary>
        private ItemReceiptReportParamModel GetReportParamModel(bool isPreview = false, bool isQuickPrint = false)
        {
            // Items comes from the save manager's GetItems with false as its second argument. The
            // output type has only two outcomes, Preview when isPreview is set and Printer
            // otherwise. QuickSave carries the quick-print flag on to the print service.
            return new ItemReceiptReportParamModel
            {
                Model = Model,
                Items = _itemReceiptSaveManager.GetItems(this, false),
                QuickSave = isQuickPrint,
                ReportViewModels = _itemReceiptInitManager.AvailableReports,
                ReportOutputType = isPreview ? ReportOutputType.Preview : ReportOutputType.Printer
            };
        }

        /// <summary>
        /// Runs a print queue job: item labels go to the label printer through the label print
        /// provider, production labels through the door sticker label service.
        /// </summary>
        private async Task AddToPrintQueueAndShowPreview(ItemReceiptPrintQueueItemModel job, bool isQuickPrint = false)
        {
            // The runtime type of the job's file content picks the route. A null job, a null file,
            // or content of any other type matches neither case, so nothing is printed and the
            // task completes without error.
            switch (job?.File?.Content)
            {
                case OMS.Models.Shared.Reports.Item.ItemPrintLabelReportModel labels:
                    // The label print provider is resolved from the dependency container on each
                    // call rather than kept in a field.
                    await DependencyContainer.Resolve<OMS.Core.Providers.LabelPrintProvider>().PrintItemLabelByReportModel(labels);
                    break;
                case IList<ItemReceiptItemModel> lines:
                    // A list of receipt line models is treated as production sticker content and
                    // handed whole to the door sticker label service.
                    await _productionDoorStickerLabelService.PrintStickerLabel(lines);
                    break;
            }
        }

        /// <summary>
        /// Sets whether the receipt has unsaved changes.
        /// </summary>
        private Task NotifyHasUnsavedChangesChanged(bool hasUnsavedChanges)
        {
            // Only the flag changes; the completed task lets print flows await this the same way
            // as other async steps.
            IsChanged = hasUnsavedChanges;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes one line off the receipt (and off its group, for a group line).
        /// </summary>
        private void DeleteItem(ItemReceiptItemViewModel item)
        {
            // A group sub-item is held both in its header's GroupItems and in Items, so it is
            // taken out of the header first. With no header, only the Items removal happens.
            if (item is ItemReceiptGroupSubItemViewModel subItem)
            {
                subItem.HeaderItem?.GroupItems.Remove(subItem);
            }

            Items.Remove(item);
        }

        /// <summary>
        /// How the receipt is being worked on: a draft is checked in, one in progress is started.
        /// </summary>
        public OrderStateType OrderState => Status switch
        {
            OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptStatus.Draft => OrderStateType.CheckIn,
            OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptStatus.InProgress or OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptStatus.Processing => OrderStateType.Started,
            _ => OrderStateType.Other
        };

        /// <summary>
        /// Asks whether to delete the receipt: Yes when confirmed, No otherwise (this question
        /// offers no quick delete).
        /// </summary>
        private async Task<DeleteDialogResponse> ShowDeleteDialogAsync(BaseChildControl window)
        {
            // A null Model passes a null number to the dialog. The boolean answer is mapped to
            // only Yes or No.
            var confirmed = await _messageDialog.ShowDeleteDialog(Model?.Number);

            return new DeleteDialogResponse { Result = confirmed ? ResponseResultType.Yes : ResponseResultType.No };
        }

        /// <summary>
        /// Shown only when cartons are in use and the item form builder settings list a
        /// CasePerPallet option among the selected display options. A missing settings object,
        /// field or option list counts as false.
        /// </summary>
        private bool ShowCasePerPalletColumn()
        {
            var value = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions
                ?.Any(x => x.Type == DisplaySelectorType.CasePerPallet) ?? false;
            
            return UseCartons && value;
        }

        /// <summary>
        /// Same null-to-false rule, read from the NumOfPallets settings entry and matched against
        /// the CasePerPallet option type, and also gated by UseCartons.
        /// </summary>
        private bool ShowNumOfPalletsColumn()
        {
            var value = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions
                ?.Any(x => x.Type == DisplaySelectorType.CasePerPallet) ?? false;
            
            return UseCartons && value;
        }

        private bool ShowAreaColumn()
        {
            // The ShowArea flag is checked first, so the settings are not consulted when it is
            // off. Otherwise the receipt Area setting's DisplayOnUi decides, and missing settings
            // mean hidden.
            if (!ShowArea)
            {
                return false;
            }
            
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemReceipt?.Area?.DisplayOnUi ?? false;
        }

        /// <summary>
        /// The brand, category and channel columns follow their feature flags directly, with no
        /// form builder setting involved.
        /// </summary>
        private bool ShowBrandColumn()
        {
            return UseBrands;
        }

        private bool ShowCategoryColumn()
        {
            return UseCategories;
        }

        private bool ShowChannelColumn()
        {
            return CanShowChannels;
        }

        /// <summary>
        /// Checked lines take priority over the current row. If any line is checked, deletion is
        /// allowed only when at least one checked line is not a group sub-item and every checked
        /// line's CanDelete returns true. For example, two checked sub-items give false, while one
        /// sub-item and one plain line that both allow deletion give true.
        /// </summary>
        private bool CanDeleteItems()
        {
            if (Items?.Any(x => x.Selected) ?? false)
            {
                var selected = Items.Where(x => x.Selected).ToList();

                if (selected.All(s => s is ItemReceiptGroupSubItemViewModel))
                {
                    return false;
                }

                return selected.All(s => s.CanDelete());
            }

            // With nothing checked, the decision falls back to the current row, and no row, an
            // empty placeholder row or a null Items list gives false.
            if (SelectedItem == null || SelectedItem.IsEmptyItem || Items == null)
            {
                return false;
            }

            // The current row must not be an empty placeholder, a group sub-item or a group
            // footer, and must allow deletion. The check reads both SelectedOrderItem and
            // SelectedItem.
            return !SelectedOrderItem.IsEmptyItem && SelectedItem is not ItemReceiptGroupSubItemViewModel 
                && SelectedOrderItem is not ItemReceiptGroupFooterItemViewModel && SelectedItem.CanDelete();
        }
        
        /// <summary>
        /// Lines to delete come from the passed list, else from the checked lines, else from the
        /// current row.
        /// </summary>
        private void DeleteItems(IList<ItemReceiptItemViewModel> selectedOrderItems = null)
        {
            // When no list is passed, ToList makes a separate list, so removing from Items inside
            // the loop does not disturb the enumeration.
            var selected = selectedOrderItems ?? Items.Where(x => x.Selected).ToList();

            // A caller-supplied empty list gets the current row appended to it, just like the
            // checked-lines list.
            if (selected.Count == 0 && SelectedOrderItem != null && !SelectedOrderItem.IsEmptyItem)
            {
                selected.Add(SelectedOrderItem);
            }

            foreach (var model in selected)
            {
                DeleteItem(model);
            }

            // Row numbers and totals are recomputed once after the whole batch rather than per
            // removed line.
            UpdateRowNumbers();

            UpdateTotal();
        }

        #region Methods definition

        #region Refresh methods

        /// <summary>
        /// Always delegates to RefreshInternal, whatever the externalRefresh value.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await RefreshInternal();
        }

        #endregion

        #region Search methods

        /// <summary>
        /// Skip 0 marks a first page and replaces the collection, while later pages append. For
        /// example, Skip 0 with 20 results replaces the list, and Skip 20 with no results leaves it
        /// and returns false.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var warehouses = await _warehouseService.Search(filter.GetNameFilter());
            // The results are turned into an array once (reused if already an array), so the
            // collection and the Any check do not enumerate the search result twice.
            var items      = warehouses as WarehouseDto[] ?? warehouses.ToArray();

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
            }
            else
            {
                Warehouses.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Same paging as SearchWarehouses but fills TransferToWarehouses, so the two pickers keep
        /// separate lists.
        /// </summary>
        private async Task<bool> SearchTransferToWarehouses(SearchFilterModel filter)
        {
            var warehouses = await _warehouseService.Search(filter.GetNameFilter());
            var items      = warehouses as WarehouseDto[] ?? warehouses.ToArray();

            if (filter.Skip == 0)
            {
                TransferToWarehouses = new ObservableRangeCollection<WarehouseDto>(items);
            }
            else
            {
                TransferToWarehouses.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Id is cleared and the typed name is stored under AddNewSearch in the shared ViewParams
        /// before the warehouse editor is shown.
        /// </summary>
        private void AddNewWarehouse(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var result = _navigationExplorer.ShowWarehouseEdit();

            // The warehouse is taken only when the result has a value, that value is true and it
            // carries a WarehouseDto output. A cancelled or empty result leaves Warehouse
            // unchanged.
            if (result.Result.HasValue)
            {
                if (result.Result.Value && result.HasOutputResult<WarehouseDto>())
                {
                    Warehouse = result.GetOutputResult<WarehouseDto>();
                }
            }
        }

        /// <summary>
        /// Unlike the warehouse searches, the whole filter is sent to the service, not just its
        /// name filter.
        /// </summary>
        private async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
        {
            var paymentTerms = await _paymentTermService.Search(filter);
            var items        = paymentTerms as PaymentTermDto[] ?? paymentTerms.ToArray();

            if (filter.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(items);
            }
            else
            {
                PaymentTerms.AddRange(items);
            }

            return items.Any();
        }

        #endregion
        
        /// <summary>
        /// The receipt is saved and reloaded first, and the available reports are initialised.
        /// Without a barcode label report it stops silently. A null file model means nothing is
        /// queued.
        /// </summary>
        private async Task ExportItemBarcodes()
        {
            await SaveAndReload();
            
            var model = GetReportParamModel(isPreview: false, isQuickPrint: false);
            await _itemReceiptInitManager.InitAvailableReports();
            if (!model.ReportViewModels.TryGetValue(_itemReceiptPrintService.BarcodeLabels, out var reportViewModel))
            {
                return;
            }

            // The printed label quantity held by the init manager is passed along with the report
            // parameters.
            var report = _itemReceiptPrintService.GetItemBarcodeReport(model, _itemReceiptInitManager.PrintedLabelQty);
            var fileModel = await _itemReceiptPrintService.GetReportFileModels(report, model.ReportOutputType);
            if (fileModel != null)
            {
                var queuedReport = await _itemReceiptPrintService.GetNewPrintQueueItemModel(model, reportViewModel, fileModel);
                AddToPrintQueueAndShowPreview(queuedReport);
            }
        }
        
        #region Report methods

        /// <summary>
        /// If the changed-check and quick save returns false, this returns true without producing a
        /// report. Otherwise it succeeds when the print service returns a non-null saved report.
        /// </summary>
        private async Task<bool> SaveReport(BaseChildControl window)
        {
            if (!await CheckChangedAndQuickSave(skipThrowException: true))
            {
                return true;
            }

            var model = GetReportParamModel(isPreview: false, isQuickPrint: false);
            return await _itemReceiptPrintService.SaveReport(model, false) != null;
        }

        /// <summary>
        /// Differs from SaveReport only in building the parameters with QuickSave set.
        /// </summary>
        private async Task<bool> QuickSaveReport(BaseChildControl window)
        {
            if (!await CheckChangedAndQuickSave(skipThrowException: true))
            {
                return true;
            }

            var model = GetReportParamModel(isPreview: false, isQuickPrint: true);
            return await _itemReceiptPrintService.SaveReport(model, false) != null;
        }

        /// <summary>
        /// Follows the same steps as ExportItemBarcodes, then clears the unsaved-changes flag. It
        /// returns true on every path, including when no barcode label report is available.
        /// </summary>
        private async Task<bool> PrintReport(BaseChildControl window)
        {
            await SaveAndReload();
        
            var model = GetReportParamModel(isPreview: false, isQuickPrint: false);
            await _itemReceiptInitManager.InitAvailableReports();
            if (!model.ReportViewModels.TryGetValue(_itemReceiptPrintService.BarcodeLabels, out var reportViewModel))
            {
                return true;
            }
        
            var report = _itemReceiptPrintService.GetItemBarcodeReport(model, _itemReceiptInitManager.PrintedLabelQty);
            var fileModel = await _itemReceiptPrintService.GetReportFileModels(report, model.ReportOutputType);
            if (fileModel != null)
            {
                var queuedReport = await _itemReceiptPrintService.GetNewPrintQueueItemModel(model, reportViewModel, fileModel);
                
                AddToPrintQueueAndShowPreview(queuedReport);
            }

            // Runs whether or not a file model was produced, since the receipt was already saved
            // above.
            await NotifyHasUnsavedChangesChanged(false);
        
            return true;
        }

        /// <summary>
        /// Unlike PrintReport, this clears the unsaved-changes flag only when a file was actually
        /// queued.
        /// </summary>
        private async Task<bool> QuickPrintReport(BaseChildControl window)
        {
            await SaveAndReload();
        
            var model = GetReportParamModel(isPreview: false, isQuickPrint: true);
            
            await _itemReceiptInitManager.InitAvailableReports();
            if (!model.ReportViewModels.TryGetValue(_itemReceiptPrintService.BarcodeLabels, out var reportViewModel))
            {
                return true;
            }
        
            var report = _itemReceiptPrintService.GetItemBarcodeReport(model, _itemReceiptInitManager.PrintedLabelQty);
            var fileModel = await _itemReceiptPrintService.GetReportFileModels(report, model.ReportOutputType);
            if (fileModel != null)
            {
                var queuedReport = await _itemReceiptPrintService.GetNewPrintQueueItemModel(model, reportViewModel, fileModel);
                AddToPrintQueueAndShowPreview(queuedReport, isQuickPrint: true);

                await NotifyHasUnsavedChangesChanged(false);
            }
        
            return true;
        }

        #endregion

        #region Managing methods

        private async Task RefreshView()
        {
            // Waits 50 milliseconds before the items view is refreshed.
            await Task.Delay(50);
            ItemsView.Refresh();
        }

        /// <summary>
        /// Shows the busy state, saves with no window, then re-initialises this view model from the
        /// save result so fields reflect the stored receipt. It returns true on completion.
        /// </summary>
        private async Task<bool> SaveAndReload()
        {
            Wait(true);

            var result = await _itemReceiptSaveManager.Save(null, this, true, false);
            await _itemReceiptInitManager.Init(this, result);

            Wait(false);
            return true;
        }
        
        private async Task<bool> SaveDraft(BaseChildControl window)
        {
            // Success means the save returned a value. Serial numbers are saved afterwards
            // whatever that result was.
            var result = (await _itemReceiptSaveManager.Save(window, this, true, true)).HasValue;
            await SaveSerialNumbersAsync();
            
            return result;
        }

        /// <summary>
        /// A null window returns false without deleting anything.
        /// </summary>
        private async Task<bool> Delete(BaseChildControl window)
        {
            if (window != null)
            {
                // Checked-in or started receipts are deleted without a question; only other states
                // go through the confirmation dialog.
                if (OrderState == OrderStateType.CheckIn || OrderState == OrderStateType.Started)
                {
                    await _itemReceiptSaveManager.Delete(window);

                    return true;
                }

                var responseResult = await ShowDeleteDialogAsync(window);

                if (responseResult.Result == ResponseResultType.Yes)
                {
                    await _itemReceiptSaveManager.Delete(window);

                    return true;
                }

                if (responseResult.Result == ResponseResultType.YesQuickDelete)
                {
                    await _itemReceiptSaveManager.Delete(window);

                    return true;
                }
            }

            return false;
        }

        #endregion

        private void OpenChannelInfo(ItemReceiptItemViewModel model)
        {
            // The description is the text marked ShowAsDefault, or null when no description has
            // that mark.
            ItemChannelInfoDetailedPanel.Show(new ItemChannelInfoDetailedPanelModel
            {
                Id = model.Model.ItemId,
                Description = model.Descriptions.FirstOrDefault(x => x.ShowAsDefault)?.Text
            });
        }

        private async Task UpdateInventoryLocations()
        {
            // Without a warehouse id there is nothing to look up, so the lines keep their current
            // locations.
            if (Warehouse?.Id == null)
            {
                return;
            }

            var nonEmptyItems = Items.Where(x => !x.IsEmptyItem && x.Model.Item.Id.HasValue).ToList();
            var itemIds = nonEmptyItems.Where(x => x.Model.Item.Id.HasValue).Select(x => x.Model.Item.Id.Value).ToList();

            // One call loads the default receive locations for all non-empty lines with an item
            // id.
            var inventoryLocations = await _inventoryLocationService.LoadDefaultByWarehouse(Warehouse.Id.Value, itemIds, InventoryLocationsUsingType.Receive);

            foreach (var viewModel in nonEmptyItems)
            {
                // Each line gets the first location whose ItemId matches its own, or null when
                // none matches, replacing any earlier choice.
                viewModel.SelectedLocation = inventoryLocations.FirstOrDefault(x => x.ItemId == viewModel.Model.ItemId);
            }
        }

        private void OnItemReceiptActionsManagerPanelSaved(object sender, EventArgs e)
        {
            // The actions manager leaves its result in ViewParams under ActionsManagerResult. A
            // null or empty result ends here without saving.
            var list = ViewParams.Get<IEnumerable<ActionModel>>("ActionsManagerResult")?.ToList();

            if (list == null || !list.Any())
            {
                return;
            }

            foreach (var action in list.ToList())
            {
                var vm = Items.FirstOrDefault(x => x.Model.Id == action.ObjectId);

                // Received and Updated actions take their original and new quantities from the
                // line with the same id, with null quantities becoming 0. Other action types are
                // added unchanged.
                if (action.Action == ActionType.Received || action.Action == ActionType.Updated)
                {
                    action.OriginalQty = vm.OriginalQty ?? 0m;
                    action.NewQty      = vm.ReceivedQty ?? 0m;
                    Actions.Add(action);
                    continue;
                }

                Actions.Add(action);
            }

            // Forget starts the save without awaiting it, so this event handler returns before the
            // save finishes.
            Save(null).Forget();
        }

        /// <summary>
        /// Unlike the barcode flows, this does not save first. It needs the ReceiveVendorPO report
        /// and stops silently when that report or the file model is missing.
        /// </summary>
        private async Task PrintProductionLabel()
        {
            var model = GetReportParamModel(isPreview: false);
            await _itemReceiptInitManager.InitAvailableReports();
            if (!model.ReportViewModels.TryGetValue(_itemReceiptPrintService.ReceiveVendorPO, out var productionReportViewModel))
            {
                return;
            }

            var report = _itemReceiptPrintService.GetProductionLabelReport(model);

            var fileModel = await _itemReceiptPrintService.GetReportFileModels(report, model.ReportOutputType);
            if (fileModel == null)
            {
                return;
            }

            var queuedReport = await _itemReceiptPrintService.GetNewPrintQueueItemModel(model, productionReportViewModel, fileModel);
            AddToPrintQueueAndShowPreview(queuedReport);
        }

        private void OpenItemQuickView(long? itemId)
        {
            // A null item id opens nothing.
            if (itemId == null)
            {
                return;
            }
            ItemQuickViewDetailedPanel.Show(itemId);
        }

        #endregion
        
        #region Standard Order Handler
        
        public async Task LoadOrderChecklistAsync(bool skipIfEmptyCategories = false)
        {
            // Collects the distinct category ids of the non-empty lines. For example, lines with
            // categories 3 and 5, and 5, give [3, 5].
            var selectedCategories = OrderItems.Where(x => !x.IsEmptyItem && x.SelectedCategories?.Count > 0)
                                               .SelectMany(x => x.SelectedCategories)
                                               .Where(x => x.Id.HasValue)
                                               .Select(x => x.Id!.Value)
                                               .Distinct()
                                               .ToList();

            // With skipIfEmptyCategories set and no categories found, the current checklist is
            // left in place instead of being searched again.
            if (skipIfEmptyCategories && !selectedCategories.Any())
            {
                return;
            }
            
            // The search asks for at most one checklist matching the receipt type, the selected
            // brand ids and the category ids.
            var checkLists = await _orderChecklistService.Search(new OrderChecklistFilter
            {
                Type = BusinessObjectType.ItemReceipt,
                RequiredSearchByBrands = true,
                RequiredSearchByCategories = true,
                BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds = selectedCategories,
                Skip = 0,
                Take = 1
            });
            
            // The first match, or null when the search returns none, becomes the receipt's
            // checklist.
            OrderChecklist = checkLists.FirstOrDefault();
        }
        
        #endregion
    }
}
