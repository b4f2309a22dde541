/*
 * Handles the pick order editor's line actions: serial and shipping scans, bulk picked-quantity
 * changes, opening linked purchase orders and vendors, route display, auto-printing split orders,
 * line attention flags, location tags, the substitute items panel and line view model creation.
 * The scan and substitute actions first check changed item locations, and shipping scans save the
 * order when it or its lines are new, so a real order id exists. Attention changes update the
 * item, its header and the order, then send refresh messages and reload the data. The substitute
 * panel is created, subscribed, shown and destroyed within one call, and its Saved event reloads
 * the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.Models;
using OMS.ViewModels.LocationTags;
using OMS.Navigation;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Print;
using OMS.Core.Base.Security;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Reports;
using Newtonsoft.Json;
using EventMessageTypes = OMS.Utils.Helpers.Messenger.EventMessageTypes;

namespace OMS.ViewModels.PickOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
    {
        private async Task<bool> ScanSerialNumbers(PickOrderItemViewModel pickOrderItem)
        {
            // The flag IsNotReservedItem && IsReserved is passed in two places. The loader fetches
            // serial numbers for one ship order item when the line links to exactly one. Otherwise
            // it loads them for every saved line through SerialNumbersSource.
            return await ScanBarcodes(SerialNumberExtensions.ProcessScanBarcode, "SerialNumbers", pickOrderItem.IsNotReservedItem && pickOrderItem.IsReserved,
                _ => pickOrderItem.ShipOrderItemIds.Count == 1 ? _shipOrderItemService.LoadSerialNumbers(pickOrderItem.ShipOrderItemIds.First()) : SerialNumbersSource(),
                pickOrderItem.IsNotReservedItem && pickOrderItem.IsReserved, pickOrderItem);
        }

        /// <summary>
        /// This is async void, so callers cannot await it, and an exception here is raised on the
        /// synchronization context.
        /// </summary>
        private async void ScanShippingItems()
        {
            if (!await CheckChangedItemLocations())
            {
                return;
            }
            
            // A new order or any new line must be saved first, so that Model.Id holds a value for
            // the dialog.
            if (Model.Id == null || Items.Any(x => x.IsNewItem))
            {
                // CheckNewItems returns false only on Cancel. If the answer is No, the new lines
                // are removed, and SaveAndReload still runs for a new order.
                if (!CheckNewItems())
                {
                    return;
                }

                await SaveAndReload();
            }
            
            // The id is placed in ViewParams before the dialog is shown.
            ViewParams["Id"] = Model.Id;
            _navigationExplorer.ShowScanShippingItemsDialog();
            // IsFullyScanned is read again from the service after the dialog call returns. The
            // check is skipped when the order still has no id.
            if (Model.Id != null)
            {
                IsFullyScanned = await _service.FullyScanned(Model.Id.Value);
            }
        }

        private bool CheckNewItems()
        {
            var newItems = Items.Where(x => x.IsNewItem).ToList();
            if (newItems.Count == 0)
            {
                return true;
            }

            // Yes keeps the new lines, No removes them and continues, and Cancel stops the caller.
            var result = _messageDialog.Show("Are you sure you want to add a new item to Pick Order? \r\n\r\nNote: New item will also be added to linked Sale order and Ship Order",
                MessageType.Info, MessageBoxButton.YesNoCancel);
            if (result == MessageBoxResult.Cancel)
            {
                return false;
            }

            if (result == MessageBoxResult.No)
            {
                Items.RemoveRange(newItems);
            }

            return true;
        }

        private async Task<bool> EmailReport(BaseChildControl window)
        {
            // Only in-progress orders are offered a save. The email is sent whatever the answer
            // is.
            if (Status == PickOrderStatus.InProgress)
            {
                await AskToSaveOrder();
            }

            return await EmailReport();
        }

        private async Task AskToSaveOrder()
        {
            if (_messageDialog.Show(Dictionary.YouWantToSaveOrder, MessageType.Info, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                await SaveAndReload();
            }
        }

        private async Task<bool> EmailReport(bool printCurrency = false)
        {
            // The second argument to GetReportParamModel is always false here. Only the currency
            // flag varies.
            return await _pickOrderPrintService.EmailReport(GetReportParamModel(printCurrency, false));
        }
        
        private Task<IDictionary<long, IList<string>>> SerialNumbersSource()
        {
            // The result maps each saved line's id to its ship order item ids. Unsaved lines are
            // skipped, and a null Items gives an empty map.
            var pickOrderItemShipOrderItemIds = (Items ?? new ObservableRangeCollection<PickOrderItemViewModel>())
                .Where(i => i.Model.Id != null).ToDictionary(i => i.Model.Id.Value, i => i.Model.ShipOrderItemIds);
            return _shipOrderItemService.LoadSerialNumbers(pickOrderItemShipOrderItemIds);
        }
        
        private bool CanLoadPickQty()
        {
            // The selected rows are checked, or every row when none is selected.
            var selectedRows = Items?.Where(x => x.Selected).ToList() ?? new List<PickOrderItemViewModel>();
            if (selectedRows.Count == 0)
            {
                selectedRows = Items?.ToList() ?? new List<PickOrderItemViewModel>();
            }
            // All returns true on an empty list, so an order with no rows also disables the
            // command.
            if (selectedRows.All(x => x.IsEmptyItem))
            {
                return false;
            }

            return Status == PickOrderStatus.InProgress;
        }

        private void LoadPickQty()
        {
            // Use SELECTED rows first (respect current selection)
            var rowsToProcess = Items.Where(x => x.Selected).ToList();
            
            // If no rows are selected, use ALL displayed rows as fallback
            if (rowsToProcess.Count == 0)
            {
                // Rows already marked as selected may include headers and empty rows. The filter
                // below removes both kinds.
                rowsToProcess = Items.Where(x => !x.IsEmptyItem).ToList();
            }
            
            // Filter out headers and empty items
            rowsToProcess = rowsToProcess.Where(orderItem => !orderItem.IsEmptyItem && !orderItem.IsHeader).ToList();
            
            foreach (var i in rowsToProcess)
            {
                // The suggested quantity overwrites any picked quantity already entered on these
                // rows.
                i.PickedQty = i.SuggestedQty;
            }
        }

        /// <summary>
        /// Uses the same rule as CanLoadPickQty: some non-empty row in the selection, or in all
        /// rows, and the order must be in progress.
        /// </summary>
        private bool CanSetZeroQty()
        {
            var selectedRows = Items?.Where(x => x.Selected).ToList() ?? new List<PickOrderItemViewModel>();
            if (selectedRows.Count == 0)
            {
                selectedRows = Items?.ToList() ?? new List<PickOrderItemViewModel>();
            }
            if (selectedRows.All(x => x.IsEmptyItem))
            {
                return false;
            }

            return Status == PickOrderStatus.InProgress;
        }

        private void SetZeroQty()
        {
            // Use SELECTED rows first (respect current selection)
            var rowsToProcess = Items.Where(x => x.Selected).ToList();
            
            // If no rows are selected, use ALL displayed rows as fallback
            if (rowsToProcess.Count == 0)
            {
                // Use all unpicked rows only, for batch operations
                rowsToProcess = Items.Where(x => !x.PickedQty.HasValue && !x.IsEmptyItem).ToList();
            }
            else
            {
                // When rows ARE selected, set zero qty only for selected rows with non-zero qty
                rowsToProcess = rowsToProcess.Where(x => (!x.PickedQty.HasValue || x.PickedQty != 0) && !x.IsEmptyItem).ToList();
            }
            
            // With no selection, only rows that have no picked quantity are set. Quantities the
            // user already entered are kept.
            rowsToProcess.ForEach(x => x.PickedQty = 0);
        }

        private void FillPickQty()
        {
            // Does nothing when updates are not allowed, no row is selected, or the selected row
            // is a header.
            if (!IsAllowUpdate || SelectedItem == null || SelectedItem.IsHeader)
            {
                return;
            }

            // A non-reserved line is filled with its full Qty. Other lines are filled with
            // AllocatedQty.
            SelectedItem.PickedQty = SelectedItem.IsNotReservedItem ? SelectedItem.Qty : SelectedItem.AllocatedQty;
        }
        
        private async Task<bool> OpenPurchaseOrder(NameDto model)
        {
            // A missing model or id returns false without showing any notification.
            if (model?.Id == null)
            {
                return false;
            }
    
            // Opening a purchase order requires the PurchasingWrite role. A null user or role list
            // counts as no access and shows the access-denied error.
            if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.PurchasingWrite) == true && model.Id != null)
            {
                await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, model.Id);
            }
            else
            {
                _sendNotificationManager.Error(Dictionary.m_AccessDenied);
                return false;
            }
    
            return true;
        }
        
        private async Task<bool> OpenVendor(NameDto model)
        {
            // Opening a vendor checks the QuotingRead role, not a purchasing role. Without it, the
            // access-denied error is shown and false is returned.
            if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.QuotingRead) == true && model.Id != null)
            {
                await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, model.Id);
            }
            else
            {
                _sendNotificationManager.Error(Dictionary.m_AccessDenied);
                return false;
            }
    
            return true;
        }

        private void UpdateRouteInfo()
        {
            // All route entries are gathered from every line that has routes.
            var allRoutes = Items
                .Where(x => x.Routes != null && x.Routes.Count > 0)
                .SelectMany(x => x.Routes)
                .Select(x => x.Route)
                .ToList();

            // Entries are made distinct by route id and stop. For example, two lines both on route
            // 7, stop 2 collapse to one entry. If one of them is on stop 3 instead, there are two
            // entries.
            var distinctRoutes = allRoutes
                .GroupBy(x => new { x.Id, x.Stop })
                .Select(x => x.First())
                .ToList();

            // Route info is shown only when exactly one route and stop pair remains. Otherwise
            // RouteNumber and StopNumber are cleared to null.
            ShowRouteInfo = distinctRoutes.Count == 1;

            RouteNumber = ShowRouteInfo ? distinctRoutes.FirstOrDefault()?.Name : null;
            StopNumber = ShowRouteInfo ? distinctRoutes.FirstOrDefault()?.Stop : null;
            // The column selector is refreshed after ShowRouteInfo and the numbers change.
            ColumnSelector.Refresh();
        }

        private async Task TriggerSplitPickOrderAutoPrintAsync(ProcessPickOrderResult result, CompanySettingsDto settings)
        {
            // Returns early unless the result asks for printing and lists at least one new pick
            // order id.
            if (result?.PrintNeeded != true || result.NewPickOrderIds == null || !result.NewPickOrderIds.Any())
            {
                return;
            }

            // The configured print station must parse as a non-empty Guid. Otherwise nothing is
            // printed.
            if (!Guid.TryParse(settings?.PrintStationIdForSplitPickOrders, out var stationId) || stationId == Guid.Empty)
            {
                return;
            }

            foreach (var newId in result.NewPickOrderIds)
            {
                try
                {
                    // Each new pick order gets its own message: one copy of the item barcode
                    // report, with its single id serialized to JSON as the report parameters.
                    var message = new PrintMessageDto
                    {
                        PrintStationId = stationId,
                        ReportType = ReportTypes.PickOrderItemBarcode,
                        PrintParams = JsonConvert.SerializeObject(new ReportRequestByIdsModel { Ids = new List<long> { newId } }),
                        NumberOfCopies = 1
                    };
                    await _printStationService.SendPrintMessage(message);
                }
                catch
                {
                    // If one print fails, continue with others.
                }
            }
        }
        #region Attention Commands

        public AsyncDelegateCommand<PickOrderItemViewModel> MarkItemAttentionNeededCommand => GetAsyncCommand<AsyncDelegateCommand<PickOrderItemViewModel>, PickOrderItemViewModel>(() => MarkItemAttentionNeededCommand, MarkItemAttentionNeeded);
        public AsyncDelegateCommand<PickOrderItemViewModel> RemoveItemAttentionNeededCommand => GetAsyncCommand<AsyncDelegateCommand<PickOrderItemViewModel>, PickOrderItemViewModel>(() => RemoveItemAttentionNeededCommand, RemoveItemAttentionNeeded);

        /// <summary>
        /// True when either the order itself or any of its lines needs attention.
        /// </summary>
        public bool HasAnyAttentionNeeded => AttentionNeeded || HasLineAttentionNeeded;

        /// <summary>
        /// A null Items list counts as no line attention.
        /// </summary>
        public bool HasLineAttentionNeeded => Items?.Any(x => x.AttentionNeeded) == true;

        public IList<PickOrderItemViewModel> LineAttentionItems
        {
            get
            {
                if (Items == null)
                {
                    return new List<PickOrderItemViewModel>();
                }

                var attentionItems = new List<PickOrderItemViewModel>();
                for (var i = 0; i < Items.Count; i++)
                {
                    if (Items[i].AttentionNeeded)
                    {
                        // Reading this property rewrites LineNumber on each flagged row to its
                        // 1-based position in Items. For example, flagged rows at indexes 0 and 3
                        // get LineNumber 1 and 4.
                        Items[i].LineNumber = i + 1;
                        attentionItems.Add(Items[i]);
                    }
                }

                return attentionItems;
            }
        }

        private async Task<bool> MarkItemAttentionNeeded(PickOrderItemViewModel item)
        {
            // A null item or an item without a model returns false without saving anything.
            if (item?.Model == null) return false;
            
            // Set attention needed to true
            item.Model.AttentionNeeded = true;
            
            // Update the view model state
            await item.PopulateModelChanges();
            
            // Save the header if it exists
            if (item.PickOrderHeader != null)
            {
                // The header flag is recomputed from every line, so it stays true while any line
                // still needs attention.
                item.PickOrderHeader.Model.AttentionNeeded = Items.Any(x => x.AttentionNeeded);
                await item.PickOrderHeader.PopulateModelChanges();
                await item.PickOrderHeader.Save();
            }
            
            // Save the item
            var saveResult = await item.Save();
            
            // Save the pick order to ensure header is updated
            if (saveResult)
            {
                // The order is saved only after the item saves successfully. Save's result does
                // not change the return value.
                var result = await Save(null);
            }
            
            // Update UI
            if (saveResult)
            {
                // Both attention commands are re-evaluated, since marking a line changes which of
                // them applies.
                MarkItemAttentionNeededCommand.RaiseCanExecuteChanged();
                RemoveItemAttentionNeededCommand.RaiseCanExecuteChanged();
                
                // Refresh the editor via messenger
                Messenger.Send(item.Model, EventMessageTypes.RefreshLineAttentionEditorMessage);
                // Refresh messages are sent for the line model and then twice for the order model,
                // once per message type, before the data is reloaded.
                Messenger.Send(Model, EventMessageTypes.RefreshLineAttentionEditorMessage);
                Messenger.Send(Model, EventMessageTypes.RefreshRowErrorAndAttentionMessage);

                await RefreshData();
            }
            else
            {
                // Revert the change if save failed
                item.Model.AttentionNeeded = false;
                // If the item save fails, only the item's flag is restored and pushed back to the
                // view model.
                await item.PopulateModelChanges();
            }
            
            return saveResult;
        }
        
        private async Task<bool> RemoveItemAttentionNeeded(PickOrderItemViewModel item)
        {
            // This mirrors MarkItemAttentionNeeded with the flag cleared: header recompute, item
            // save, order save, messages and refresh.
            if (item?.Model == null) return false;
            
            // Set attention needed to false
            item.Model.AttentionNeeded = false;
            
            // Update the view model state
            await item.PopulateModelChanges();
            
            // Save the header if it exists
            if (item.PickOrderHeader != null)
            {
                // The header keeps its flag when another line is still flagged. It is cleared only
                // when no line needs attention.
                item.PickOrderHeader.Model.AttentionNeeded = Items.Any(x => x.AttentionNeeded);
                await item.PickOrderHeader.PopulateModelChanges();
                await item.PickOrderHeader.Save();
            }
            
            var saveResult = await item.Save();
            
            // Save the pick order to ensure header is updated
            if (saveResult)
            {
                var result = await Save(null);
            }
            
            // Update UI
            if (saveResult)
            {
                MarkItemAttentionNeededCommand.RaiseCanExecuteChanged();
                RemoveItemAttentionNeededCommand.RaiseCanExecuteChanged();
                
                // Refresh the editor via messenger
                Messenger.Send(item.Model, EventMessageTypes.RefreshLineAttentionEditorMessage);
                Messenger.Send(Model, EventMessageTypes.RefreshLineAttentionEditorMessage);
                Messenger.Send(Model, EventMessageTypes.RefreshRowErrorAndAttentionMessage);

                await RefreshData();
            }
            else
            {
                // Revert the change if save failed
                item.Model.AttentionNeeded = true;
                // On a failed save, the line is flagged again.
                await item.PopulateModelChanges();
            }
            
            return saveResult;
        }
        
        #endregion

        #region Location Tag Methods
        public AsyncDelegateCommand<LocationTagRowViewModel> ReduceLocationTagCommand => GetAsyncCommand<AsyncDelegateCommand<LocationTagRowViewModel>, LocationTagRowViewModel>(() => ReduceLocationTagCommand, ReduceLocationTag);
        public SimpleAsyncDelegateCommand ReduceAllLocationTagsCommand => GetAsyncCommand(() => ReduceAllLocationTagsCommand, ReduceAllLocationTags);

        public AsyncDelegateCommand<LocationTagRowViewModel> OpenLocationTagHistoryCommand => GetAsyncCommand<AsyncDelegateCommand<LocationTagRowViewModel>, LocationTagRowViewModel>(() => OpenLocationTagHistoryCommand, _ => _locationTagsController.OpenHistory(Id, BusinessObjectType.PickOrder));

        private async Task InitLocationTags()
        {
            // The row, all and history commands are attached to the tag list before it is loaded.
            LocationTags.OpenRowCommand = ReduceLocationTagCommand;
            LocationTags.OpenAllCommand = ReduceAllLocationTagsCommand;
            LocationTags.OpenHistoryCommand = OpenLocationTagHistoryCommand;

            // Tags are loaded for this order's Id under the PickOrder business object type.
            await _locationTagsController.Load(LocationTags, Id, BusinessObjectType.PickOrder);
        }

        private Task<bool> ReduceLocationTag(LocationTagRowViewModel row)
        {
            // An unsaved order passes id 0, and a null row passes a null row id.
            return _locationTagsController.OpenReduceFromZone(LocationTags, Id.GetValueOrDefault(), row?.Id);
        }

        private Task ReduceAllLocationTags()
        {
            // Passing no row id opens the reduce dialog for the order as a whole.
            return _locationTagsController.OpenReduceFromZone(LocationTags, Id.GetValueOrDefault());
        }

        #endregion

        #region Substitute Item Methods

        public SimpleAsyncDelegateCommand SubstituteItemsCommand => GetAsyncCommand(() => SubstituteItemsCommand, SubstituteItemsAsync, CanSubstituteItems);
        public PickOrderSubstituteItemsPanelViewModel SubstituteItemsPanelViewModel { get; private set; }

        private async Task SubstituteItemsAsync()
        {
            // Changed item locations are checked first. A false result cancels the substitution.
            if (!await CheckChangedItemLocations())
            {
                return;
            }

            if (SubstituteItemsPanelViewModel == null)
            {
                // A new panel is resolved and initialized each time no panel is held.
                var viewModel = DependencyLocator.Resolve<PickOrderSubstituteItemsPanelViewModel>();
                await viewModel.Initialize();
                InitSubstituteItemsPanel(viewModel);
                // The panel is subscribed before it is shown and torn down as soon as it closes,
                // so a save raised while it is open refreshes this order.
                await viewModel.ShowDialog(CreateSubstituteItemsPanelModel());
                DestroySubstituteItemsPanel();
            }
            else
            {
                // A panel that is already held is reused and shown again without resubscribing.
                await SubstituteItemsPanelViewModel.ShowDialog(CreateSubstituteItemsPanelModel());
            }
        }

        /// <summary>
        /// The panel input for the selected line: its item, quantity, sale price, the order's
        /// customer when it has only one, and the line's id.
        /// </summary>
        private PickOrderSubstituteItemsPanelModel CreateSubstituteItemsPanelModel()
        {
            // SelectedItem is read without a null check, so a line must be selected before this is
            // called. Missing ids, quantities and rates become 0.
            var item = SelectedItem.Model;
            return new PickOrderSubstituteItemsPanelModel
            {
                ItemId = item.ItemId.GetValueOrDefault(),
                ItemName = SelectedItem.ItemName,
                SuggestedQty = item.Qty.GetValueOrDefault(),
                Price = item.SaleOrderItemRate.GetValueOrDefault(),
                CustomerId = Model.Customers?.Count == 1 ? Model.Customers[0].Id : null,
                PickOrderItemIds = item.Id.HasValue ? new List<long> { item.Id.Value } : new List<long>()
            };
        }

        private async void SubstituteItemsPanelViewModel_Saved(object sender, EventArgs e)
        {
            // This is an async void event handler that reloads the order after the panel saves.
            await RefreshInternal();
        }

        private void InitSubstituteItemsPanel(PickOrderSubstituteItemsPanelViewModel substituteItemsPanelViewModel)
        {
            SubstituteItemsPanelViewModel = substituteItemsPanelViewModel;
            // The Saved handler is attached here and detached only in DestroySubstituteItemsPanel.
            SubstituteItemsPanelViewModel.Saved += SubstituteItemsPanelViewModel_Saved;
        }

        private void DestroySubstituteItemsPanel()
        {
            // Does nothing when no panel is held, so calling it twice is harmless.
            if (SubstituteItemsPanelViewModel == null)
            {
                return;
            }

            // The handler is removed before Destroy, and the property is cleared so the next
            // substitution builds a new panel.
            SubstituteItemsPanelViewModel.Saved -= SubstituteItemsPanelViewModel_Saved;
            SubstituteItemsPanelViewModel.Destroy();
            SubstituteItemsPanelViewModel = null;
        }
        #endregion
        
        private PickOrderItemViewModel CreatePickOrderItemViewModel(PickOrderItemModel x)
        {
            var vm = DependencyLocator.Resolve<PickOrderItemViewModel>();
            // Model and ParentViewModel are set before Initialize runs.
            vm.Model = x;
            vm.ParentViewModel = this;
            // Initialize is not awaited, so the rest of this method runs without waiting for it to
            // finish.
            vm.Initialize().Forget();
            vm.IsEmptyItem = false;

            // When case picking is enabled and the line uses a cased unit of measure, a missing
            // case quantity is derived from the item quantity. A stored case quantity is left
            // unchanged.
            if (PickOrderEnableCases && vm.IsCasedUom)
            {
                if (!x.QtyCasePack.HasValue)
                {
                    vm.CalculateCasesByQty();
                }
            }
            
            return vm;
        }
    }
}
