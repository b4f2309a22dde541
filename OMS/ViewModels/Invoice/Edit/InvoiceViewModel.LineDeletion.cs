/*
 * Handles invoice editing commands: deleting item and expense rows, select-all toggles, paged
 * customer and payment-term search, quick-adding a customer, the quick-view panels, opening
 * customer transactions and the currency view. Deletion takes the checked rows, or the single
 * selected row if none are checked, and drops consignment-linked rows after a warning or a yes/no
 * question. It then expands group headers and sub items into every row that must go, records
 * persisted ids in DeletedItemIds, removes the rows and recomputes row numbers, totals, counts and
 * the discount flag. The Can* methods use the same selection rules as the commands they guard.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.ECommerce.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Contact;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PaymentTerm;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Item;
using Enum = System.Enum;

#endregion

namespace OMS.ViewModels.Invoice.Edit;

public partial class InvoiceViewModel
{
    private void LinkDescriptionToCustomer()
    {
        // Only checked, non-empty rows are flagged, which is the same predicate CanLinkToCustomer
        // uses, so the command is enabled exactly when this loop has work to do.
        foreach (var item in OrderItems.Where(x =>
                     !x.IsEmptyItem && x.Selected).ToList())
        {
            item.IsCustomerDescriptionSet = true;
        }
    }

    private bool CanLinkToCustomer()
    {
        // A null collection disables the command rather than throwing.
        if (OrderItems != null)
        {
            return OrderItems.Any(x =>
                       !x.IsEmptyItem && x.Selected);
        }

        return false;
    }

    private bool CanPrint(BaseChildControl window)
    {
        if (HasErrors)
        {
            return false;
        }

        // With OrderItems null, the null-conditional yields null, which is not equal to false, so
        // printing stays disabled; otherwise it is enabled only when no non-empty row fails
        // IsValid.
        return OrderItems?.Any(x =>
                   !x.IsEmptyItem && !x.IsValid()) ==
               false;
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var loadedItems = await _customerService.SearchCustomersByName(filter);
        // Skip of zero marks the first page, which replaces the list; later pages append, and the
        // returned flag is false once a page comes back empty.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(loadedItems);
        }
        else
        {
            Customers.AddRange(loadedItems);
        }

        return loadedItems.Any();
    }

    private void AddNewCustomer(string customerName)
    {
        // These view parameters carry the typed search text and flags into the quick-add window,
        // so they must be set before the window is shown.
        ViewParams["AddNewSearch"] = customerName;
        ViewParams["InputParameter"] = true;
        ViewParams["OrderType"] = CompanyType.Customer;
        var qp = _navigationExplorer.ShowQuickAddCustomerWindow();
        // A cancelled dialog or a result without an Id leaves the customer list and selection
        // unchanged.
        if (qp.Result != true)
        {
            return;
        }

        var newCustomer = qp.GetOutputResult<CustomerShortDto>();
        if (newCustomer?.Id == null)
        {
            return;
        }

        // The new customer is inserted at the top of the current list and selected at once.
        Customers.Insert(0, newCustomer);
        SelectedCustomer = newCustomer;
    }

    private void ShowCustomerQuickView()
    {
        if (SelectedCustomer?.Id == null)
        {
            return;
        }

        // Opening one quick view hides the other, so at most one of these two panels is visible
        // after either call.
        CustomerQuickViewDetailedPanel.Show(SelectedCustomer.Id.Value);
        ItemQuickViewDetailedPanel.IsVisiblePanel = false;
    }

    private void OpenItemQuickView(long? itemId)
    {
        if (!itemId.HasValue)
        {
            return;
        }

        ItemQuickViewDetailedPanel.Show(itemId.Value);
        CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
    }

    private bool CanOpenCustomerTransactions()
    {
        return SelectedCustomer?.Id != null;
    }

    /// <summary>
    /// SelectedCustomer is dereferenced without a check, so this relies on
    /// CanOpenCustomerTransactions having passed.
    /// </summary>
    private void OpenCustomerTransactions()
    {
        ViewParams["OpenCustomerListName"] = SelectedCustomer.Name;
        ViewParams["OpenCustomerLisPhone"] = SelectedCustomer.MainPhone;
        _navigationExplorer.ShowCustomerList();
    }

    private void DeleteItem()
    {
        // Checked rows take precedence; SelectedOrderItem is used only when nothing is checked.
        var deletedItems = OrderItems.Where(x => x.Selected).ToList();
        if (deletedItems.Count == 0 && SelectedOrderItem != null)
        {
            deletedItems = new List<InvoiceItemViewModel>{SelectedOrderItem};
        }

        if (deletedItems.Count == 0)
        {
            return;
        }

        // Example: three targets with one consignment row asks the question, and Yes deletes the
        // other two; if all three are consignment rows, only the warning is shown.
        var consignmentItems = deletedItems.Count(x => x.LinkedToConsignment);
        if (consignmentItems > 0)
        {
            if (deletedItems.Count == consignmentItems)
            {
                _messageDialog.Show(Resources.Dictionary.m_youCannotDeleteBecauseOfConsignmentItem, MessageType.Warning);
                return;
            }

            var answer = _messageDialog.Show(
                Resources.Dictionary.m_skipConsignmentItemsOnDelete,
                MessageType.Question,
                MessageBoxButton.YesNo);
            if (answer == MessageBoxResult.No)
            {
                return;
            }

            deletedItems = deletedItems.Where(x => !x.LinkedToConsignment).ToList();
        }

        var itemsToDelete = new List<InvoiceItemViewModel>();
        var headersToUpdate = new List<InvoiceGroupItemViewModel>();
        foreach (var deletedItem in deletedItems)
        {
            // Deleting a header removes its whole group: the footer and every sub item, matched by
            // persisted GroupId when the header is saved, otherwise by TempGroupId.
            if (deletedItem is InvoiceGroupItemViewModel header)
            {
                var subItemsToDelete = new List<InvoiceItemViewModel>();
                var lastFooter = header.Id.HasValue ?
                    OrderItems.ToList().FirstOrDefault(x => x is InvoiceGroupFooterItemViewModel t && t.GroupId == header.Id) :
                    OrderItems.First(x => x is InvoiceGroupFooterItemViewModel t && t.TempGroupId == header.TempGroupId);
                subItemsToDelete.AddRange(
                    header.Id.HasValue ?
                    OrderItems.Where(x => x is InvoiceGroupSubItemViewModel t && t.GroupId == header.Id).ToList() :
                    OrderItems.Where(x => x is InvoiceGroupSubItemViewModel t && t.TempGroupId == header.TempGroupId).ToList()
                );
                subItemsToDelete.Add(lastFooter);
                subItemsToDelete.Add(header);
                // Only the header's own id is recorded here; ids of its sub items and footer are
                // not added in this branch.
                if (header.Model.Id.HasValue)
                {
                    DeletedItemIds.Add(header.Model.Id.Value);
                }
                itemsToDelete.AddRange(subItemsToDelete);
            }
            else if (deletedItem is InvoiceGroupSubItemViewModel subItem)
            {
                if (subItem.Model.Id.HasValue)
                {
                    DeletedItemIds.Add(subItem.Model.Id.Value);
                }
                // Siblings and the header are found by TempGroupId, and this count includes the
                // item being deleted.
                var relatedSubItem = OrderItems.Where(x => x is InvoiceGroupSubItemViewModel t && t.TempGroupId == subItem.TempGroupId).ToList();
                var relatedGroupHeader = OrderItems.First(
                    x => x is InvoiceGroupItemViewModel t && t.TempGroupId == subItem.TempGroupId);
                // Example: a group with one sub item loses its header, footer and that sub item,
                // so no empty group remains; with three sub items only the chosen one is removed
                // and its header is queued for a quantity update.
                if (relatedSubItem.Count == 1)
                {
                    var relatedGroupFooter = OrderItems.First(
                        x => x is InvoiceGroupFooterItemViewModel t
                             && t.TempGroupId == subItem.TempGroupId);
                    var relatedGroupItems = new List<InvoiceItemViewModel>
                    {
                        relatedGroupHeader,
                        relatedGroupFooter,
                        deletedItem
                    };

                    itemsToDelete.AddRange(relatedGroupItems);
                }
                else
                {
                    // With siblings remaining, the header recalculates its quantity from the sub
                    // items. This runs after RemoveRange, so the deleted item is no longer present
                    // in OrderItems at that point.
                    itemsToDelete.Add(deletedItem);
                    headersToUpdate.Add((InvoiceGroupItemViewModel)relatedGroupHeader);
                }
            }
            else if (deletedItem != null)
            {
                if (deletedItem.Model.Id.HasValue)
                {
                    DeletedItemIds.Add(deletedItem.Model.Id.Value);
                }
                itemsToDelete.Add(deletedItem);
            }
        }

        // Removal happens once, after the loop, so the group lookups above all run against the
        // full, unchanged list.
        OrderItems.RemoveRange(itemsToDelete);
        // Distinct matters when two siblings of the same group are deleted, since each adds the
        // same header.
        headersToUpdate.Distinct().ToList().ForEach(x => x.UpdateGroupItemsQty());
        // Row numbers, totals, counts and the discount flag are recomputed from the rows that
        // remain.
        UpdateRowNumbers();

        UpdateTotal();
        UpdateCounts();

        CheckItemsHasDiscount();
    }

    private void DeleteExpense()
    {
        // Uses the same fallback as DeleteItem, but with no empty-list exit: if nothing is
        // targeted, the loop is skipped and the recalculations still run.
        var deletedItems = Expenses.Where(x => x.Selected).ToList();
        if (deletedItems.Count == 0 && SelectedOrderExpense != null)
        {
            deletedItems = new List<InvoiceExpenseItemViewModel> {SelectedOrderExpense};
        }

        var consignmentItems = deletedItems.Count(x => x.LinkedToConsignment);
        if (consignmentItems > 0)
        {
            if (deletedItems.Count == consignmentItems)
            {
                _messageDialog.Show(Resources.Dictionary.m_youCannotDeleteBecauseOfConsignmentItem, MessageType.Warning);
                return;
            }

            var answer = _messageDialog.Show(
                Resources.Dictionary.m_skipConsignmentItemsOnDelete,
                MessageType.Question,
                MessageBoxButton.YesNo);
            if (answer == MessageBoxResult.No)
            {
                return;
            }

            deletedItems = deletedItems.Where(x => !x.LinkedToConsignment).ToList();
        }

        var itemsToDelete = new List<InvoiceItemViewModel>();
        foreach (var deletedItem in deletedItems)
        {
            if (deletedItem.Model.Id.HasValue)
            {
                DeletedItemIds.Add(deletedItem.Model.Id.Value);
            }
            itemsToDelete.Add(deletedItem);
        }

        // Expense ids go into the same DeletedItemIds list as item rows.
        Expenses.RemoveRange(itemsToDelete);
        UpdateRowNumbers();

        UpdateTotal();
        UpdateCounts();

        CheckItemsHasDiscount();
        // Any expense deletion that gets past the consignment checks clears this flag.
        LandedCostNotFullyApplied = false;
    }

    private void SelectAll()
    {
        // Group headers and footers are never toggled; sub items and ordinary rows are.
        var itemsForSelect = OrderItems.Where(
            x => !x.IsEmptyItem
                 && x is not InvoiceGroupItemViewModel
                 && x is not InvoiceGroupFooterItemViewModel).ToList();

        // The toggle is relative to SelectedAll: when it is true, every eligible row is unchecked.
        var selectAll = !SelectedAll;
        itemsForSelect.ForEach(x => x.Selected = selectAll);
    }

    private void SelectAllExpenses()
    {
        var expenses = Expenses.Where(x => !x.IsEmptyItem).ToList();

        // Expenses share the SelectedAll flag with item rows.
        var selectAll = !SelectedAll;
        expenses.ForEach(x => x.Selected = selectAll);
    }

    private bool CanDeleteItem()
    {
        // A null collection is treated as empty; the command is enabled when at least one target
        // has DisableValidation false.
        var selectedItems = OrderItems?.Where(x => x.Selected).ToList() ?? new List<InvoiceItemViewModel>();
        if (selectedItems.Count == 0 && SelectedOrderItem != null)
        {
            selectedItems = new List<InvoiceItemViewModel> { SelectedOrderItem };
        }


        if (selectedItems.Count > 0)
        {
            return selectedItems.Any(x => !x.DisableValidation);
        }
        else
        {
            return false;
        }
    }

    private bool CanDeleteExpense()
    {
        var selectedExpenses = Expenses?.Where(x => x.Selected).ToList() ?? new List<InvoiceExpenseItemViewModel>();
        if (selectedExpenses.Count == 0 && SelectedOrderExpense != null)
        {
            selectedExpenses = new List<InvoiceExpenseItemViewModel> { SelectedOrderExpense };
        }
        // On top of the item rules, expense deletion stays disabled while SyncStatus is
        // Downloaded.
        var isDownloaded = SyncStatus == EntitySyncStatus.Downloaded;
        if (selectedExpenses.Count > 0)
        {

            if (selectedExpenses.Any(x =>
                    !x.DisableValidation))
            {
                return !isDownloaded;
            }

            return false;
        }
        return false;
    }

    private void ShowCurrency()
    {
        var items = GetItems();
        // Total is assigned before Show so the currency view receives it together with the mapped
        // rows from GetItems.
        OrderCurrencyViewModel.Total = Total;
        OrderCurrencyViewModel.Show(_orderCurrencyItemMapper.Map(items));
    }

    private async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
    {
        // Same paging rule as the customer search: the first page replaces the list, later pages
        // append.
        var loadedItems = await _paymentTermService.Search(filter);
        if (filter.Skip == 0)
        {
            PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(loadedItems);
        }
        else
        {
            PaymentTerms.AddRange(loadedItems);
        }

        return loadedItems.Any();
    }

}
