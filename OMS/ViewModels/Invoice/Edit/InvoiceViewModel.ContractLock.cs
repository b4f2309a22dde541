/*
 * Extends the invoice editor's view model with commands that create a sale order from the saved
 * invoice or delete it, paged warehouse and chart-of-account lookups, item-grid sorting, and the
 * contract-lock rules that can block editing or saving. Contract-lock data lives in
 * _invoiceContractLockState, which LoadContractLockState fills for the invoice's warehouse and
 * customer; each lock property reads that field and treats a null state as unlocked.
 * CaptureContractLockBaselineLines stores a snapshot of the lines, and later snapshots are
 * compared with it to list changed lines for validation messages and the summary-panel card.
 * RefreshContractLockDifference pushes the state into TransactionPanel.OrderInfo and raises
 * notifications so bindings and line editability follow it. The second partial part holds the
 * bindable properties, mostly backed by fields or by Model.
 */
using OMS.Domain.Models.Invoice;
using OMS.ViewModels.Core.Base.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Resources;
using OMS.Models.Shared.Warehouse;
using System.Linq;
using System.Collections.Generic;
using OMS.Models.Shared.ChartOfAccount;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Invoice.Edit.ActionsManager;
using OMS.ViewModels.Item.DetailedPanels;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item;
using System.ComponentModel;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.TransactionPanel;
using System.Linq.Expressions;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.SaleOrder.ContractLock;
using OMS.ViewModels.SaleOrder.ContractLock.Models;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Models.Shared.Invoice.ContractLock;
using System.Text;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Invoice;
using OMS.ViewModels.Core.Report;
using OMS.View.Core.UserControls.Base;
namespace OMS.ViewModels.Invoice.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class InvoiceViewModel :
        BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>,
        ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ISyncEntityViewModel,
        IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>,
        ICalculateOrderTotal
    {

        /// <summary>
        /// Creates a sale order from the stored invoice id and opens it when the service returns
        /// its id. A null result opens nothing and shows no message.
        /// </summary>
        private async void CreateSaleOrder()
        {
            // Unsaved edits are saved first, so the sale order is created from the stored invoice;
            // a refused or failed save creates nothing.
            if (!await CheckChangedAndQuickSave().ConfigureAwait(true) || !Model.Id.HasValue)
            {
                // Model.Id can be null here; string.Format renders a null argument as an empty
                // string.
                await _messageDialog
                    .ShowAsync(string.Format(Resources.Dictionary.message_UnknownErrorDuringUpdatingSaleorderForInvoiceId, Model.Id), MessageType.Error).ConfigureAwait(true);

                return;
            }

            // The nullable result is the id of the new sale order.
            long? resultsSO = await _invoiceService.CreateSaleOrder(Model.Id.Value).ConfigureAwait(true);

            if (resultsSO.HasValue)
            {
                await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, resultsSO.Value).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Creates the advance billing sale order of the saved invoice and opens it.
        /// </summary>
        private async Task CreateAdvanceBillingSaleOrder()
        {
            // Unsaved edits are saved first, so the sale order follows the stored invoice.
            if (!await CheckChangedAndQuickSave().ConfigureAwait(true) || !Model.Id.HasValue)
            {
                // Unlike CreateSaleOrder, this path returns without showing a message.
                return;
            }

            // The nullable Model.Id is passed as is, and a returned id is opened as a sale order.
            var saleOrderId = await _invoiceService.CreateInvoicesByShipOrders(Model.Id).ConfigureAwait(true);
            if (saleOrderId.HasValue)
            {
                await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, saleOrderId.Value).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Returns false when the invoice is unsaved, blocked by a shipment or the user answers No.
        /// Otherwise it sends the delete request, closes the window and returns true, even when the
        /// result carries no InvoiceId.
        /// </summary>
        private async Task<bool> DeleteInvoice(BaseChildControl window)
        {
            if (!Model.Id.HasValue)
            {
                // An unsaved invoice has no server record to delete.
                return false;
            }

            // While a shipment still uses this invoice (a connected ship order the server marks as
            // blocking), deletion is refused.
            var connectedObjects = await _invoiceService.LoadConnectedObjects(Model.Id.Value).ConfigureAwait(true);
            // Only ship orders flagged HasError block deletion. A connected ship order without the
            // flag, or an object of another type, lets the delete continue.
            if (connectedObjects.Any(x => x.Type == BusinessObjectType.ShipOrder && x.HasError))
            {
                await _messageDialog.ShowAsync(string.Format(Dictionary.messageInvoiceIsUsedByShipment, Id), MessageType.Info).ConfigureAwait(true);

                return false;
            }

            var messageResult =await _messageDialog
                        .ShowAsync(
                            string.Format(Resources.Dictionary.message_DeleteOrderQuestion, Resources.Dictionary.m_Invoice, Id),
                            MessageType.Question,
                            MessageBoxButton.YesNo)
                        .ConfigureAwait(true);

            // Only an explicit No stops here; any other dialog result goes on to the delete.
            if (messageResult == MessageBoxResult.No)
                return false;

            var result = await _invoiceService.DeleteInvoice(new DeleteInvoiceModel { Id = Model.Id }).ConfigureAwait(true);

            // The deletion is broadcast only when the server reports the deleted id back.
            if (result?.InvoiceId != null)
            {
                Messenger.Send(EventMessageTypes.InvoiceDeleted, result.InvoiceId.Value);
            }

            // A null window skips the flag, but CloseWindow is still called with it.
            if (window != null) 
                window.CanClose = true;

            _navigationExplorer.CloseWindow(window);

            return true;
        }

        /// <summary>
        /// The Skip == 0 page replaces the collection and later pages are appended. The method
        /// returns false when a page comes back empty.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // ExcludeWarehouseTypeStores decides whether store-type warehouses are filtered out of
            // this list.
            var result = await _warehouseService.Search(
                filter: filter.GetNameFilter(),
                excludeWarehouseTypeStore: ExcludeWarehouseTypeStores)
                .ConfigureAwait(true);

            // With Skip 0 a fresh collection replaces the old one, so a new search term drops
            // earlier rows. With Skip 20 the rows are added after the ones already loaded.
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
            }
            else
            {
                Warehouses.AddRange(result);
            }

            return result.Any();
        }

        private async Task<bool> SearchAllocationWarehouses(SearchFilterModel filter)
        {
            // Store-type warehouses are always kept for allocation, and only the sales-type filter
            // follows ExcludeSalesTypeInAllocationStores.
            var result = await _warehouseService.Search(
                     filter: filter.GetNameFilter(),
                    excludeWarehouseTypeStore: false, excludeSalesTypeStore: ExcludeSalesTypeInAllocationStores)
                .ConfigureAwait(true);

            if (filter.Skip == 0)
            {
                AllocationWarehouses = new ObservableRangeCollection<WarehouseDto>(result);
            }
            else
            {
                AllocationWarehouses.AddRange(result);
            }

            return result.Any();
        }

        private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
        {
            var result =
                await _chartOfAccountService.SearchByName(filter,false)
                    .ConfigureAwait(true);

            // Paging works the same way as in the warehouse searches.
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
            }
            else
            {
                ChartOfAccounts.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Marks the selected line as a subtotal line, then recomputes the subtotal amounts.
        /// </summary>
        private void AddSubtotalLine()
        {
            SelectedOrderItem.IsSubtotal = true;
            CalculateSubtotalAmount();
        }

        /// <summary>
        /// Sorts the grid with SortDescriptions rather than a comparer. The keys are: non-empty
        /// lines first, then MergeGroupOrder, then the chosen column.
        /// </summary>
        private void SortItems(SortModel model)
        {
            if (model == null)
                return;

            // A grid that contains group headers is never sorted, because reordering would
            // separate lines from their headers.
            if (OrderItems.Any(x => x is IGroupHeaderItem))
            {
                _messageDialog.Show(Resources.Dictionary.m_CantSortWithGroupItems, MessageType.Warning);
                return;
            }

            IsSorted = true;

            // A comparer left by ApplyItemFieldSort would otherwise decide the order, so it is
            // removed before the descriptions are added.
            if (OrderItemsView is ListCollectionView listView)
                listView.CustomSort = null;

            // Field sorting is switched off, but the derived sort properties are not re-raised
            // here.
            CurrentSortField = InvoiceItemSortField.None;
            OrderItemsView.SortDescriptions.Clear();
            // The selection is dropped before the rows reorder.
            SelectedOrderItem = null;

            // Ascending order on a bool puts false before true, so the blank entry line always
            // stays at the bottom whatever the chosen direction.
            OrderItemsView.SortDescriptions.Add(new SortDescription("IsEmptyItem", ListSortDirection.Ascending));
            OrderItemsView.SortDescriptions.Add(new SortDescription("MergeGroupOrder", ListSortDirection.Ascending));

            // Any OrderDirection other than Ascending is treated as descending.
            ListSortDirection orderDirection = model.OrderDirection == OrderDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;

            // OrderBy is compared case-sensitively. A name that matches none of the five leaves
            // only the two leading keys.
            if (model.OrderBy.Equals("LineNumberSort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("RowOrderNumber", orderDirection));
            }
            if (model.OrderBy.Equals("ItemNameSort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("ItemNameString", orderDirection));
            }
            if (model.OrderBy.Equals("DescriptionSort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("Description", orderDirection));
            }
            if (model.OrderBy.Equals("QtySort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("Qty", orderDirection));
            }
            if (model.OrderBy.Equals("RateSort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("Rate", orderDirection));
            }
        }

        /// <summary>
        /// Drops both the comparer and the descriptions so the view returns to source order, then
        /// notifies the derived sort properties.
        /// </summary>
        public void ClearSorting()
        {
            IsSorted = false;
            CurrentSortField = InvoiceItemSortField.None;

            if (OrderItemsView is ListCollectionView listView)
                listView.CustomSort = null;

            OrderItemsView.SortDescriptions.Clear();
            RaiseItemSortChanged();
        }

        /// <summary>
        /// Sorts by a single field through InvoiceItemFieldSortComparer. InvoiceItemSortField.None
        /// is ignored and leaves the current order.
        /// </summary>
        private void ApplyItemFieldSort(InvoiceItemSortField field)
        {
            if (field == InvoiceItemSortField.None)
                return;

            IsSorted = true;
            CurrentSortField = field;
            SelectedOrderItem = null;
            // Descriptions are cleared so only the comparer applies.
            OrderItemsView.SortDescriptions.Clear();

            // Only a ListCollectionView accepts a comparer. For any other view the flags change
            // but the order does not.
            if (OrderItemsView is ListCollectionView listView)
                listView.CustomSort = new InvoiceItemFieldSortComparer(field);

            RaiseItemSortChanged();
        }

        /// <summary>
        /// These properties are computed from IsSorted and CurrentSortField and have no setters, so
        /// their notifications have to be raised here.
        /// </summary>
        private void RaiseItemSortChanged()
        {
            RaisePropertyChanged(() => IsSortedByField);
            RaisePropertyChanged(() => SortedByFieldLabel);
            RaisePropertyChanged(() => IsManuallySorted);
            RaisePropertyChanged(() => ItemSortToggleTooltip);
        }

        /// <summary>
        /// Whether the current user may see the contract-lock details of a frozen lock.
        /// </summary>
        public bool CanViewContractLockDetails =>
            (_invoiceContractLockState?.IsFrozen ?? false)
            && _invoiceContractLockState.Rights.HasFlag(ContractLockRights.View);

        /// <summary>
        /// Lines changed against the contract-lock baseline.
        /// Empty when the invoice isn't contract-locked.
        /// </summary>
        public IList<OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineChange> ContractLockChangesForUser =>
            IsContractLocked
                ? _contractLockChangesHelper.BuildChanges(_contractLockBaselineLines, SnapshotContractLockLines())
                : new List<OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineChange>();

        /// <summary>True when this invoice is contract-locked.</summary>
        public bool IsContractLocked =>
            _invoiceContractLockState?.IsLocked ?? false;

        /// <summary>
        /// Inline red-message variant of the rule. Null when nothing restricts the invoice.
        /// </summary>
        public string ContractLockRestrictionMessage
        {
            // The checks run in order: not locked, then no edit right, then no view right, then
            // balance. Example: locked, no edit right, frozen with View right gives the
            // no-edit-permission text. The same case without View right gives the no-rights text.
            get
            {
                // An unlocked invoice is never restricted.
                if (!IsContractLocked) return null;

                // The edit-right case wins over the balance check, and the View right only picks
                // the wording.
                if (IsContractLockedWithoutEditRight)
                {
                    return CanViewContractLockDetails
                        ? Resources.Dictionary.v_contractLockNoEditPermissionInvoice
                        : Resources.Dictionary.v_contractLockNoRightsEditInvoice;
                }

                // Without view rights the balance is not revealed, so no inline message is shown.
                if (!CanViewContractLockDetails) return null;

                // A total that differs from the locked total needs the invoice brought back to the
                // locked amount. Example: locked 500.00 and total 480.00 shows the message.
                return _contractLockBalanceHelper.IsOutOfBalance(
                    Total, _invoiceContractLockState.LockedTotal)
                    ? Resources.Dictionary.v_contractLockInvoiceMustReturnToLockedAmount
                    : null;
            }
        }

        /// <summary>Header-badge tooltip — concise summary.</summary>
        public string ContractLockBadgeTooltip => ContractLockRestrictionMessage
            ?? _contractLockBalanceHelper.BuildTooltip(
                IsContractLocked,
                CanViewContractLockDetails,
                _invoiceContractLockState?.LockedTotal ?? 0m,
                Total,
                BuildSourceAppliedBy(),
                BuildSourceLockedOn());

        /// <summary>
        /// Loads (or reloads) the invoice contract-lock state for the customer + warehouse
        /// on this invoice.
        /// </summary>
        public async Task LoadContractLockState()
        {
            // Without both ids the previous state is kept, not cleared.
            if (CustomerId == null || Warehouse?.Id == null) return;

            // The state is only stored and no notification is raised, so bindings follow it after
            // RefreshContractLockDifference.
            _invoiceContractLockState = await _contractLockService.GetInvoiceState(Warehouse.Id, CustomerId.Value).ConfigureAwait(true);
        }

        /// <summary>
        /// Pushes current state to the summary panel and broadcasts change
        /// notifications for the bound UI elements.
        /// </summary>
        public void RefreshContractLockDifference()
        {
            // The panel is filled first, then the bound properties and lines are notified.
            PushContractLockToSummaryPanel();
            RaiseContractLockEditAbilityChanged();
        }

        /// <summary>
        /// Every property raised here is computed from the lock state or the lines, so none raises
        /// its own change.
        /// </summary>
        private void RaiseContractLockEditAbilityChanged()
        {
            RaisePropertyChanged(() => CanModify, force: true);
            RaisePropertyChanged(() => IsBlockedByShipOrders, force: true);
            RaisePropertyChanged(() => IsContractLocked, force: true);
            RaisePropertyChanged(() => IsContractLockedWithoutEditRight, force: true);
            RaisePropertyChanged(() => CanViewContractLockDetails, force: true);
            RaisePropertyChanged(() => ContractLockRestrictionMessage, force: true);
            RaisePropertyChanged(() => ContractLockBadgeTooltip, force: true);

            // Before the item view exists there are no lines to update.
            if (OrderItemsView is null) return;

            foreach (var item in OrderItemsView.OfType<InvoiceItemViewModel>())
            {
                // Lines are only switched off here. When CanModify is true their CanChangeItem and
                // CanChangeQty are left as they are.
                if (!CanModify)
                {
                    item.CanChangeItem = false;
                    item.CanChangeQty = false;
                }
                item.RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Copies the lock state into the summary panel. Totals, sources, user, date and reasons
        /// are filled only with the View right, and the panel's details flag also needs a frozen
        /// lock. Example: View right on an unfrozen lock shows the locked total, but the details
        /// flag is false.
        /// </summary>
        private void PushContractLockToSummaryPanel()
        {
            // No panel or no order info means nothing to fill.
            if (TransactionPanel?.OrderInfo is null) return;

            var isContractLocked = _invoiceContractLockState?.IsLocked ?? false;
            var isFrozen = _invoiceContractLockState?.IsFrozen ?? false;
            var lockedTotal = _invoiceContractLockState?.LockedTotal ?? 0m;
            // A missing state is read as no rights, so nothing is shown.
            var rights = _invoiceContractLockState?.Rights ?? ContractLockRights.None;
            var canViewDetails = rights.HasFlag(ContractLockRights.View);

            TransactionPanel.OrderInfo.IsContractLocked = isContractLocked;
            TransactionPanel.OrderInfo.IsContractLockFrozen = isFrozen;
            TransactionPanel.OrderInfo.CanViewContractLockDetails =
                canViewDetails && isFrozen;

            // Hidden totals are sent as 0, not as the real amount.
            TransactionPanel.OrderInfo.ContractLockedTotal =
                canViewDetails ? lockedTotal : 0m;

            TransactionPanel.OrderInfo.ContractLockSourceOrders =
                canViewDetails ? BuildSourceOrderList() : null;

            TransactionPanel.OrderInfo.ContractLockedByUserName =
                canViewDetails ? BuildSourceAppliedBy() : null;

            TransactionPanel.OrderInfo.ContractLockedOn =
                canViewDetails ? BuildSourceLockedOn() : null;

            TransactionPanel.OrderInfo.ContractLockReason =
                canViewDetails ? BuildSourceReasons() : null;

            // The card gets a delegate, so the change list is rebuilt from the current lines each
            // time it is read, not captured now.
            TransactionPanel.OrderInfo.ContractLockChangesProvider =
                () => ContractLockChangesForCard;

            TransactionPanel.OrderInfo.GoToContractLockLineAction =
                GoToContractLockLine;
        }

        /// <summary>
        /// Blocking message for a contract-locked invoice. <see langword="null"/> when
        /// nothing blocks it.
        /// </summary>
        public string GetContractLockValidationMessage()
        {
            // Returns the text that blocks saving, or null. No edit right blocks any changed line.
            // An editable lock blocks only when frozen and out of balance.
            if (!IsContractLocked) return null;

            // Read once, because each read builds a fresh snapshot and comparison.
            var changes = ContractLockChangesForUser;

            // Example: no edit right with zero changed lines returns null. With two changed lines
            // it returns the rights message followed by both lines.
            if (IsContractLockedWithoutEditRight)
            {
                return changes.Count == 0
                    ? null
                    : AppendChangedLines(
                        CanViewContractLockDetails
                            ? Resources.Dictionary.v_contractLockNoEditPermissionInvoice
                            : Resources.Dictionary.v_contractLockNoRightsEditInvoice,
                        changes);
            }

            // The state is non-null here because IsContractLocked was true. An editable lock that
            // is not frozen never blocks.
            if (!_invoiceContractLockState.IsFrozen) return null;

            // With View right only the totals must match exactly. Example: locked 1000 and total
            // 1000 passes even if lines changed. Without View right any changed line fails, so the
            // totals are not disclosed.
            var isBalanced = CanViewContractLockDetails
                ? _contractLockBalanceHelper.CalculateDifference(
                    Total, _invoiceContractLockState.LockedTotal) == 0m
                : changes.Count == 0;

            if (isBalanced) return null;

            // Users who may not see details get a message that gives only the count of changes.
            var message = CanViewContractLockDetails
                ? _contractLockBalanceHelper.BuildInvoiceValidationMessage(
                    _invoiceContractLockState.LockedTotal, Total)
                : _contractLockBalanceHelper.BuildBlockedWithoutDetailsMessage(changes.Count);

            return AppendChangedLines(message, changes);
        }

        /// <summary>
        /// Returns the message unchanged when it is empty or there are no changes. Otherwise it
        /// appends a blank line, the changed-lines label with the count, e.g. "(2)", and one bullet
        /// per change.
        /// </summary>
        private string AppendChangedLines(
            string message,
            IList<OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineChange> changes)
        {
            if (string.IsNullOrEmpty(message) || changes is null || changes.Count == 0)
                return message;

            var builder = new StringBuilder(message);
            builder.AppendLine();
            builder.AppendLine();

            builder.Append(Resources.Dictionary.l_contractLockChangedLines);
            builder.Append(" (").Append(changes.Count).Append(')');

            foreach (var change in changes)
            {
                builder.AppendLine();
                builder.Append("  • ").Append(_contractLockBalanceHelper.DescribeChange(change));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Stores the current lines as the reference that later snapshots are compared with.
        /// </summary>
        public void CaptureContractLockBaselineLines()
        {
            _contractLockBaselineLines = SnapshotContractLockLines();
        }

        /// <summary>
        /// Snapshot of the current non-empty lines, used as the baseline and
        /// for the live comparison.
        /// </summary>
        public IList<OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineSnapshot> SnapshotContractLockLines()
        {
            // Numbers count only non-empty lines in the view's current order, so a sorted grid
            // numbers lines as displayed.
            var snapshots = new List<OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineSnapshot>();
            var lineNumber = 0;

            foreach (var item in OrderItemsView.OfType<InvoiceItemViewModel>())
            {
                // The blank entry line is left out and does not use up a number.
                if (item.IsEmptyItem) continue;
                lineNumber++;

                // A saved line is keyed by its id. An unsaved line falls back to its hash code,
                // which only matches the same object instance. Null quantities and amounts are
                // recorded as 0.
                snapshots.Add(new OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineSnapshot
                {
                    Key = item.Id?.ToString() ?? item.GetHashCode().ToString(),
                    Id = item.Id,
                    LineNumber = lineNumber,
                    ItemCode = item.ItemNameString,
                    Ordered = item.OrderedQty ?? 0m,
                    Rate = item.Rate ?? 0m,
                    DiscountAmount = item.DiscountAmount ?? 0m,
                    Amount = item.TotalAmount ?? 0m
                });
            }

            return snapshots;
        }

        /// <summary>
        /// Non-empty reason strings on the contract-lock sources. <c>null</c> when
        /// no source carries a reason.
        /// </summary>
        private string BuildSourceReasons()
        {
            // Example: one source with a reason returns just that text. Two return "A: x; B: y",
            // each prefixed with its sale order number.
            var sources = _invoiceContractLockState?.Sources;
            if (sources is null || sources.Count == 0) return null;

            var reasons = sources
                .Where(x => !string.IsNullOrWhiteSpace(x.Reason))
                .ToList();

            if (reasons.Count == 0) return null;
            if (reasons.Count == 1) return reasons[0].Reason;

            return string.Join("; ", reasons.Select(x => $"{x.SaleOrderNumber}: {x.Reason}"));
        }

        /// <summary>
        /// Items shown in the comparison card in the summary panel — the same
        /// list as <see cref="ContractLockChangesForUser"/>, but withheld from
        /// users who may not view the details.
        /// </summary>
        public IList<OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineChange> ContractLockChangesForCard =>
            CanViewContractLockDetails
                ? ContractLockChangesForUser
                : new List<OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineChange>();

        /// <summary>
        /// Selects the rendered invoice line whose <c>Id</c> matches the change's
        /// <c>Key</c> (string-form invoice line id). Used by the comparison card
        /// click-through.
        /// </summary>
        public void GoToContractLockLine(OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineChange change)
        {
            // The change key is matched against the line id as a string. Unsaved lines have a null
            // Id and are keyed by hash code, so they are never selected.
            if (change is null) return;

            var candidate = OrderItemsView
                .OfType<InvoiceItemViewModel>()
                .FirstOrDefault(x => !x.IsEmptyItem && x.Id?.ToString() == change.Key);

            // When no line matches, the current selection is kept.
            if (candidate is not null) SelectedOrderItem = candidate;
        }

        /// <summary>
        /// Distinct names of the users who applied the source locks; <c>null</c> when no source
        /// names one.
        /// </summary>
        private string BuildSourceAppliedBy()
        {
            // A missing or empty source list gives null.
            var sources = _invoiceContractLockState?.Sources;
            if (sources is null || sources.Count == 0) return null;

            // Blank names are dropped and duplicates removed case-sensitively, keeping the order
            // of first appearance.
            var names = sources.Select(x => x.AppliedByUserName).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
            return names.Count == 0 ? null : string.Join(", ", names);
        }

        /// <summary>
        /// The latest lock date of the sources; <c>null</c> when none carries one.
        /// </summary>
        private DateTime? BuildSourceLockedOn()
        {
            // A missing state or source list gives null through the conditional access.
            return _invoiceContractLockState?.Sources?.Max(x => x.LockedOn);
        }

        private string BuildSourceOrderList()
        {
            var sources = _invoiceContractLockState?.Sources;
            if (sources is null || sources.Count == 0) return null;

            // Blank numbers are skipped, so sources with only blank numbers give an empty string
            // rather than null.
            return string.Join(", ", sources.Select(x => x.SaleOrderNumber).Where(x => !string.IsNullOrWhiteSpace(x)));
        }

    }

    public partial class InvoiceViewModel
    {
        public ECommerceTrackingInfoDetailedPanelViewModel TrackingInfoPanel { get; set; }
        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }
        public AsyncSerialNumbers SerialNumbers { get; }
        /// <summary>
        /// Set only by the sorting methods in this class.
        /// </summary>
        public bool IsSorted
        {
            get { return _isSorted; }
            private set
            {
                _isSorted = value;
                RaisePropertyChanged(() => IsSorted);
            }
        }
        /// <summary>
        /// None means no comparer-based field sort is active.
        /// </summary>
        public InvoiceItemSortField CurrentSortField
        {
            get { return _currentSortField; }
            private set
            {
                _currentSortField = value;
                RaisePropertyChanged(() => CurrentSortField);
            }
        }
        public bool IsSortedByField => CurrentSortField != InvoiceItemSortField.None;
        /// <summary>
        /// The label uses the enum member name, e.g. "Sorted by Rate".
        /// </summary>
        public string SortedByFieldLabel
            => IsSortedByField ? $"Sorted by {CurrentSortField}" : null;
        /// <summary>
        /// True after SortItems, which sets IsSorted but leaves CurrentSortField at None.
        /// </summary>
        public bool IsManuallySorted => IsSorted && !IsSortedByField;
        /// <summary>
        /// Offers removal while a field sort is active, otherwise the company default field, and
        /// null when no default is set.
        /// </summary>
        public string ItemSortToggleTooltip
        {
            get
            {
                if (IsSortedByField)
                    return "Remove sort";

                if (CanToggleItemSortField)
                    return $"Sort by {DefaultItemSortField}";

                return null;
            }
        }

        /// <summary>
        /// Falls back to None when company settings are missing, which disables the toggle.
        /// </summary>
        public InvoiceItemSortField DefaultItemSortField
            => _companySettings?.InvoiceItemsSortField ?? InvoiceItemSortField.None;
        public bool CanToggleItemSortField => DefaultItemSortField != InvoiceItemSortField.None;
        public bool InfoTabHasErrors
        {
            get { return _infoTabHasErrors; }
            set => SetProperty(() => InfoTabHasErrors, ref _infoTabHasErrors, value);
        }
        public bool ItemsTabHasErrors
        {
            get { return _itemsTabHasErrors; }
            set => SetProperty(() => ItemsTabHasErrors, ref _itemsTabHasErrors, value);
        }
        public OMS.ViewModels.Core.ColumnPicker.ColumnSelectorViewModel ExpensesColumnSelector
        {
            get { return _expensesColumnSelector; }
        }
        public bool IsValidInfoPanel
        {
            get { return _isValidInfoPanel; }
            set => SetProperty(() => IsValidInfoPanel, ref _isValidInfoPanel, value);
        }
        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; } = false;
        /// <summary>
        /// The view refreshes only when the value actually changes. The refresh is started without
        /// being awaited.
        /// </summary>
        public string SearchQuery
        {
            get { return _searchQuery; }
            set
            {
                if (SetProperty(() => SearchQuery, ref _searchQuery, value))
                {
                    _ = RefreshView();
                }
            }
        }
        /// <summary>
        /// Same as SearchQuery, but for the expense list.
        /// </summary>
        public string SearchExpenseQuery
        {
            get { return _searchExpenseQuery; }
            set
            {
                if (SetProperty(() => SearchExpenseQuery, ref _searchExpenseQuery, value))
                {
                    _ = RefreshExpenseView();
                }
            }
        }
        public EntitySyncStatus SyncStatus
        {
            get { return _syncStatus; }
            set => SetProperty(() => SyncStatus, ref _syncStatus, value);
        }
        public DateTime? LastSyncDate
        {
            get { return _lastSyncDate; }
            set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value);
        }
        public bool ShowOnlyAttentionItems
        {
            get { return _showOnlyAttentionItems; }
        }
        public bool HideCustomerNameOnShipToAddress
        {
            get { return _hideCustomerNameOnShipToAddress; }
            set => SetProperty(() => HideCustomerNameOnShipToAddress, ref _hideCustomerNameOnShipToAddress, value);
        }
        public bool IsVisibleInfoPanel
        {
            get { return _isVisibleInfoPanel; }
            set => SetProperty(() => IsVisibleInfoPanel, ref _isVisibleInfoPanel, value);
        }
        public ObservableCollection<OMS.ViewModels.Core.CustomDictionary.ICustomDictionaryOrderSelectorViewModel> CustomDictionaries
        {
            get { return _customDictionaries; }
            set => SetProperty(() => CustomDictionaries, ref _customDictionaries, value);
        }
        public ObservableCollection<OMS.ViewModels.Core.CustomDictionary.ICustomFieldOrderSelectorViewModel> CustomFields
        {
            get { return _customFields; }
            set => SetProperty(() => CustomFields, ref _customFields, value);
        }
        public long? PaymentId { get; set; }
        /// <summary>
        /// An invoice counts as new until it has a stored id.
        /// </summary>
        public bool IsNew => !Model.Id.HasValue;
        public decimal? DepositPercent
        {
            get => Model.DepositPercent;
            // Deposit fields are read from and written to Model, so the view model holds no copy
            // of them.
            set => SetProperty(() => DepositPercent, () => Model.DepositPercent, Model, value);
        }
        public decimal? DepositAmount
        {
            get => Model.DepositAmount;
            set => SetProperty(() => DepositAmount, () => Model.DepositAmount, Model, value);
        }
        public decimal DepositPaidAmount => Model.DepositPaidAmount;
        public DateTime? LastDepositDate => Model.LastDepositDate;
        public OMS.Models.Shared.OrderPaymentTerm.OrderPaymentTermSettingsDto InvoicePaymentTermSettings => Model.OrderPaymentTermSettings;
        public bool ConsignmentOrder
        {
            get => Model.ConsignmentOrder;
            set => SetProperty(() => ConsignmentOrder, () => Model.ConsignmentOrder, Model, value);
        }

        /// <summary>
        /// Locked without the Edit right. A null state counts as not locked.
        /// </summary>
        public bool IsContractLockedWithoutEditRight =>
            (_invoiceContractLockState?.IsLocked ?? false) &&
            !_invoiceContractLockState.Rights.HasFlag(ContractLockRights.Edit);
        public bool SuppressCalculateAmount { get; set; }
        public bool Changed { get; set; }
        public IPaymentPanelViewModel PaymentPanel { get; set; }
        public InvoiceActionsManagerPanelViewModel InvoiceActionsManagerPanelViewModel { get; set; }
        public bool SimulatePaymentEdit { get; set; }
        public OMS.Models.Shared.Settings.AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }
        public bool ContactCardRequiredOnAddressPopup { get; set; }
        public bool TakeCustomerNameFromShipTo { get; set; }
        public bool DontAutomaticallyAllocateFromStorageLocation { get; set; }
    }



}
