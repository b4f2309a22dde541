/*
 * Deletes sale order lines and expense lines from an order view model. Each entry is either
 * removed from the view model at once or, when the order is processed and not closed, returned as
 * a DeleteOrderItem request instead; non-service lines and all expenses take that path. For each
 * entry the code first counts the order's pending actions that already delete it, or void it
 * without keeping it. Entries with such actions, entries without an Id and entries of an
 * unprocessed order are removed directly. Group lines go as a unit, and totals, counts and
 * requests are settled after the removals.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.Managers
{
  /// <summary>
  /// Holds no state; both methods change the passed view model in place and return only the
  /// requests for entries they left in the order.
  /// </summary>
  public class SaleOrderItemActionsManager
  {
    /// <summary>
    /// Removes the specified items from the items collection.
    /// </summary>
    /// <param name="selectedItems">
    /// Specified sale order items to delete
    /// </param>
    public async Task<IList<SaleOrderActionManagerInputModel>> DeleteItem(SaleOrderViewModel vm, IList<SaleOrderItemViewModel> selectedItems, bool deleteBillItems = false)
    {
      var result = new List<SaleOrderActionManagerInputModel>();
      // Set before any check, so the order is marked changed even when only footers were selected
      // and the method returns early.
      vm.IsChanged = true;

      var selectedItemsToDelete = new List<SaleOrderItemViewModel>();

      // Builds the working set: footers are skipped, a group header adds its members, and the
      // header itself is added only when its item type is OrderItemGroup.
      foreach (SaleOrderItemViewModel selectedItem in selectedItems)
      {
        //Do not delete footer
        if (selectedItem is SaleOrderGroupItemFooterViewModel)
          continue;

        //Delete group items
        if (selectedItem is SaleOrderGroupItemViewModel groupItem)
        {
          if (groupItem.GroupItems != null)
            foreach (var subItem in groupItem.GroupItems)
              if (!selectedItemsToDelete.Contains(subItem))
                selectedItemsToDelete.Add(subItem);

          if (groupItem.SelectedItemShortModel?.Type == Shared.Common.Enums.Item.ItemType.OrderItemGroup)
            selectedItemsToDelete.Add(selectedItem);
          continue;
        }

        // Plain entries are deduplicated by InternalUniqueId, so a line selected twice is
        // processed once.
        if (!selectedItemsToDelete.Any(x => x.Model.InternalUniqueId == selectedItem.Model.InternalUniqueId))
          selectedItemsToDelete.Add(selectedItem);
      }

      // Nothing to delete means an empty result and no totals or payment terms recalculated.
      if (selectedItemsToDelete.Count == 0)
        return result;


      // Removals below go to this copy; vm.OrderItems itself changes only once, from
      // deletedUniqueId, after the loop.
      var observableOrderItems = new Utils.ObservableRangeCollection<SaleOrderItemViewModel>(vm.OrderItems.ToList());
      var deletedUniqueId = new List<SaleOrderItemViewModel>();

      foreach (SaleOrderItemViewModel selectedItem in selectedItemsToDelete)
      {
        // Sums pending DeleteOrderItem actions and VoidOrderItem actions without KeepItemInOrder
        // for this line's Id. For example, one delete plus one such void gives 2, so the line is
        // removed locally rather than requested again.
        var countOfActionNeedToBeDoneAfterItemDelition = 0;
        if (vm.Actions != null && vm.Actions.Count > 0)
        {
          if (selectedItem.Model.Id.HasValue)
          {
            var countOfDelitionActions = vm.Actions.Count(x => x.Action == Shared.Common.Enums.ActionsManager.ActionType.DeleteOrderItem && x.ObjectId == selectedItem.Model.Id);
            var countOfDelitionActionsWithoutKeepItemInOrder = vm.Actions.Count(x => x.Action == Shared.Common.Enums.ActionsManager.ActionType.VoidOrderItem && x.ObjectId == selectedItem.Model.Id && !x.KeepItemInOrder);
            countOfActionNeedToBeDoneAfterItemDelition = countOfDelitionActions + countOfDelitionActionsWithoutKeepItemInOrder;
          }

        }

        // Direct removal covers new lines (no Id), unprocessed orders and lines already covered by
        // pending actions.
        if ((!selectedItem.Id.HasValue || vm.IsNotProcessed) || countOfActionNeedToBeDoneAfterItemDelition > 0)
        {
          var itemsToDelete = new List<SaleOrderItemViewModel>();

          // Deleting a group header drops its footer, every member and the header together.
          if (selectedItem is SaleOrderGroupItemViewModel groupItem)
          {
            if (groupItem.FooterItem != null)
              itemsToDelete.Add(groupItem.FooterItem);

            itemsToDelete.AddRange(groupItem.GroupItems);
            itemsToDelete.Add(selectedItem);

            if (itemsToDelete.Count > 0)
            {
              observableOrderItems.RemoveRange(itemsToDelete);
              deletedUniqueId.AddRange(itemsToDelete);
            }
          }
          else if (selectedItem is SaleOrderGroupSubItemViewModel groupSubItem)
          {
            var mainGroupItem = groupSubItem.HeaderItem;

            // When the line is the group's only member, the group has nothing left, so footer,
            // header and line all go.
            if (groupSubItem.HeaderItem.GroupItems.Count == 1)
            {
              if (groupSubItem.HeaderItem.FooterItem != null)
                itemsToDelete.Add(groupSubItem.HeaderItem.FooterItem);

              itemsToDelete.Add(mainGroupItem);
              itemsToDelete.Add(selectedItem);

              observableOrderItems.RemoveRange(itemsToDelete);
              deletedUniqueId.AddRange(itemsToDelete);
            }
            else
            {
              observableOrderItems.Remove(selectedItem);
              itemsToDelete.Add(selectedItem);

              // The member must leave GroupItems before the header recomputes amounts and
              // quantities, or the totals would still include it.
              groupSubItem.HeaderItem.GroupItems.Remove(groupSubItem);
              mainGroupItem.UpdateFooterAndHeaderAmount();
              mainGroupItem.UpdateGroupItemsQty();
              deletedUniqueId.Add(selectedItem);
            }
          }
          else
          {
            observableOrderItems.Remove(selectedItem);
            deletedUniqueId.Add(selectedItem);

            //Удаляем только расход, который относится к удаленной позиции, остальную часть зачисляем в Остаток
            if (vm.Expenses != null)
              foreach(var expense in vm.Expenses.Where(x => !x.IsEmptyItem).ToList())
                expense.TryDeleteExpenseAllocations(selectedItem.Model);
          }

          // Skips the request branch, since this line is already gone from the view model.
          continue;
        }

        // A processed, non-closed order keeps a non-service line in place and returns a
        // DeleteOrderItem request carrying the bill-item flag.
        if (!vm.SalesOrderStatus.IsNotProcessed() && vm.SalesOrderStatus != Shared.Common.Enums.SaleOrder.SaleOrderStatus.Closed && selectedItem.SelectedItemShortModel.Type != Shared.Common.Enums.Item.ItemType.Service)
        {
          result.Add(new SaleOrderActionManagerInputModel
          {
            SaleOrderId = vm.Model.Id,
            SaleOrderStatus = vm.SalesOrderStatus.Value,
            SaleOrderItemId = selectedItem.Id,
            SaleOrderItemStatus = selectedItem.Status,
            Action = Shared.Common.Enums.ActionsManager.ActionType.DeleteOrderItem,
            ActionDisplayName = string.Format(Resources.Dictionary.t_deleteSaleOrderItemActionManagerTitle, selectedItem.SelectedItemShortModel?.Name),
            DeleteLinkedBillItem = deleteBillItems
          });
          continue;
        }
        
        // Reached for closed orders and for services. Like the branch above, this removes the
        // member from HeaderItem.GroupItems before recalculating the group.
        if (selectedItem is SaleOrderGroupSubItemViewModel subItem)
        {
          var removableItems = new List<SaleOrderItemViewModel>();

          var mainGroupItem = subItem.HeaderItem;
          if (subItem.HeaderItem.GroupItems.Count == 1)
          {
            if (subItem.HeaderItem.FooterItem != null)
              removableItems.Add(subItem.HeaderItem.FooterItem);

            removableItems.Add(mainGroupItem);
            removableItems.Add(selectedItem);

            observableOrderItems.RemoveRange(removableItems);
            deletedUniqueId.AddRange(removableItems);
          }
          else
          {
            observableOrderItems.Remove(selectedItem);
            deletedUniqueId.Add(selectedItem);

            subItem.HeaderItem.GroupItems.Remove(subItem);
            mainGroupItem.UpdateFooterAndHeaderAmount();
            mainGroupItem.UpdateGroupItemsQty();
          }
        }
        else
        {
          observableOrderItems.Remove(selectedItem);
          deletedUniqueId.Add(selectedItem);
        }
      }

      // Applies all collected removals at once, then adjusts payment terms for exactly the removed
      // lines before recomputing totals and counts.
      vm.OrderItems.RemoveRange(deletedUniqueId);
      vm.ChangePaymentTermAmounts(false, deletedUniqueId.ToArray());
      vm.CalculateTotalAmount();
      vm.UpdateCounts();

      // Keeps one request per SaleOrderItemId. Lines without an Id never reach the request branch,
      // so no null key appears here.
      result = result.GroupBy(x => x.SaleOrderItemId).Select(x => x.First()).ToList();
      return result;
    }

    /// <summary>
    /// Follows the same decision as DeleteItem for expense entries, without group handling, a
    /// service exemption or a bill-item flag.
    /// </summary>
    public IList<SaleOrderActionManagerInputModel> DeleteExpense(SaleOrderViewModel vm, IList<SaleOrderItemExpenseItemViewModel> selectedItems)
    {
      var result = new List<SaleOrderActionManagerInputModel>();
      vm.IsChanged = true;


      // Iterating this separate list means removing from vm.Expenses inside the loop never changes
      // the sequence being enumerated.
      var itemsToDelete = new List<SaleOrderItemExpenseItemViewModel>();

      foreach (SaleOrderItemExpenseItemViewModel selectedItem in selectedItems)
        itemsToDelete.Add(selectedItem);

      foreach (var selectedItem in itemsToDelete)
      {
        // Pending delete or void actions are matched against the expense's Model.Id, as for order
        // lines.
        var countOfActionNeedToBeDoneAfterItemDelition = 0;
        if (vm.Actions != null && vm.Actions.Count > 0)
        {
          if (selectedItem.Model.Id.HasValue)
          {
            var countOfDelitionActions = vm.Actions.Count(x => x.Action == Shared.Common.Enums.ActionsManager.ActionType.DeleteOrderItem && x.ObjectId == selectedItem.Model.Id);
            var countOfDelitionActionsWithoutKeepItemInOrder = vm.Actions.Count(x => x.Action == Shared.Common.Enums.ActionsManager.ActionType.VoidOrderItem && x.ObjectId == selectedItem.Model.Id && !x.KeepItemInOrder);
            countOfActionNeedToBeDoneAfterItemDelition = countOfDelitionActions + countOfDelitionActionsWithoutKeepItemInOrder;
          }

        }

        if ((!selectedItem.Model.Id.HasValue || vm.IsNotProcessed) || countOfActionNeedToBeDoneAfterItemDelition > 0)
        {
          // Totals and counts are recomputed after each removed expense, not once at the end.
          vm.Expenses.Remove(selectedItem);

          vm.CalculateTotalAmount();
          vm.UpdateCounts();
          continue;
        }

        // For a processed, non-closed order the expense stays and a DeleteOrderItem request named
        // after its selected item is returned.
        if (!vm.SalesOrderStatus.IsNotProcessed() && vm.SalesOrderStatus != Shared.Common.Enums.SaleOrder.SaleOrderStatus.Closed)
        {
          result.Add(new SaleOrderActionManagerInputModel
          {
            SaleOrderId = vm.Model.Id,
            SaleOrderStatus = vm.SalesOrderStatus.Value,
            SaleOrderItemId = selectedItem.Model.Id,
            SaleOrderItemStatus = selectedItem.Status,
            Action = Shared.Common.Enums.ActionsManager.ActionType.DeleteOrderItem,
            ActionDisplayName = string.Format(Resources.Dictionary.t_deleteSaleOrderItemActionManagerTitle, selectedItem.SelectedItem?.Name)
          });
          continue;
        }

        // Reached when the status is closed or counts as not processed; the expense is removed
        // directly.
        vm.Expenses.Remove(selectedItem);

        vm.CalculateTotalAmount();
        vm.UpdateCounts();
      }

      // Keeps only the first request for each expense Id.
      result = result.GroupBy(x => x.SaleOrderItemId).Select(x => x.First()).ToList();
      return result;
    }
  }
}
