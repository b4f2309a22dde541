/*
 * Supports editing a bill: it checks quantity edits on items, creates a recurring order from the
 * bill, opens or lists the user tasks tied to the bill, and tags bill items as needing attention.
 * The navigation methods put their input in ViewParams before calling the matching
 * _navigationExplorer show method. Methods that query tasks read Model.Id.Value, so the bill must
 * already be saved.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Controls.Helpers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Dictionary.RecurringOrder.Model;
using OMS.ViewModels.UserTask.Models;
using BillItemViewModel = OMS.ViewModels.Bill.Edit.BillItemViewModel;

namespace OMS.ViewModels.Bill.Edit;

public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>,
    ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
{
    #region Bool Methods

    /// <summary>
    /// Returns false when the edit should not go ahead: no item, a rejected text-edit focus change,
    /// an empty row, a locked quantity, or a declined drop-ship increase. For example, on a
    /// drop-ship bill with OriginalQty 5 and Qty 8, if the user answers No, Qty is reset to 5 and
    /// the method returns false.
    /// </summary>
    private async Task<bool> TryRoundUpQty(BillItemViewModel item)
    {
        if (item is null) return false;
        if (LostFocusHelper.IsNotCorrectTextEditLostFocus()) return false;
        if (item.IsEmptyItem) return false;
        if (!item.CanChangeQty) return false;
        // The prompt appears only when the quantity goes above the original, the bill has an Id,
        // and the item has at least one purchase order.
        if (IsDropShip && !item.IsApproveDropsShipIncrease)
        {
            var originalQty = item.OriginalQty;
            var currQty = item.Qty;
            if (originalQty < currQty)
            {
                var id = Model.Id;
                if (id.HasValue)
                {
                    if (item.Model.PurchaseOrders?.Count > 0)
                    {
                        if (_messageDialog.Show(
                                "The quantity does not match the invoice quantity. Are you sure you want to add the quantity? Adding it will update the invoice accordingly.",
                                MessageType.Warning, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            item.Qty = item.OriginalQty;
                            return false;
                        }

                        // Once the user approves, later increases on this item skip the prompt.
                        item.IsApproveDropsShipIncrease = true;
                    }
                }
            }
        }

        // Returns true without rounding unless both carton use and automatic round-up are on.
        // Otherwise it waits one second and then rounds the item up.
        if (!UseCartons || !AutomaticallyRoundUpQty) return true;
        await Task.Delay(1000);
        item.Roundup();
        return true;
    }

    #endregion
    #region Void Methods

    private async Task CreateRecurringOrder()
    {
        if (!CanSave(null))
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_Recurring_fill_required_fields);
            return;
        }

        if (OrderItems.Count(x => !x.IsEmptyItem) == 0)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_Recurring_add_items_to_order);
            return;
        }

        // Saving and refreshing first gives the bill a current Id, which is then passed as
        // BaseOrderId.
        await SaveDraft(null);
        await RefreshDataInternal(false);
        // The input model is stored in ViewParams before the dialog is shown.
        ViewParams["InputModel"] = new RecurringOrderInputModel
        {
            BaseOrderId = Model.Id,
            BaseOrderType = BusinessObjectType.Bill,
            Vendor = SelectedVendor
        };
        _navigationExplorer.ShowRecurringOrderDialog();
    }
    /// <summary>
    /// With exactly one matching task, its editor opens by Id. With zero or several, the task
    /// management list opens, filtered by this bill and status. It always returns true.
    /// </summary>
    private async Task<bool> GetUserTaskForBillAsync(OMS.Models.Shared.Enums.UserTask.UserTaskStatus status)
    {
        var openTasks = (await _userTaskService
            .GetByItemId(Model.Id.Value, OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.PurchaseOrders,
                status)).ToList();
        if (openTasks.Count == 1)
        {
            ViewParams["Id"] = openTasks.First().Id;
            _navigationExplorer.ShowUserTaskEdit();
        }
        else
        {
            var inputParameter = new UserTaskListInputModel
            {
                EntityId = Model.Id.Value,
                Name = Model.Number,
                EntityType = OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.PurchaseOrders,
                Status = status
            };
            ViewParams["InputParameter"] = inputParameter;
            _navigationExplorer.ShowUserTaskManagement();
        }

        return true;
    }
    private async void LoadOpenTasksForBill()
    {
        if (Model.Id != null)
        {
            var tasks = await _userTaskService.GetByItemId(Model.Id.Value,
                OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.PurchaseOrders, null);
            // Completed tasks are dropped. A null service result becomes an empty list, so the
            // count checks below stay valid.
            var lastTasks = tasks?.Where(t => t.Status != UserTaskStatus.Completed).ToList() ??
                            new List<UserTaskListItemModel>();

            Model.OpenUserTasks = lastTasks;
            RaisePropertyChanged(nameof(Model.OpenUserTasks));
            // One open task opens in the web view. Several open the popup and switch to the Tasks
            // tab. Zero changes nothing further.
            if (lastTasks.Count == 1)
            {
                OpenTaskInWeb(lastTasks[0]);
            }
            else if (lastTasks.Count > 1)
            {
                IsOpenTasksWebPopupOpen = true;
                SelectedTabMenu = BillEditTabMenu.Tasks;
            }
        }
    }
    #endregion
    #region Async Methods

    /// <summary>
    /// Returns false only for a row with no saved Id. A null reason from the controller leaves the
    /// row unchanged but still returns true.
    /// </summary>
    private async Task<bool> TryTagOrderedItemAttentionNeeded(BillItemViewModel row)
    {
        if (row?.Model?.Id == null)
            return false;

        var selectedReason =  await _tagAttentionController.MarkItemAttentionNeeded(OMS.Shared.Common.Enums.BusinessObjectType.BillItem, OMS.Shared.Common.Enums.BusinessObjectType.Bill,row.Model.Id.Value, row.AttentionNeededReason);
        if (selectedReason == null)
            return true;
        // After the reason is stored, the attention count is refreshed and a change message is
        // sent for the bill.
        row.AttentionNeededReason = selectedReason;
        RaisePropertyChanged(() => AttentionEntriesCount);
        _tagAttentionController.NotifyModelChanged(EventMessageTypes.DocumentTagEntityAttentionNeededAdded, Model);
        return true;
    }

    #endregion
}
