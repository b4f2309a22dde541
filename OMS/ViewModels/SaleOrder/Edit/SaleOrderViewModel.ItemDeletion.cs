/*
 * Deletes sale order lines and then puts the grid back in order. The lines come from the caller's
 * list, or else the ticked lines that allow deletion and quantity edits, or else the current line.
 * The user may also be asked about linked freight bills. Group lines are expanded into their
 * sub-items before the action manager deletes them. The deleted group ids are then broadcast and
 * any action results are shown. Rows are renumbered, statuses refreshed, an empty row added and a
 * nearby row selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel
    {
        public async Task DeleteOrderItems(IList<SaleOrderItemViewModel> selectedOrderItems)
        {
            // The ticked-line filter applies only when the caller passes null; a non-null list is
            // used as it stands.
            IList<SaleOrderItemViewModel> itemsToDelete = selectedOrderItems
                ?? OrderItemsView.OfType<SaleOrderItemViewModel>()
                    .Where(x => x.Selected && x.CanDeleteItem && x.CanEditQty)
                    .ToList();

            var deleteLinkedBills = false;
            if (itemsToDelete.Any(x => x.Model.HasLinkedFreightBill))
            {
                // Only a Yes answer deletes the linked bill items as well; closing or No leaves
                // them.
                deleteLinkedBills = _messageDialog.Show(
                    "One of the items has linked bill item. Do you want to delete it to?",
                    MessageType.Question,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            if (itemsToDelete.Count == 0 && SelectedOrderItem != null)
            {
                itemsToDelete.Add(SelectedOrderItem);
            }

            var firstItem = itemsToDelete.FirstOrDefault();
            // Selection later moves to the row just above the first deleted line, e.g. first at
            // index 3 selects index 2; index 0 gives -1, which is bumped back to 0 below.
            var selectedIndex = firstItem != null ? OrderItems.IndexOf(firstItem) - 1 : 0;

            var itemsToProcess = new List<SaleOrderItemViewModel>();
            foreach (var selectedItem in itemsToDelete)
            {
                // A group line adds each of its sub-items once, and adds itself only when its
                // chosen item type is Group.
                if (selectedItem is SaleOrderGroupItemViewModel groupItem)
                {
                    if (groupItem.GroupItems != null)
                    {
                        foreach (var subItem in groupItem.GroupItems)
                        {
                            if (!itemsToProcess.Contains(subItem))
                            {
                                itemsToProcess.Add(subItem);
                            }
                        }
                    }

                    if (selectedItem.SelectedItemShortModel?.Type == ItemType.Group)
                    {
                        itemsToProcess.Add(selectedItem);
                    }
                }
                else if (!itemsToProcess.Any(x => x.Model.InternalUniqueId == selectedItem.Model.InternalUniqueId))
                {
                    itemsToProcess.Add(selectedItem);
                }
            }

            var actionResults = await _saleOrderItemActionsManager.DeleteItem(this, itemsToProcess, deleteLinkedBills);

            // A group counts as deleted only if it has a saved Id and is no longer in OrderItems
            // after the delete call.
            var deletedGroupIds = itemsToProcess
                .Where(x => x.Model.Id.HasValue
                            && x.SelectedItemShortModel != null
                            && x.SelectedItemShortModel.Type == ItemType.Group
                            && !OrderItems.Contains(x))
                .Select(x => x.Model.Id.Value)
                .ToList();
            Messenger.Send(EventMessageTypes.SaleOrderGroupItemsDeleted, deletedGroupIds);

            if (actionResults != null && actionResults.Count > 0)
            {
                SaleOrderActionsManagerPanelViewModel.Show(actionResults);
            }

            UpdateRowNumbers();
            UpdateSaleOrderItemStatuses();
            ParentViewModel?.SaleOrder.AddNewEmptyOrderItem(true);

            if (selectedIndex == -1)
            {
                selectedIndex++;
            }

            SelectedOrderItem = OrderItems[selectedIndex];
            CheckItemsHasDiscount();
        }

        /// <summary>
        /// Hands the lines whose ids the inputs carry to DeleteOrderItems; nothing when there are none.
        /// </summary>
        private async Task ValidateDeletion(IList<SaleOrderActionManagerInputModel> inputs)
        {
            // A non-null list is passed, so DeleteOrderItems skips its own fallback to the ticked
            // lines.
            var items = OrderItems.Where(x => inputs.Any(input => input.SaleOrderItemId == x.Model.Id)).ToList();
            if (items.Count > 0)
                await DeleteOrderItems(items);
        }
    }
}
