/*
 * Runs the sale order list's bulk actions and their supporting state: closing, deleting, reserving
 * and unreserving the checked orders, editing notes and tags, shipping from an uploaded Excel
 * sheet, loading filter choices and exposing status and label properties. Bulk close and bulk
 * delete both pass the checked ids through ResolveOrdersBlockedByRelatedOrder first. That step
 * asks the user about orders held up by a related order, may ask again before closing, reports
 * what was closed or skipped, and returns the ids still to process or null to stop the action.
 * Service calls are wrapped in Wait(true) and Wait(false) inside try/finally, so the busy state is
 * cleared even when a call throws. NotesToSave is shared state: OpenNotesDialog fills it for the
 * editor, and SaveNotesDialog sends it and then resets it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.NoteOrder;
using OMS.Domain.Models;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Messaging;
using OMS.Remote;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using SimpleInjector;
using Flurl.Http;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using Dictionary = OMS.Resources.Dictionary;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.SaleOrder.Managers;

namespace OMS.ViewModels.SaleOrder.List
{
    public partial class SaleOrdersListViewModel :
        SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>,
        IListViewModelWithStatuses
    {
        #region Private Methods

        // Reports the outcome of a bulk process: a success notification when every order was processed,
        // otherwise a dialog listing what was processed and what was skipped or failed and why.
        private void ShowBulkProcessResults(BulkProcessResult result)
        {
            // A null result, a null order list or an empty order list shows nothing at all, not
            // even a success notice.
            if (result?.Orders == null || result.Orders.Count == 0)
                return;

            // Any outcome other than Processed counts here, so skipped and failed orders are
            // listed together in the dialog.
            List<BulkProcessOrderResult> notProcessed = result.Orders.Where(x => x.Outcome != BulkProcessOutcome.Processed).ToList();
            if (notProcessed.Count == 0)
            {
                // The count shown is the result's own ProcessedCount, not a count of the list, and
                // the dialog is skipped in this case.
                _sendNotificationManager.Success($"{result.ProcessedCount} order(s) processed");
                return;
            }

            StringBuilder summary = new StringBuilder();
            // For example, 3 processed orders and 2 others give "3 order(s) processed, 2 not
            // processed." as the first line.
            summary.Append(result.ProcessedCount).Append(" order(s) processed, ").Append(notProcessed.Count).AppendLine(" not processed.");

            List<string> processedNames = result.Orders.Where(x => x.Outcome == BulkProcessOutcome.Processed)
                                                       .Select(x => GetBulkOrderName(x.SaleOrderNumber, x.SaleOrderId))
                                                       .ToList();
            // The line naming the processed orders is added only when at least one order in the
            // list has the Processed outcome.
            if (processedNames.Count > 0)
                summary.AppendLine().AppendLine(string.Format(Resources.Dictionary.m_bulkProcessedOrders, string.Join(", ", processedNames)));

            foreach (BulkProcessOrderResult order in notProcessed)
            {
                summary.AppendLine();
                // An order with a blank number is shown as "Order" plus its id. Every outcome
                // other than Skipped is labelled "failed".
                summary.Append(string.IsNullOrWhiteSpace(order.SaleOrderNumber) ? $"Order {order.SaleOrderId}" : order.SaleOrderNumber)
                       .Append(" — ")
                       .Append(order.Outcome == BulkProcessOutcome.Skipped ? "skipped" : "failed");
                // The reason is appended after a colon only when it has visible text. Otherwise
                // the line ends at the outcome word.
                if (!string.IsNullOrWhiteSpace(order.Reason))
                    summary.Append(": ").Append(order.Reason);
            }

            _messageDialog.Show(summary.ToString(), MessageType.Info, MessageBoxButton.OK);
        }

        // Asks the user how to handle the selected orders that are blocked by a related order before a bulk
        // process. Returns the ids that may still be processed, or null when none remain.
        private async Task<List<long>> ResolveOrdersBlockedByRelatedOrder(List<long> orderIds)
        {
            // When nothing is blocked, the same list the caller passed in is returned unchanged,
            // no prompt is shown and no summary is reported.
            IList<OrderRelatedStateDto> blocked = await _relatedOrderPrompt.LoadBlockedForProcessing(orderIds);
            if (blocked.Count == 0)
                return orderIds;

            // The user's choices come back as two lists: orders to close (CloseOurs) and orders to
            // leave alone (LeaveAlone).
            RelatedOrderProcessingDecisions decisions = _relatedOrderPrompt.ConfirmBulkProcessing(blocked);

            // When the user declines closing the chosen orders, those orders are skipped instead.
            if (decisions.CloseOurs.Count > 0 && await CloseOrdersChosenInBulkWarning(decisions.CloseOurs) == false)
            {
                // The orders are moved to LeaveAlone and CloseOurs is emptied, so the summary that
                // follows reports them as skipped rather than closed.
                foreach (OrderRelatedStateDto order in decisions.CloseOurs.ToList())
                    decisions.LeaveAlone.Add(order);
                decisions.CloseOurs.Clear();
            }

            // Orders being closed and orders left alone are both excluded from the set still to process.
            List<OrderRelatedStateDto> closing = decisions.CloseOurs.Concat(decisions.LeaveAlone).ToList();
            // For example, 5 checked ids with 2 blocked orders, one chosen for closing and one
            // left alone, leave 3 ids to process.
            List<long> processable = RelatedOrderDecisions.Remaining(orderIds, closing).ToList();

            // The summary is shown before returning, even when no ids remain. In that case it uses
            // the nothing-to-do wording.
            ReportBulkProcessOutcome(processable.Count, decisions);
            // Null, not an empty list, tells BulkCloseOrders and BulkDeleteOrders to stop before
            // any confirmation or service call.
            return processable.Count == 0 ? null : processable;
        }

        // Asks the user to confirm closing the orders chosen during a bulk process. Returns true only if the
        // close is confirmed.
        private Task<bool> CloseOrdersChosenInBulkWarning(IList<OrderRelatedStateDto> orders)
        {
            // The message combines the number of orders with a description built by
            // RelatedOrderDecisions.Describe, and the completed-order warning is appended after a
            // blank line.
            string backedUp = string.Format(
                OMS.Resources.Dictionary.m_relatedOrderCloseAndUnwindOnBulkProcess,
                orders.Count,
                RelatedOrderDecisions.Describe(orders, 10));

            // Returns the dialog's outcome. Yes maps to true, and closing the dialog any other way
            // counts as declined.
            bool accepted = _messageDialog.Show(
                backedUp + "\n\n" + OMS.Resources.Dictionary.m_closingCompletedOrderWarning,
                OMS.Resources.Dictionary.t_relatedOrderClosingHeader,
                MessageType.Warning,
                MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            // The dialog is synchronous, so the task is already complete and the caller's await
            // does not yield.
            return Task.FromResult(accepted);
        }

        // Tells the user which blocked orders were closed and which were skipped, so the bulk process visibly
        // moved on instead of appearing to do nothing.
        private void ReportBulkProcessOutcome(int processedCount, RelatedOrderProcessingDecisions decisions)
        {
            // Holds at most two lines: one for closed orders and one for skipped orders, each
            // added only when its list is non-empty.
            List<string> lines = new List<string>();
            if (decisions.CloseOurs.Count > 0)
                lines.Add(string.Format(
                    Resources.Dictionary.m_relatedOrderBulkProcessSummaryClosed,
                    decisions.CloseOurs.Count,
                    RelatedOrderDecisions.Describe(decisions.CloseOurs, 10)));
            if (decisions.LeaveAlone.Count > 0)
                lines.Add(string.Format(
                    Resources.Dictionary.m_relatedOrderBulkProcessSummarySkipped,
                    decisions.LeaveAlone.Count,
                    RelatedOrderDecisions.Describe(decisions.LeaveAlone, 10)));

            // With both decision lists empty there is nothing to report, so no dialog opens.
            if (lines.Count == 0)
                return;

            string summary = string.Join("\n", lines);
            // When no order is left to process, the summary is wrapped in the nothing-to-do
            // template, so the user sees why the action stopped.
            _messageDialog.Show(processedCount > 0 ? summary : string.Format(Resources.Dictionary.m_relatedOrderBulkProcessNothingToDo, summary), Resources.Dictionary.t_relatedOrderBulkProcessSummary, MessageType.Info);
        }

        public async Task BulkCloseOrders()
        {
            
            // Checked rows are expected to carry an Id, because Value is read directly.
            List<long> orderIds = Items.Where(i => i.Selected == true)
                                        .Select(i => i.Id.Value)
                                        .ToList();

            //check if there is at least one item selected
            if (!orderIds.Any())
            {
                _sendNotificationManager.Warning(Resources.Dictionary.e_NoItemsSelected);
                return;
            }

            // Orders blocked by a related order are resolved with the user first; only the remaining ones are closed.
            orderIds = await ResolveOrdersBlockedByRelatedOrder(orderIds);
            if (orderIds == null)
                return;

            // The count in the confirmation is taken after the related-order step, so it shows
            // only the orders that will actually be sent.
            bool result = _messageDialog.Show(
                string.Format(Resources.Dictionary.m_AreYouSureYouWantToCloseOrders, orderIds.Count),
                string.Format(Resources.Dictionary.t_AreYouSureYouWantTo, Resources.Dictionary.Close),
                MessageType.Warning,
                MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            if (result == false)
                return;
            try
            {
                // Turns the busy state on before the service call. The finally block turns it off
                // even when the call or the refresh throws.
                Wait(true);
                // Only the orders that remain after the related-order decisions are sent.
                bool closed = await _saleOrderService.BulkCloseOrder(new ReasonModel { ItemIds = orderIds });
                // The list is refreshed before the result is checked, so the rows show the server
                // state whether the close succeeded or not.
                await RefreshData();

                if (!closed)
                {
                    _sendNotificationManager.Error(Resources.Dictionary.m_GlogalHttpErrorMessage);
                    return;
                }

                // The success message uses the number of ids sent, not a count confirmed by the
                // server.
                _sendNotificationManager.Success(string.Format(OMS.Resources.Dictionary.l_OrdersProcessedTemplate, orderIds.Count));
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Re-reads the current settings from _companySettingsProvider and copies each display flag
        /// onto the view model. Each flag is followed by a change notification so bindings pick up
        /// the new value.
        /// </summary>
        private async Task CompanySettingsUpdated(CompanySettingsDto model)
        {
            var customerSettings = await _companySettingsProvider.Get();
            UseBrands = customerSettings.CustomerUseBrands;
            RaisePropertyChanged(() => UseBrands);
            UseCategories = customerSettings.CustomerUseCategories;
            RaisePropertyChanged(() => UseCategories);
            UseLabels = customerSettings.ShowLabelsForOrder;
            RaisePropertyChanged(() => UseLabels);
            ShowCustomerDisplayName = customerSettings.ShowCustomerDisplayNameOnOrders;
            RaisePropertyChanged(() => ShowCustomerDisplayName);
            ShowEstimates = customerSettings.ShowEstimates;
            RaisePropertyChanged(() => ShowEstimates);
            ShowRequestOrders = customerSettings.ShowRequestOrders;
            RaisePropertyChanged(() => ShowRequestOrders);
            RenameDraftBucketToEstimates = customerSettings.RenameDraftBucketToEstimates;
            RaisePropertyChanged(() => RenameDraftBucketToEstimates);
            SupportTax = customerSettings.SupportTax;

        }

        private void OpenNotesDialog()
        {
            // Without a focused order there are no notes to edit, so no dialog opens.
            if (SelectedModel is null)
                return;

            // Each stored note is mapped to an editable model tagged as a sale order note.
            IEnumerable<OrderNoteModel> notes = SelectedModel.Notes.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.SaleOrder));

            // The editor works on this same collection, so its edits are what SaveNotesDialog
            // later sends.
            NotesToSave = new ObservableCollection<OrderNoteModel>(notes);

            EditNoteCommand editNoteCommand = new EditNoteCommand();
            // The editor receives an empty tag collection and SaveNotesDialogCommand as the
            // command to run after saving.
            editNoteCommand.Execute( new EditNoteModel
            {
                Notes = NotesToSave,
                BusinessObjectType = BusinessObjectType.SaleOrder,
                Tags = new ObservableCollection<TagModel>(),
                PostSaveCommand = SaveNotesDialogCommand
            });
        }

        private void ApplyTags()
            {
                // Only users with the SaleOrderOwnerManagerCollaborator role may assign tags.
                bool isEditor = _securityManager.CurrentUser.Roles.Contains(UserRoles.SaleOrderOwnerManagerCollaborator);

                List<SaleOrderListItemViewModel> selectedItems = Items.Where(x => x.Selected).ToList();

                // A focused order is required even when rows are checked. Without it, or without
                // the role, nothing happens.
                if (SelectedModel is null || !isEditor)
                    return;

                // When no row is checked, the focused order alone is tagged.
                if (!selectedItems.Any())
                    selectedItems.Add(SelectedModel);

                // Rows without an Id are left out of the ids passed to the dialog.
                ViewParams["Ids"] = selectedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
                ViewParams["OrderType"] = BusinessObjectType.SaleOrder;

                _navigationExplorer.ShowAssignTagsDialog();
                // The refresh starts after the dialog call returns and is not awaited.
                RefreshData().Forget();
            }

        private async Task SaveNotesDialog()
        {
            if (SelectedModel is null)
                return;

            try
            {
                Wait(true);
                // The save targets the focused order and sends the whole edited note collection.
                TargetNoteModel targetModel = new TargetNoteModel
                {
                    Id = SelectedModel?.Id,
                    Notes = NotesToSave
                };

                bool isSaved = await _saleOrderService.SaveSaleOrderNote(targetModel);
                // SelectedModel is checked again because it can change while the save is awaited.
                if (isSaved && SelectedModel != null)
                {
                    // After a successful save the local notes are replaced with the edited ones,
                    // so the row updates without a reload.
                    List<OrderNoteDto> notes = NotesToSave.Select(x => _orderNoteMapper.Map(x)).ToList();

                    SelectedModel.Notes = notes;
                    // OrderNote takes the text of the first note with the Order reference type, or
                    // null when there is none.
                    SelectedModel.OrderNote = SelectedModel.Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order)?.Text;
                }
            }
            finally
            {
                Wait(false);
                // Resetting here means the next dialog starts empty, even if the save failed or
                // threw.
                NotesToSave = new ObservableCollection<OrderNoteModel>();
            }
        }

        private async Task BulkReserveItems()
        {
            List<SaleOrderListItemViewModel> selectedItems = Items.Where(i => i.Selected == true).ToList();

            //check if there is at least one item selected
            if (selectedItems.IsNullOrEmpty())
            {
                _sendNotificationManager.Warning(Resources.Dictionary.e_NoItemsSelected);
                return;
            }

            // Rows without an Id are dropped here, but the confirmation counts all checked rows.
            // For example, 3 checked rows with one missing an Id show 3 in the dialog and pass 2
            // ids to the panel.
            List<long> selectedItemIds = selectedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            bool result = _messageDialog.Show(
                string.Format(Resources.Dictionary.m_AreYouSureYouWantToReserveItemsFromOrders, selectedItems.Count),
                string.Format(Resources.Dictionary.t_AreYouSureYouWantTo, Resources.Dictionary.Reserve),
                MessageType.Warning,
                MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            if (result == false)
                return;

            // Items of the selected orders are reserved in the items panel, which loads their
            // current lines and availability; the list refreshes when the panel saves.
            SaleOrderListViewItemsPanelViewModel.Show(new OMS.ViewModels.Orders.ViewItemsPanel.Models.OrderListViewItemsPanelModel { SaleOrderIds = selectedItemIds });

            // Nothing is awaited before this point; this line only keeps the method asynchronous.
            await Task.CompletedTask;
        }

        private async Task UnReserve()
        {

            List<SaleOrderListItemViewModel> selectedItems = Items.Where(i => i.Selected == true).ToList();
            if (selectedItems.IsNullOrEmpty())
            {
                _sendNotificationManager.Warning(Resources.Dictionary.e_NoItemsSelected);
                return;
            }

            // Every checked row is expected to have an Id, because Value is read directly.
            List<long> selectedItemIds = selectedItems.Select(x => x.Id.Value).ToList();

            bool result = _messageDialog.Show(
                string.Format(Resources.Dictionary.m_AreYouSureYouWantToUnreserveItemsFromOrders, selectedItems.Count),
                string.Format(Resources.Dictionary.t_AreYouSureYouWantTo, Resources.Dictionary.Unreserve),
                MessageType.Warning,
                MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            if (result == false)
                return;

            try
            {
                Wait(true);
                // The call's return value is not inspected, and no success message follows.
                await _saleOrderService.UnReserveOrders(selectedItemIds);
            }
            finally
            {
                Wait(false);
            }

            // The rows are reloaded so they show what is still available to fulfill.
            await RefreshData();
        }

        private async Task BulkDeleteOrders()
        {
            List<long> orderIds = Items.Where(i => i.Selected == true)
                                        .Select(i => i.Id.Value)
                                        .ToList();

            //check if there is at least one item selected
            if (orderIds.IsNullOrEmpty())
            {
                _sendNotificationManager.Warning(Resources.Dictionary.e_NoItemsSelected);
                return;
            }

            // Orders blocked by a related order are resolved with the user first; only the remaining ones are deleted.
            orderIds = await ResolveOrdersBlockedByRelatedOrder(orderIds);
            if (orderIds == null)
                return;

            // The bulk delete dialog confirms, runs the deletion and reports its progress and the
            // skipped orders.
            ViewParams["InputModel"] = orderIds;
            // The orders left after the related-order step are passed to the dialog through
            // ViewParams under "InputModel".
            _navigationExplorer.ShowBulkDeleteSaleOrdersDialog();

            // The list is refreshed once the dialog call returns.
            await RefreshData();
        }

        private async Task LoadParamsAsync()
        {
            // Customer types are reloaded and the selection is rebuilt from scratch each time this
            // runs.
            IList<CustomerTypeDto> customerTypesList = await _customerTypeService.GetAll(true);
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypesList);
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();

            // Initial customer type ids preselect only the matching types that have an Id.
            if (_initCustomerTypeIds?.Count > 0)
            {
                List<CustomerTypeDto> customerTypes = CustomerTypes.Where(x => x.Id.HasValue && _initCustomerTypeIds.Contains(x.Id.Value)).ToList();
                SelectedCustomerTypes.AddRange(customerTypes);
            }

            // Add the default filter customer type to the selection.
            CustomerTypeDto defCustType = await _customerTypeService.GetDefaultFilterCustomerType();
            // The default filter type is added to whatever the initial ids already selected.
            if (defCustType != null)
                SelectedCustomerTypes.Add(defCustType);

            IList<SalesRepresentativeDto> salesRepList = await _salesRepService.GetAllDtoWithNoRep(true);
            SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesRepList);
            // Both rep lists are built from the same loaded data but are separate collections, so
            // the main and alternate selections stay independent.
            AltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesRepList);
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>();

            // A user with the SalesRep role is preselected as the rep, and any initial rep ids are
            // then ignored.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.SalesRep) && _securityManager.CurrentSalesRep != null)
            {
                SelectedSalesReps.Add(_securityManager.CurrentSalesRep);
                DefaultSalesRep = _securityManager.CurrentSalesRep;
            }
            else if (_initSalesRepIds?.Count > 0)
            {
                List<SalesRepresentativeDto> salesReps = SalesReps.Where(x => x.Id.HasValue && _initSalesRepIds.Contains(x.Id.Value)).ToList();
                SelectedSalesReps.AddRange(salesReps);
            }

            // SelectedAltSalesReps is replaced only when initial ids exist. Otherwise its previous
            // value stays.
            if (_initAltSalesRepIds?.Count > 0)
            {
                List<SalesRepresentativeDto> salesReps = AltSalesReps.Where(x => x.Id.HasValue && _initAltSalesRepIds.Contains(x.Id.Value)).ToList();
                SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
            }

            // If the current user is a sales rep restrict the available choices to themselves.
            ApplySalesRepRestrictions();

            // A date range stored in ViewParams overrides the current OrderDateRange.
            if (ViewParams.HasValue<DateRange>("OrderDateRange"))
                OrderDateRange = ViewParams.Get<DateRange>("OrderDateRange");
        }

        public async Task ShowItemAvailability()
        {
            if (Items == null || Items.Count == 0)
                return;

            // Every row with an Id is used here, whether checked or not.
            List<long> ids = Items.Select(x => x.Id).Where(x => x.HasValue).Select(x => x.Value).ToList();
            // The warning appears only when rows exist but none of them has an Id.
            if (ids.Count == 0)
            {
                _sendNotificationManager.Warning(Resources.Dictionary.e_NoItemsSelectedToShowAvailability);
                return;
            }

            // The items panel shows the lines of the orders with their availability.
            SaleOrderListViewItemsPanelViewModel.Show(new OMS.ViewModels.Orders.ViewItemsPanel.Models.OrderListViewItemsPanelModel { SaleOrderIds = ids });
        }

        private async Task ShipSaleOrdersByExcel()
        {
            // The upload uses ShipSaleOrdersByExcelTemplateAction to build the template the user
            // fills in.
            ParseExcelResultModel<ShipSaleOrderByExcelInfo> modelResult = await _excelHelper.UploadFileWithItems<ShipSaleOrderByExcelInfo>(ExcelUploadObjectType.ShipSaleOrderByExcel, ShipSaleOrdersByExcelTemplateAction, 0, null, null, null, "You need to fill in: SO #,  Item Name, Qty to Ship");

            // Without a parsed result no dialog opens and the list is not refreshed.
            if (modelResult?.Result is null)
                return;

            // The parsed rows are passed to the shipping dialog through ViewParams under
            // "InputModel".
            ViewParams["InputModel"] = modelResult.Result;

            _navigationExplorer.ShowBulkShipSaleOrderItemsFromExcelDialog();
            // The refresh starts after the dialog call returns and is not awaited.
            RefreshData().Forget();
        }

        private async Task<Stream> ShipSaleOrdersByExcelTemplateAction(List<BuildExcelPropertyModel> headers)
        {
            // The template is built from the current filter and the checked rows that have an Id.
            // With nothing checked, an empty id list is sent.
            List<long> selectedItemIds = Items.Where(i => i.Selected && i.Id.HasValue).Select(x => x.Id.Value).ToList();

            return await _saleOrderReportService.CreateSaleOrderShpByQtyListExcelReport(new BuildExcelTemplateWithItemsBaseModel<SaleOrderFilter>
            {
                Filter = Filter,
                Headers = headers,
                ItemIds = selectedItemIds
            });
        }

        #endregion

        #region Commands

        public MireDex.Client.Commands.DelegateCommand LoadRequestLabelsCommand
        {
            // Starts loading the labels with false and does not await it. The reload command below
            // passes true instead.
            get { return base.GetCommand(() => LoadRequestLabelsCommand, () => LoadRequestLabelsAsync(false).Forget()); }
        }

        public MireDex.Client.Commands.DelegateCommand ReloadRequestLabelsCommand
        {
            get { return base.GetCommand(() => ReloadRequestLabelsCommand, () => LoadRequestLabelsAsync(true).Forget()); }
        }


        #endregion
        #region Properties

        public bool CanUnselectAllInventoryStatuses
        {
            get
            {
                // False both when the collection is null and when no status in it is selected.
                return InventoryStatuses is not null && InventoryStatuses.Any(x => x.Selected);
            }
            }

            public bool CanUnselectAllAccountStatuses
            {
                get
                {
                    // False both when the collection is null and when no status in it is selected.
                    return AccountStatuses is not null && AccountStatuses.Any(x => x.Selected);
                }
            }

            public bool AllInventoryStatusesSelected
            {
                get { return _allInventoryStatusesSelected; }
            }
            public bool AllAccountStatusesSelected
            {
                get { return _allAccountStatusesSelected; }
            }
            public ObservableRangeCollection<StatusViewModel> InventoryStatuses
            {
                get { return _inventoryStatuses; }
                set => SetProperty(() => InventoryStatuses, ref _inventoryStatuses, value);
            }
            public ObservableRangeCollection<StatusViewModel> AccountStatuses
            {
                get { return _accountStatuses; }
                set => SetProperty(() => AccountStatuses, ref _accountStatuses, value);
            }

            public ObservableRangeCollection<SelectableViewModel<OMS.Models.Shared.Dictionaries.Label.LabelDto>> RequestLabels
            {
                get { return _requestLabels; }
                set => SetProperty(() => RequestLabels, ref _requestLabels, value);
            }
            public bool AllLabelsSelected
            {
                get { return _allLabelsSelected; }
            }
            public bool CanLoadRequestLabels
            {
                get { return _canLoadRequestLabels; }
                set => SetProperty(() => CanLoadRequestLabels, ref _canLoadRequestLabels, value);
            }
            public bool CanHideRequestLabels
            {
                get { return _canHideRequestLabels; }
                set => SetProperty(() => CanHideRequestLabels, ref _canHideRequestLabels, value);
            }
            #endregion

            #region IListViewModelWithStatuses Members

            public ObservableRangeCollection<StatusViewModel> AvailableStatuses { get; set; }
            public bool IsDraftTab { get => _isDraftTab; set => SetProperty(() => IsDraftTab, ref _isDraftTab, value); }
            /// <summary>
            /// Comparing with true turns a null AvailableStatuses into false.
            /// </summary>
            public bool CanUnselectAll => AvailableStatuses?.Any(x => x.Selected) == true;
            public bool AllStatusesSelected => _allStatusesSelected;
            public SaleOrderListTab SelectedTab
            {
                get => _selectedTab;
                set
                {
                    // The setter has no equality check, so assigning the same tab again still
                    // rebuilds the statuses and runs a search.
                    _selectedTab = value;
                    RaisePropertyChanged(() => SelectedTab);
                    // OrderDateRange is announced as well because it depends on the selected tab.
                    RaisePropertyChanged(() => OrderDateRange);
                    InitAvailableStatuses();
                    ColumnSelector?.Refresh();
                    // The search starts without being awaited, so the setter returns before the
                    // results arrive.
                    Search().Forget();
                }
            }
            #endregion
        }
    }
