/*
 * Handles the contract lock on a sale order and the order's line-editing commands (copy, paste,
 * empty line, header line, subtotal line). The lock state comes from _contractLockService and is
 * kept in _contractLockState, and IsContractLocked is derived from it. The non-empty lines are
 * captured as a baseline that GetContractLockValidationMessage compares against. Locking,
 * unlocking and permission edits open a dialog, call the service and pass the result to
 * ApplyContractLockResult, which replaces the state and refreshes the display. The lock fields are
 * copied to TransactionPanel.OrderInfo, with details blanked for users without the view right.
 * Copy and paste share the cached line in _savedItem.
 */
using System.Windows;
using DevExpress.XtraPrinting;
using MireDex.Client.Commands;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Contact;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Discount;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Invoice.Edit;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.ContractLock.Helpers;
using OMS.ViewModels.SaleOrder.ContractLock.Models;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using OMS.Utils.Helpers;
using OMS.Core.Base.Events;
using OMS.ViewModels.SaleOrder.Edit.Commands;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel, IDiscountableOrderModel, ICanAttachFileViewModel, ISaleOrderViewModel,
        ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Builds one snapshot per non-empty line in view order and numbers them 1, 2, 3… in that
        /// order.
        /// </summary>
        public IList<ContractLockLineSnapshot> SnapshotContractLockLines()
        {
            var lines = new List<ContractLockLineSnapshot>();
            var lineNumber = 0;
            foreach (var orderItem in OrderItemsView.OfType<SaleOrderItemViewModel>())
            {
                // Empty lines are skipped before the counter moves, so for lines A, empty, B the
                // snapshots get numbers 1 and 2.
                if (orderItem.IsEmptyItem)
                {
                    continue;
                }

                lineNumber++;

                // An unsaved line has no Id, so its key falls back to the view model's hash code.
                // Null quantity, rate, discount or total are stored as 0.
                lines.Add(new ContractLockLineSnapshot
                {
                    Id = orderItem.Id,
                    Key = orderItem.Id?.ToString() ?? orderItem.GetHashCode().ToString(),
                    LineNumber = lineNumber,
                    ItemCode = orderItem.SelectedItemShortModel?.Name,
                    Ordered = orderItem.Ordered ?? 0,
                    Rate = orderItem.Rate ?? 0,
                    DiscountAmount = orderItem.DiscountAmount ?? 0,
                    Amount = orderItem.TotalAmount ?? 0,
                });
            }

            return lines;
        }

        /// <summary>
        /// Replaces the stored baseline with the lines as they stand now. Later comparisons are
        /// measured from this moment.
        /// </summary>
        public void CaptureContractLockBaselineLines()
        {
            _contractLockBaselineLines = SnapshotContractLockLines();
        }

        /// <summary>
        /// Built by the balance helper from the lock flag, the view right, the locked and current
        /// totals, and who locked the order and when.
        /// </summary>
        public string ContractLockTooltip
            => _contractLockBalanceHelper.BuildTooltip(
                IsContractLocked,
                CanViewContractLockDetails,
                ContractLockedTotal,
                Total,
                ContractLockedByUserName,
                ContractLockedOn);

        /// <summary>
        /// Loads the lock state, then derives the lock flag, takes a new baseline, refreshes the
        /// difference and copies everything to the transaction panel.
        /// </summary>
        public async Task LoadContractLockState()
        {
            // An unsaved order clears the cached state rather than keeping a stale one, so the order
            // then reads as not locked and without detail rights.
            _contractLockState = Model.Id.HasValue ? await _contractLockService.GetState(Model.Id.Value) : null;

            IsContractLocked = _contractLockState?.IsLocked ?? false;

            // The detail right follows the loaded state.
            RaisePropertyChanged(() => CanViewContractLockDetails);

            // The lines as loaded are the baseline that the line changes are measured against.
            CaptureContractLockBaselineLines();

            RefreshContractLockDifference();

            // The panel gets the lock flag and view right as they are. The total, user, date and
            // reason are blanked to 0 or null unless the user may view details.
            if (TransactionPanel?.OrderInfo != null)
            {
                TransactionPanel.OrderInfo.IsContractLocked = IsContractLocked;
                TransactionPanel.OrderInfo.CanViewContractLockDetails = CanViewContractLockDetails;
                TransactionPanel.OrderInfo.ContractLockedTotal = CanViewContractLockDetails ? ContractLockedTotal : 0m;
                TransactionPanel.OrderInfo.ContractLockedByUserName = CanViewContractLockDetails ? ContractLockedByUserName : null;
                TransactionPanel.OrderInfo.ContractLockedOn = CanViewContractLockDetails ? ContractLockedOn : null;
                TransactionPanel.OrderInfo.ContractLockReason = CanViewContractLockDetails ? ContractLockReason : null;
                // A provider is passed instead of a list, so the panel reads ContractLockChanges
                // at the time it asks for them.
                TransactionPanel.OrderInfo.ContractLockChangesProvider = () => ContractLockChanges;
                TransactionPanel.OrderInfo.GoToContractLockLineAction = GoToContractLockLine;
                // When unlocking from the panel, the success notification is not shown.
                TransactionPanel.OrderInfo.RemoveContractLockAction =
                    () => RemoveContractLock(showMessage: false);
                TransactionPanel.OrderInfo.OpenContractLockPermissionsAction =
                    () => ContractLockPermissionsCommand.Execute(null);
            }
        }

        /// <summary>
        /// Re-evaluates IsContractLockedWithoutEditRight against the user's current rights and
        /// refreshes the properties and order lines that depend on it.
        /// </summary>
        private void RaiseContractLockEditAbilityChanged()
        {
            RaisePropertyChanged(() => IsContractLockedWithoutEditRight);
            RaisePropertyChanged(() => CanViewContractLockDetails);
            RaisePropertyChanged(() => CanRemoveContractLock);
            RaisePropertyChanged(() => ContractLockPermissionsCommand);

            // items may have already been bound/created before the edit-ability call resolves; the
            // grid reads IsContractLockedWithoutEditRight at render time, so push a refresh through.
            if (OrderItemsView == null)
            {
                return;
            }

            foreach (var item in OrderItemsView.OfType<SaleOrderItemViewModel>())
            {
                item.RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Returns a user-facing message when the order is contract-locked and the current order
        /// diverges from the stored lock (totals and/or line differences).
        /// <see langword="null"/> when there is nothing to report.
        /// </summary>
        public string? GetContractLockValidationMessage()
        {
            if (!IsContractLocked)
            {
                return null;
            }

            // A user without the edit right is only warned about line changes they can see. A
            // total difference alone produces no message.
            if (IsContractLockedWithoutEditRight)
            {
                if (ContractLockChangesForUser.Count == 0)
                {
                    return null;
                }
            }
            else
            {
                // With the view right, drift is judged by the balance check. Without it, drift
                // means at least one line change visible to the user.
                var hasLineOrTotalDrift = CanViewContractLockDetails
                    ? IsContractLockOutOfBalance
                    : ContractLockChangesForUser.Count > 0;

                if (!hasLineOrTotalDrift)
                {
                    return null;
                }
            }

            var lineChanges = ContractLockChangesForUser;

            // The first line of the message is chosen from the two flags: a fixed text for each
            // no-edit case, the helper's total comparison when details are visible, or the
            // helper's blocked text with the change count otherwise.
            var message = IsContractLockedWithoutEditRight
                ? CanViewContractLockDetails
                    ? Resources.Dictionary.v_contractLockNoEditPermissionOrder
                    : Resources.Dictionary.v_contractLockNoRightsEditOrder
                : CanViewContractLockDetails
                    ? _contractLockBalanceHelper.BuildValidationMessage(ContractLockedTotal, Total)
                    : _contractLockBalanceHelper.BuildBlockedWithoutDetailsMessage(lineChanges.Count);

            // With no line changes, the chosen message is returned as it is.
            if (lineChanges.Count == 0)
            {
                return message;
            }

            // A blank line, then the changed-lines heading with its count, for example "(3)", then
            // one bullet per change as described by the helper.
            var sb = new StringBuilder(message);
            sb.AppendLine();
            sb.AppendLine();
            sb.Append(Resources.Dictionary.l_contractLockChangedLines).Append(" (").Append(lineChanges.Count).Append(')');

            foreach (var change in lineChanges)
            {
                sb.AppendLine();
                sb.Append("  • ").Append(_contractLockBalanceHelper.DescribeChange(change));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Raises ContractLockToggle so a bound switch re-reads it, then runs ContractLockCommand
        /// with no parameter.
        /// </summary>
        private void SetContractLockToggle(bool value)
        {
            RaisePropertyChanged(() => ContractLockToggle);

            ContractLockCommand.Execute(null);
        }

        /// <summary>
        /// Ribbon entry point. Removes the contract lock when the order is locked,
        /// otherwise applies one.
        /// </summary>
        private async Task OpenContractLockSurface()
        {
            // Acts as a toggle: a locked order goes to the remove flow and returns; otherwise a
            // lock is applied.
            if (IsContractLocked)
            {
                await RemoveContractLock();
                return;
            }

            await ApplyContractLockInternal();
        }

        /// <summary>
        /// Makes sure the order has an ID (saving it first if it's new). Returns <c>true</c>
        /// once the order is saved, <c>false</c> if the save failed or was cancelled.
        /// </summary>
        private async Task<bool> EnsureSavedForContractLock()
        {
            // Validation runs first. Any error is shown in a dialog and nothing is saved.
            var error = ValidateModel();

            if (error != null)
            {
                _messageDialog.Show(error, Resources.Dictionary.t_contractLockedOrder, MessageBoxButton.OK);

                return false;
            }

            // An order that already has an Id is not saved again here.
            if (Model.Id == null)
            {
                var callbackCommand = new SaveOrderWithConsumerCallbackCommand(SaveCommand, () => Task.CompletedTask);

                // Listeners get true before the save starts. The finally block makes sure they
                // also get false when SaveOrder throws.
                OrderSavingChanged?.Invoke(this, new GenericEventArgs<bool>(true));

                try
                {
                    await callbackCommand.SaveOrder();
                }
                finally
                {
                    OrderSavingChanged?.Invoke(this, new GenericEventArgs<bool>(false));
                }

                // The save counts only if the command reports OrderSaved and the model now has an
                // Id.
                if (callbackCommand.Result?.OrderSaved != true || Model.Id == null)
                {
                    return false;
                }
            }

            return true;
        }

        private async Task ApplyContractLockResult(ContractLockResult? result)
        {
            // A null or failed result shows its message, or an empty one when there is no result,
            // and leaves the cached state and lock flag unchanged.
            if (result?.Success != true)
            {
                _messageDialog.Show(result?.Message ?? string.Empty, Resources.Dictionary.t_contractLockedOrder, MessageBoxButton.OK);

                return;
            }

            // On success the server's state replaces the cache, and the lock flag follows it
            // (false when the state is null).
            _contractLockState = result.State;

            IsContractLocked = _contractLockState?.IsLocked ?? false;

            RefreshContractLockDifference();

            RaiseContractLockDisplayChanged();
        }

        /// <summary>
        /// Raises every lock-related property the view binds to, then copies the same masked values
        /// to the panel as LoadContractLockState does. The remove and permissions actions are not
        /// reassigned here.
        /// </summary>
        private void RaiseContractLockDisplayChanged()
        {
            RaisePropertyChanged(() => ContractLockToggle);
            RaisePropertyChanged(() => ContractLockedTotal);
            RaisePropertyChanged(() => ContractLockedByUserName);
            RaisePropertyChanged(() => ContractLockedOn);
            RaisePropertyChanged(() => ShowContractLockToggle);
            RaisePropertyChanged(() => ShowEnableContractLockChip);
            RaisePropertyChanged(() => CanRemoveContractLock);

            if (TransactionPanel?.OrderInfo != null)
            {
                TransactionPanel.OrderInfo.IsContractLocked = IsContractLocked;
                TransactionPanel.OrderInfo.CanViewContractLockDetails = CanViewContractLockDetails;
                TransactionPanel.OrderInfo.ContractLockedTotal = CanViewContractLockDetails ? ContractLockedTotal : 0m;
                TransactionPanel.OrderInfo.ContractLockedByUserName = CanViewContractLockDetails ? ContractLockedByUserName : null;
                TransactionPanel.OrderInfo.ContractLockedOn = CanViewContractLockDetails ? ContractLockedOn : null;
                TransactionPanel.OrderInfo.ContractLockReason = CanViewContractLockDetails ? ContractLockReason : null;
                TransactionPanel.OrderInfo.ContractLockChangesProvider = () => ContractLockChanges;
                TransactionPanel.OrderInfo.GoToContractLockLineAction = GoToContractLockLine;
            }
        }

        /// <summary>
        /// Selects the order line that belongs to the given contract-lock change row.
        /// </summary>
        public void GoToContractLockLine(ContractLockLineChange change)
        {
            if (change == null)
            {
                return;
            }

            // The change is matched to a non-empty line whose Id as a string equals the change
            // key. When nothing matches, the selection is left as it is.
            var targetItem = OrderItemsView.OfType<SaleOrderItemViewModel>()
                .FirstOrDefault(x => !x.IsEmptyItem && (x.Id?.ToString() == change.Key));

            if (targetItem == null)
            {
                return;
            }

            SelectedOrderItem = targetItem;
        }

        /// <summary>
        /// Copy takes the line model as its command parameter; the other commands take no
        /// parameter.
        /// </summary>
        public DelegateCommand CopyLineItemCommand =>
            GetCommand<DelegateCommand, SaleOrderItemModel>(() => CopyLineItemCommand, CopyLineItem, CanCopyLineItem);
        public SimpleAsyncDelegateCommand PasteLineItemCommand =>
            GetAsyncCommand(() => PasteLineItemCommand, PasteLineItem, CanPasteLineItem);
        /// <summary>
        /// The lambda passes no arguments, so the header goes above the current selection with no
        /// dimension group.
        /// </summary>
        public SimpleAsyncDelegateCommand InsertHeaderLineCommand =>
            GetAsyncCommand(() => InsertHeaderLineCommand, () => InsertHeaderLine(), CanInsertHeaderLine);
        public DelegateCommand AddSubtotalLineCommand =>
            GetCommand(() => AddSubtotalLineCommand, AddSubtotalLine, CanAddSubtotalLine);

        public DelegateCommand InsertEmptyItemCommand =>
            GetCommand(() => InsertEmptyItemCommand, () => InsertEmptyItem(), CanInsertEmptyItem);

        /// <summary>
        /// Method paste copied item to order
        /// </summary>
        public async Task PasteLineItem()
        {
            // Starts from a fresh copy of the stored line with its Id cleared, so every use yields
            // a new, unsaved line.
            var model = _savedItem.Copy();
            model.Id = null;

            // A copy made from a group sub-item is detached from its group. A copy made from a
            // group header carries unsaved copies of the group's lines.
            if (SelectedOrderItem is SaleOrderGroupSubItemViewModel)
            {
                model.GroupId = null;
                model.OrderedInGroup = null;
            }
            else if (SelectedOrderItem is SaleOrderGroupItemViewModel groupHeader)
            {
                model.ChildItems = groupHeader.GroupItems.Select(x =>
                {
                    var childItem = x.Model.Copy();
                    childItem.Id = null;
                    childItem.GroupId = null;
                    return childItem;
                }).ToList();
            }

            // Quantity, unit and price are reset unless the setting to keep them is on.
            CheckLineItemSettingsAfterCopy(model);

            _savedItem = model;
            PasteLineItemCommand.RaiseCanExecuteChanged();

            // Renumbers the lines once the paste step is done.
            UpdateItemIndexes();
        }

        /// <summary>
        /// Method init model for copy
        /// </summary>
        public void CopyLineItem(SaleOrderItemModel saleOrderItem)
        {
            // When no line model is passed, the selected line is copied.
            if (saleOrderItem == null)
            {
                saleOrderItem = SelectedOrderItem.Model;
            }

            var model = saleOrderItem.Copy();
            // The Id is cleared so the pasted line is saved as a new row rather than overwriting
            // the source line.
            model.Id = null;

            if (SelectedOrderItem is SaleOrderGroupSubItemViewModel)
            {
                model.GroupId = null;
                model.OrderedInGroup = null;
            }
            else if (SelectedOrderItem is SaleOrderGroupItemViewModel groupHeader)
            {
                // Copying a header also copies each line of its group, with Id and GroupId cleared
                // so the copies attach to the new header.
                model.ChildItems = groupHeader.GroupItems.Select(x =>
                {
                    var childItem = x.Model.Copy();
                    childItem.Id = null;
                    childItem.GroupId = null;
                    return childItem;
                }).ToList();
            }

            CheckLineItemSettingsAfterCopy(model);
            _savedItem = model;
            // Paste can only run once something has been copied, so its availability is re-checked
            // here.
            PasteLineItemCommand.RaiseCanExecuteChanged();
        }

        private bool CanCopyLineItem(SaleOrderItemModel saleOrderItem)
        {
            // Needs edit rights and a line to copy. Group footers and empty lines cannot be
            // copied.
            return CanUpdate &&
                (saleOrderItem != null || SelectedOrderItem != null) &&
                !(SelectedOrderItem is SaleOrderGroupItemFooterViewModel) &&
                SelectedOrderItem?.IsEmptyItem != true;
        }

        private bool CanPasteLineItem()
        {
            // Paste is blocked in a sorted view and when nothing has been copied. When only
            // serviced items may be added, it also needs editing with linked pick orders.
            return !IsSorted && CanUpdate && _savedItem != null &&
                   (IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems);
        }

        private void CheckLineItemSettingsAfterCopy(SaleOrderItemModel model)
        {
            // Unless qty and unit are kept, the copy is reset to quantity 1, with no unit and the
            // price of its price level.
            const int DefaultCopyQty = 1;

            if (_copyQtyAndUomForItem)
            {
                return;
            }

            model.Qty = DefaultCopyQty;
            model.UnitOfMeasure = null;

            decimal price;

            // Rate comes from the item's price for the line's level. A level's discount rate is
            // used only when set, otherwise the copied rate stays. Other levels keep the copied
            // rate.
            switch (model.PriceLevelType)
            {
                case PriceLevelType.PriceLevelA:
                    model.Rate = model.Item.AdditionalInfo.SalesPriceA;
                    model.DiscountRate = model.Item.AdditionalInfo.DiscountRateA ?? model.DiscountRate;
                    break;
                case PriceLevelType.PriceLevelB:
                    model.Rate = model.Item.AdditionalInfo.SalesPriceB;
                    model.DiscountRate = model.Item.AdditionalInfo.DiscountRateB ?? model.DiscountRate;
                    break;
                case PriceLevelType.PriceLevelC:
                    model.Rate = model.Item.AdditionalInfo.SalesPriceC;
                    model.DiscountRate = model.Item.AdditionalInfo.DiscountRateC ?? model.DiscountRate;
                    break;
                case PriceLevelType.PriceLevelCustom:
                    model.Rate = model.Item.AdditionalInfo.SalesPriceCustom;
                    model.DiscountRate = model.Item.AdditionalInfo.DiscountRateCustom ?? model.DiscountRate;
                    break;
            }

            // For example, a rate of 50 with a discount rate of 10 gives a discount amount of 50 ×
            // 10 / 100 = 5 and an amount of 50. The amount is one unit's price because the
            // quantity was reset to 1.
            price = model.Rate.GetValueOrDefault();

            if (model.DiscountRate != null)
            {
                model.DiscountAmount = price * (model.DiscountRate.Value / 100);
            }

            model.Amount = price;

            // Child lines of a copied header go through the same reset, one level at a time.
            if (model.ChildItems != null && model.ChildItems.Any())
            {
                foreach (var item in model.ChildItems)
                {
                    CheckLineItemSettingsAfterCopy(item);
                }
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Method for inserting item
        /// </summary>
        public void InsertEmptyItem(SaleOrderItemViewModel? selectedOrderItem = null)
        {
            // Without an argument, the new line goes above the selected line.
            if (selectedOrderItem == null)
            {
                selectedOrderItem = SelectedOrderItem;
            }

            // Insert at this index pushes the reference line down, so the new line lands directly
            // above it.
            var insertIndex = OrderItems.IndexOf(selectedOrderItem);

            // The branch depends on the current selection, not on the argument. Next to a group
            // sub-item, the new line joins the same group and copies its hidden state, group id,
            // mode and header.
            if (SelectedOrderItem is SaleOrderGroupSubItemViewModel parentViewModel)
            {
                var saleOrderItemViewModel = InitOrderGroupSubItem(false);
                saleOrderItemViewModel.CanChangeQty = true;
                saleOrderItemViewModel.CanChange = true;
                saleOrderItemViewModel.CanDeleteItem = true;
                saleOrderItemViewModel.IsHidden = parentViewModel.HeaderItem.IsItemsHidden;
                saleOrderItemViewModel.GroupId = parentViewModel.HeaderItem.Model.Id;
                saleOrderItemViewModel.OrderItemGroupMode = parentViewModel.OrderItemGroupMode;
                saleOrderItemViewModel.HeaderItem = parentViewModel.HeaderItem;
                parentViewModel.HeaderItem.GroupItems.Add(saleOrderItemViewModel);
                OrderItems.Insert(insertIndex, saleOrderItemViewModel);
                SelectedOrderItem = saleOrderItemViewModel;
            }
            else if (SelectedOrderItem is SaleOrderGroupItemFooterViewModel groupItemFooterViewModel)
            {
                // Above a group footer, the new line becomes the last line of that footer's group.
                var saleOrderItemViewModel = InitOrderGroupSubItem(false);
                saleOrderItemViewModel.CanChangeQty = true;
                saleOrderItemViewModel.CanChange = true;
                saleOrderItemViewModel.CanDeleteItem = true;
                saleOrderItemViewModel.IsHidden = groupItemFooterViewModel.HeaderItem.IsItemsHidden;
                saleOrderItemViewModel.GroupId = groupItemFooterViewModel.HeaderItem.Model.Id;
                saleOrderItemViewModel.OrderItemGroupMode = groupItemFooterViewModel.OrderItemGroupMode;
                saleOrderItemViewModel.HeaderItem = groupItemFooterViewModel.HeaderItem;
                groupItemFooterViewModel.HeaderItem.GroupItems.Add(saleOrderItemViewModel);
                OrderItems.Insert(insertIndex, saleOrderItemViewModel);
                SelectedOrderItem = saleOrderItemViewModel;
            }
            else
            {
                // Anywhere else, a plain deletable empty line is added.
                var saleOrderItemViewModel = AddNewEmptyOrderItem(false);
                saleOrderItemViewModel.CanDeleteItem = true;
                OrderItems.Insert(insertIndex, saleOrderItemViewModel);
                SelectedOrderItem = saleOrderItemViewModel;
            }

            UpdateItemIndexes();
        }

        private bool CanInsertEmptyItem()
        {
            return SelectedOrderItem != null && CanUpdate && !IsSorted;
        }

        private async Task InsertHeaderLine(SaleOrderItemViewModel? selectedOrderItem = null, DimensionGroupModel? dimensionGroup = null)
        {
            // The header item is created on the server once when it does not exist yet, then
            // loaded again.
            var model = await _itemService.LoadHeaderItemAsync();
            if (model == null)
            {
                await _itemService.CreateHeaderItemAsync();
                model = await _itemService.LoadHeaderItemAsync();
            }
            // InsertEmptyItem selects the new line, so the header item is set on that line.
            InsertEmptyItem(selectedOrderItem);
            await ((SaleOrderItemViewModel)SelectedOrderItem).SetItemAsync(model, true, true, null, false, true, true, false, false, null, null, dimensionGroup, false);
        }

        /// <summary>
        /// A null model counts as not allowed. Header lines and lines already marked as subtotal
        /// are excluded.
        /// </summary>
        private bool CanAddSubtotalLine() => SelectedOrderItem != null && SelectedOrderItem.Model?.IsSubtotal == false && !IsSorted && !SelectedOrderItem.IsHeader;

        private void AddSubtotalLine()
        {
            // Marks the selected line as a subtotal and recalculates the subtotal amounts.
            SelectedOrderItem.IsSubtotal = true;

            CalculateSubtotalAmount();
        }

        /// <summary>
        /// Raised with true when a save for the contract lock starts and with false when it ends.
        /// </summary>
        public event EventHandler<GenericEventArgs<bool>> OrderSavingChanged;

        /// <summary>
        /// Removes the contract lock of the saved order after the user gives a reason in the
        /// remove dialog; showMessage tells the user once the lock is gone.
        /// </summary>
        private async Task RemoveContractLock(bool showMessage = true)
        {
            // Unsaved orders and users without the remove right are ignored without a message.
            if (Model?.Id == null || !CanRemoveContractLock)
            {
                return;
            }

            // The locked total is handed to the remove dialog through the view parameters before
            // it opens.
            ViewParams["InputParameter"] = ContractLockedTotal;
            var outputParam = _navigationExplorer.ShowContractLockRemoveDialog();
            var result = outputParam?.GetOutputResult<ContractLockRemoveResult>();

            // A null result means the dialog was cancelled, so the server is not called.
            if (result is null)
            {
                return;
            }

            var row = await _contractLockService.RemoveContractLock(new RemoveContractLockRequest
            {
                SaleOrderId = Model.Id.Value,
                Reason = result.Reason
            });

            await ApplyContractLockResult(row);

            // The notification appears only after a successful removal and only when asked for.
            if (showMessage && row?.Success == true)
            {
                _sendNotificationManager.Success(Resources.Dictionary.t_removeContractLock);
            }
        }

        /// <summary>
        /// Opens the permissions dialog on the order's lock and saves the grants it returns.
        /// </summary>
        private async Task EditContractLockPermissions()
        {
            if (Model?.Id == null)
            {
                return;
            }

            // The dialog receives the order id as its input model.
            ViewParams["InputModel"] = new ContractLockPermissionsInput { SaleOrderId = Model.Id.Value };
            var outputParam = _navigationExplorer.ShowContractLockPermissionsDialog();
            var result = outputParam?.GetOutputResult<ContractLockPermissionsResult>();

            if (result is null)
            {
                return;
            }

            // The grants returned by the dialog are stamped with this order's id before they are
            // saved.
            var row = await _contractLockService.SaveContractLockGrants(new SaveContractLockGrantsRequest
            {
                SaleOrderId = Model.Id.Value,
                Grants = StampSaleOrderId(result.Grants)
            });

            await ApplyContractLockResult(row);
        }

        /// <summary>
        /// Writes this order's id into each grant, so the server files them under this order.
        /// </summary>
        private IList<ContractLockGrantDto> StampSaleOrderId(IList<ContractLockGrantDto> grants)
        {
            // Falls back to 0 when the order has no Id. A null list yields a new empty list.
            var saleOrderId = Model.Id ?? 0;
            foreach (var grant in grants ?? new List<ContractLockGrantDto>())
            {
                grant.SaleOrderId = saleOrderId;
            }

            return grants ?? new List<ContractLockGrantDto>();
        }

        /// <summary>
        /// A locked order can be unlocked by a holder of the remove right; an unlocked one can be
        /// locked when the loaded state allows it (an unsaved order has no state yet and is saved
        /// first).
        /// </summary>
        private bool CanOpenContractLockSurface()
        {
            // When unlocked, a null state (as for an unsaved order) allows locking, because the
            // order is saved first.
            return IsContractLocked ? CanRemoveContractLock : _contractLockState?.CanEnable ?? true;
        }

        /// <summary>
        /// The validation errors of the order, one per line, or null when it is valid.
        /// </summary>
        private string ValidateModel()
        {
            var errors = GetValidationErrorMessages();
            // For example, two errors give "first" and "second" on separate lines. No errors gives
            // null.
            return errors.Count == 0 ? null : string.Join(Environment.NewLine, errors);
        }

        /// <summary>
        /// A header line goes above the selected line while the order can be changed and is not
        /// sorted.
        /// </summary>
        private bool CanInsertHeaderLine()
        {
            // Same rule as for inserting an empty line, since the header is placed on a newly
            // inserted line.
            return SelectedOrderItem != null && CanUpdate && !IsSorted;
        }
    }
}
