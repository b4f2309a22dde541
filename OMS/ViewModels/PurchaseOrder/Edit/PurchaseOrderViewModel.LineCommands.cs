/*
 * Line-level commands of the purchase order editor: deleting selected expenses, reordering lines
 * through the item service, preparing box labels, copying and pasting single lines or whole
 * groups, and inserting empty, header and subtotal lines. Each command property pairs an execute
 * method with a can-execute check, and several checks refuse while the grid is sorted or the order
 * cannot be updated. Steps that change lines set IsChanged and then renumber rows or recompute
 * totals. CopyLineItem fills _savedItem and PasteLineItem reads it, so a copy must happen before
 * paste is enabled.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using OMS.Core.Base;
using OMS.Domain.Helpers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Resources;
using OMS.Domain.Models.Item;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.Quoting;
using OMS.Quoting.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.PurchaseOrder.Edit.Commands;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using DevExpress.Xpf.Bars;
using OMS.Models.Shared;
using OMS.Models.Schedule;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Models.Order;
using OMS.Models.Shared.Dictionaries.Dimension;

namespace OMS.ViewModels.PurchaseOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class PurchaseOrderViewModel :
    BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
    IAddVendorItemsViewModel
{
    #region Private Methods

    private void DeleteExpense()
    {
        // Empty placeholder rows are left out, so the blank entry row is never removed.
        var selectedExpenses = Expenses.Where(x => !x.IsEmptyItem && x.Selected).ToList();

        // Bills?.Count > 0 is false when Bills is null, so expenses with no bill list are deleted
        // without asking. One selected expense with a bill is enough to ask a single question for
        // the whole selection, and answering No removes nothing.
        if (selectedExpenses.Any(x => x.Bills?.Count > 0))
        {
            if (_messageDialog.Show(Dictionary.m_purchaseOrderExpenseHasLinkedBill, MessageType.Question,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                foreach (var expense in selectedExpenses)
                {
                    Expenses.Remove(expense);
                }

                IsChanged = true;
            }
        }
        else
        {
            foreach (var expense in selectedExpenses)
            {
                Expenses.Remove(expense);
            }

            IsChanged = true;
        }

        // Counts and totals are refreshed on every path, including a declined confirmation.
        UpdateCounts();
        UpdateTotal();
    }

    private bool CanDeleteExpense()
    {
        // Any selected row enables the command, including an empty placeholder that DeleteExpense
        // skips, so a run can remove nothing.
        return Expenses.Any(x => x.Selected);
    }

    private async Task SortByDimensions()
    {
        try
        {
            Wait(true);

            // Only non-empty line models go to the service; the returned sequence is stored before
            // the refresh command runs.
            var items = await _purchaseOrderItemService.ReorderByMarkers(OrderItems
                .Where(x => !x.IsEmptyItem)
                .Select(x => x.Model)
                .ToList());

            ReorderedItems = items;
            await _refreshPurchaseOrderItemsCommand.ExecuteAsync(this);
        }
        finally
        {
            // Runs in finally so the busy state clears even when the service or the refresh
            // throws.
            Wait(false);
        }
    }

    #endregion

    #region PrintBoxLabelCommand
    public AsyncDelegateCommand<BaseChildControl?> PrintBoxLabelCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl?>, BaseChildControl?>(() => PrintBoxLabelCommand, x => PrintBoxLabel(x), CanPrintBoxLabel);

    private bool CanPrintBoxLabel(BaseChildControl? window)
    {
        // _isOpeningBoxLabel blocks a second run while one is in progress. Any() also counts an
        // empty placeholder row.
        return !_isOpeningBoxLabel && OrderItems?.Any() == true;
    }

    /// <summary>
    /// Saves pending changes, then opens the box label dialog with the order's lines; the dialog
    /// reads them from the shared view parameters under "InputModel".
    /// </summary>
    private async Task<bool> PrintBoxLabel(BaseChildControl? window)
    {
        if (!await EnsureSavedBeforeBoxLabel())
        {
            return false;
        }

        // Set only after the save check, so a declined save never leaves the flag raised.
        _isOpeningBoxLabel = true;
        try
        {
            // Only non-empty lines and the order number are passed to the adapter.
            var input = await _boxLabelAdapter.Build(OrderItems.Where(x => !x.IsEmptyItem), Number);

            // A null result and a result with no source lines both end with an info message and
            // false, without opening the dialog.
            if (input?.SourceLines == null || input.SourceLines.Count == 0)
            {
                ShowNoBoxLabelRowsMessage();
                return false;
            }

            // Must be stored before the dialog opens, since the dialog reads its input from here.
            ViewParams["InputModel"] = input;
            OpenBoxLabelDialog();
        }
        catch (Exception e)
        {
            // The exception text is not shown; the user gets a fixed error message and the method
            // returns false.
            ShowBoxLabelFailedMessage(e);
            return false;
        }
        finally
        {
            _isOpeningBoxLabel = false;
        }

        return true;
    }

    private Task<bool> EnsureSavedBeforeBoxLabel()
    {
        // Passes null and true to the quick-save check; its result alone decides whether
        // PrintBoxLabel continues.
        return CheckChangedAndQuickSave(null, true);
    }

    private void OpenBoxLabelDialog()
    {
        _navigationExplorer.ShowBoxLabel();
    }

    private void ShowNoBoxLabelRowsMessage()
    {
        _messageDialog.Show(Dictionary.v_boxLabelNoEligibleSourceLines, MessageType.Info);
    }

    private void ShowBoxLabelFailedMessage(Exception ex)
    {
        _messageDialog.Show(Dictionary.v_boxLabelCouldNotBePrepared, MessageType.Error);
    }
    #endregion

    #region CopyLineItem
    public DelegateCommand CopyLineItemCommand => GetCommand<DelegateCommand, PurchaseOrderItemShortModel?>(() => CopyLineItemCommand, CopyLineItem, CanCopyLineItem);

    private bool CanCopyLineItem(PurchaseOrderItemShortModel? src)
    {
        // The selection is read even when src is given, so a selected row is still needed. Footer
        // rows and empty placeholders cannot be copied.
        return CanUpdate
            && (src != null || SelectedOrderItem != null)
            && SelectedOrderItem is not PurchaseOrderGroupFooterItemViewModel
            && !SelectedOrderItem!.IsEmptyItem;
    }

    private void CopyLineItem(PurchaseOrderItemShortModel? src)
    {
        // Without an explicit source, the model of the selected line is copied.
        src = src ?? SelectedOrderItem!.Model;
        PurchaseOrderItemShortModel copy = src.Copy();
        // The id is cleared so a paste creates a new line instead of pointing at the original one.
        copy.Id = null;
        // A copied sub-item loses its group link and pastes as a standalone line. A copied group
        // header carries detached copies of its children, which PasteLineItem uses to rebuild the
        // group.
        if (SelectedOrderItem is PurchaseOrderGroupSubItemViewModel)
        {
            copy.GroupId = null;
            copy.OrderedInGroup = null;
        }
        else if (SelectedOrderItem is PurchaseOrderGroupItemViewModel groupItem)
        {
            copy.ChildItems = groupItem.GroupItems.Select(x =>
            {
                var childCopy = x.Model.Copy();
                childCopy.Id = null;
                childCopy.GroupId = null;
                return childCopy;
            }).ToList();
        }
        // Only one copy is held; a later copy replaces it.
        _savedItem = copy;
        PasteLineItemCommand.RaiseCanExecuteChanged();
    }
    #endregion

    #region PasteLineItem
    public SimpleAsyncDelegateCommand PasteLineItemCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
        () => PasteLineItemCommand, PasteLineItem, CanPasteLineItem);

    private async Task PasteLineItem()
    {
        // Example: with lines A, B and an empty placeholder at index 2, lastItem is B at index 1,
        // so pasted rows start at index 2, above the placeholder. With no real lines, startIndex
        // is -1 and insertion starts at 0.
        var lastItem = OrderItems.LastOrDefault(x => !x.IsEmptyItem);
        var startIndex = lastItem != null ? OrderItems.IndexOf(lastItem) : -1;

        // A null ChildItems means a single line. A group copied with zero children still has an
        // empty list and takes the group path.
        if (_savedItem!.ChildItems == null)
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderItemViewModel>();
            viewModel.ParentViewModel = this;

            // Each paste copies _savedItem again with a fresh InternalUniqueId, so repeated pastes
            // of the same held copy give distinct rows.
            PurchaseOrderItemShortModel item = _savedItem.Copy();
            item.InternalUniqueId = Guid.NewGuid();

            await viewModel.Initialize();
            await viewModel.Map(item, item.Item);
            // Quantity is editable only when the order itself can be updated.
            viewModel.CanChangeQty = viewModel.ParentViewModel?.CanUpdate == true;
            OrderItems.Insert(startIndex + 1, viewModel);
            IsChanged = true;
            viewModel.RaisePropertiesChanged();
            await viewModel.RaiseErrorsChangedDelayed();
        }
        else
        {
            var items = new List<PurchaseOrderItemViewModel>();

            var headerItem = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderGroupItemViewModel>();
            headerItem.ParentViewModel = this;
            await headerItem.Initialize();

            var headerItemShort = _savedItem.Copy();
            await headerItem.Map(headerItemShort, headerItemShort.Item);
            items.Add(headerItem);

            foreach (var child in _savedItem.ChildItems)
            {
                var subItem = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderGroupSubItemViewModel>();
                subItem.ParentViewModel = this;
                subItem.HeaderItem = headerItem;
                // Sub-items start with the same hidden state as their header.
                subItem.IsHidden = headerItem.IsItemsHidden;
                await subItem.Initialize();
                var itemShort = child.Copy();
                await subItem.Map(itemShort, itemShort.Item);
                items.Add(subItem);

                headerItem.GroupItems.Add(subItem);
            }

            // A footer is created only when the mode is not OnLinePerItemFullGroup. In that mode
            // the group has only a header and sub-items. Group quantities and amount are
            // recomputed once the footer is linked.
            if (headerItem.Model.OrderItemGroupMode != OrderItemGroupMode.OnLinePerItemFullGroup)
            {
                var footerItem = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderGroupFooterItemViewModel>();
                footerItem.ParentViewModel = this;
                await footerItem.Initialize();
                footerItem.HeaderItem = headerItem;
                headerItem.FooterItem = footerItem;

                items.Add(footerItem);

                headerItem.UpdateGroupItemsQty();
                headerItem.UpdateGroupAmount();
            }

            foreach (var item in items)
            {
                // Pre-incrementing keeps the header, the sub-items and the footer together, in
                // that order, right after the last real line.
                OrderItems.Insert(++startIndex, item);
                IsChanged = true;
                item.RaisePropertiesChanged();
                await item.RaiseErrorsChangedDelayed();
            }
            // The group amount is recomputed again once all rows are in the grid.
            headerItem.UpdateGroupAmount();
        }

        UpdateRowNumbers();
        UpdateTotal();
    }

    private bool CanPasteLineItem()
    {
        return !IsSorted && CanUpdate && _savedItem != null;
    }
    #endregion

    #region InsertHeaderLine
    public SimpleAsyncDelegateCommand InsertHeaderLineCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => InsertHeaderLineCommand, () => InsertHeaderLine(), CanInsertHeaderLine);
    #endregion

    #region InsertEmptyItemCommand
    public DelegateCommand InsertEmptyItemCommand => GetCommand<DelegateCommand>(() => InsertEmptyItemCommand, () => InsertEmptyItem(), this.CanInsertEmptyItem);

    private bool CanInsertEmptyItem()
    {
        // Insertion is relative to the selected row, so a selection is required.
        return !IsSorted && SelectedOrderItem != null && CanUpdate;
    }

    private void InsertEmptyItem(PurchaseOrderItemViewModel? selectedOrderItem = null)
    {
        selectedOrderItem = selectedOrderItem ?? SelectedOrderItem;

        // For a selected sub-item or footer, the new row joins that row's group, taking the
        // header's id and hidden state. It is inserted at the selected row's position, which puts
        // it above a footer. It is added at the end of GroupItems whatever its grid position is.
        // Its group mode comes from the sub-item here and from the header in the footer branch.
        if (selectedOrderItem is PurchaseOrderGroupSubItemViewModel subItem)
        {
            int index = OrderItems.IndexOf(selectedOrderItem);
            var headerItem = subItem.HeaderItem!;
            var newItem = AddNewGroupSubItem();
            newItem.CanChangeQty = true;
            newItem.CanChange = true;
            newItem.HeaderItem = headerItem;
            newItem.GroupId = headerItem.Model.Id;
            newItem.IsHidden = headerItem.IsItemsHidden;
            newItem.OrderItemGroupMode = subItem.OrderItemGroupMode;
            newItem.HeaderItem = headerItem;
            headerItem.GroupItems.Add(newItem);
            OrderItems.Insert(index, newItem);
            SelectedOrderItem = newItem;
        }
        else if (selectedOrderItem is PurchaseOrderGroupFooterItemViewModel footer)
        {
            int index = OrderItems.IndexOf(selectedOrderItem);
            var headerItem = footer.HeaderItem!;
            var newItem = AddNewGroupSubItem();
            newItem.CanChangeQty = true;
            newItem.CanChange = true;
            newItem.HeaderItem = headerItem;
            newItem.GroupId = headerItem.Model.Id;
            newItem.IsHidden = headerItem.IsItemsHidden;
            newItem.OrderItemGroupMode = headerItem.OrderItemGroupMode;
            newItem.HeaderItem = headerItem;
            headerItem.GroupItems.Add(newItem);
            OrderItems.Insert(index, newItem);
            SelectedOrderItem = newItem;
        }
        else
        {
            // Otherwise a plain empty line is inserted above the selected row.
            var newItem = AddNewEmptyOrderItem(false);
            int index = OrderItems.IndexOf(selectedOrderItem);
            OrderItems.Insert(index, newItem);
            SelectedOrderItem = newItem;
        }

        UpdateRowNumbers();
    }

    #endregion

    #region InsertHeaderLine Command
    private async Task InsertHeaderLine(PurchaseOrderItemViewModel? selectedOrderItem = null,
        DimensionGroupModel? dimensionGroup = null)
    {
        // Loads the shared header item. If none exists, it creates one and loads it again.
        var headerItem = await _itemService.LoadHeaderItemAsync();
        if (headerItem == null)
        {
            await _itemService.CreateHeaderItemAsync();
            headerItem = await _itemService.LoadHeaderItemAsync();
        }

        // InsertEmptyItem selects the row it adds, so SelectedOrderItem below is that new row, and
        // the header item is set on it.
        InsertEmptyItem(selectedOrderItem);
        await SelectedOrderItem!.SetItemAsync(headerItem,
            true,
            true,
            false,
            null,
            null,
            null,
            dimensionGroup);
    }

    #endregion

    /// <summary>
    /// A header line is inserted above the selected line, so a line must be selected; as with
    /// subtotals, not while the grid is sorted.
    /// </summary>
    private bool CanInsertHeaderLine()
    {
        return !IsSorted && SelectedOrderItem != null;
    }

    #region SubTotal Command
    public DelegateCommand AddSubtotalLineCommand => GetCommand<DelegateCommand>(() => AddSubtotalLineCommand, () => AddSubtotalLine(), CanAddSubtotalLine);

    private bool CanAddSubtotalLine()
    {
        // Model?.IsSubtotal == false is false when Model is null, so a row without a model cannot
        // become a subtotal. Header rows are excluded as well.
        return !IsSorted
                && SelectedOrderItem != null
                && SelectedOrderItem.Model?.IsSubtotal == false
                && !SelectedOrderItem.IsHeader;
    }

    private void AddSubtotalLine()
    {
        // The selected line is flagged before the amounts are recalculated, so the recalculation
        // includes the new subtotal.
        SelectedOrderItem!.IsSubtotal = true;
        CalculateSubtotalAmount();
    }
    #endregion
}
