using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.LandedCost;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Bill.Edit.ActionsManager.Models;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.Bill.Edit;

public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>,
    ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
{
    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Whether the bill's inventory lines skip stock tracking; read from the loaded model.
    /// </summary>
    public bool NotTrackableInventoryOrder => Model.NotTrackableInventoryOrder;

    /// <summary>
    /// The landed cost documents this bill is linked to, as loaded with the model.
    /// </summary>
    public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments => Model.LandedOrderLinkedToDocuments;

    /// <summary>
    /// The Return Qty column is shown once any line has a returned quantity.
    /// </summary>
    private bool ShowReturnedQtyColumn() => OrderItems?.Any(x => x.ReturnedQty != 0m) ?? false;

    private void CompletedTasksList()
    {
        // Lists the bill's completed tasks, or opens the only one directly.
        GetUserTaskForBillAsync(OMS.Models.Shared.Enums.UserTask.UserTaskStatus.Completed).Forget();
    }

    private bool CanOpenCompletedTask() => Model?.Id != null && CompletedUserTasksCount > 0;

    /// <summary>
    /// Opens the actions manager for deleting this saved bill; the manager checks the linked
    /// documents, deletes the bill and the window closes afterwards.
    /// </summary>
    private void DeleteOrder()
    {
        if (Model?.Id is null)
        {
            return;
        }

        BillActionsManagerPanel.Show(new BillActionManagerInputModel
        {
            BillId = Model.Id.Value,
            ActionType = ActionType.DraftOpenDelete,
            Title = ActionType.DeleteOrder.GetEnumDescription(),
            IsDropShip = IsDropShip,
            AllBillItems = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList(),
            TotalAllocatedInventoriesQty = Model.TotalAllocatedInventoriesQty,
            TotalShippedInventoriesQty = Model.TotalShippedOrPartiallyShippedInventoriesQty,
            HasLinkedCommissions = Model.HasLinkedCommissions,
            HasLinkedFreightSaleOrderItems = OrderItems.Any(x => !x.IsEmptyItem && x.Model.HasLinkedFreightSaleOrderItem),
            NextAction = ActionsManagerNextAction.CloseOrder,
            OutputAction = ActionsManagerNextActionOutput.None
        });
    }

    /// <summary>
    /// Opens the actions manager that puts this saved bill back in review with a reason; the bill
    /// is reloaded afterwards. The manager sends the reason through ConvertToInReview for the
    /// InReviewToDraft action type.
    /// </summary>
    private void ConvertInReview()
    {
        if (Model?.Id is null)
        {
            return;
        }

        BillActionsManagerPanel.Show(new BillActionManagerInputModel
        {
            BillId = Model.Id.Value,
            ActionType = ActionType.InReviewToDraft,
            Title = ActionType.ConvertToInReview.GetEnumDescription(),
            IsDropShip = IsDropShip,
            NextAction = ActionsManagerNextAction.Cancel,
            OutputAction = ActionsManagerNextActionOutput.None
        });
    }

    /// <summary>
    /// A purchase order can be built only from a saved bill.
    /// </summary>
    private bool CanCreatePurchaseOrderByBill() => Model?.Id != null;

    /// <summary>
    /// A vendor credit can be built only from a saved bill with at least one selected line.
    /// </summary>
    private bool CanCreateVendorCreditByBill() => Model?.Id != null && OrderItems.Any(x => !x.IsEmptyItem && x.Selected);

    private void PopulateInlineAssignmentSelections()
    {
        if (Model == null) return;

        // The suppress flags mark the assignments as loaded values, so no confirmation dialog
        // opens and nothing is written back; they are reset in finally.
        _suppressTagAssign = true;
        try
        {
            SelectedTag = Model.TagId == null ? null : new OMS.Models.Shared.Dictionaries.DocumentTag.DocumentTagDto
            {
                Id = Model.TagId,
                Name = Model.TagName,
                Color = Model.TagColor,
                BusinessObjectType = BusinessObjectType.Bill
            };
        }
        finally
        {
            _suppressTagAssign = false;
        }

        _suppressAttentionNeededReasonAssign = true;
        try
        {
            SelectedAttentionNeededReason = Model.AttentionNeededReasonId == null ? null : new OMS.Models.Shared.Dictionaries.AttentionNeededReason.AttentionNeededReasonListItemDto
            {
                Id = Model.AttentionNeededReasonId,
                Name = Model.AttentionNeededReasonName,
                Description = Model.AttentionNeededReasonDescription,
                BusinessObjectType = BusinessObjectType.Bill
            };
        }
        finally
        {
            _suppressAttentionNeededReasonAssign = false;
        }
    }

    private void UpdateTasksCount(UpdateUserTasksCountModel updateModel)
    {
        // Bill tasks are kept under the PurchaseOrder entity type; updates for other records or
        // entity kinds are ignored.
        if (updateModel.TaskEntity?.Id is { } entityId && entityId == Model.Id
            && updateModel.EntityType == OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.PurchaseOrders)
        {
            OpenUserTasksCount = updateModel.OpenUserTasksCount;
            CompletedUserTasksCount = updateModel.CompletedUserTasksCount;
        }
    }

    private void OrderCurrencyViewModel_CurrencyChanged(object? sender, EventArgs e)
    {
        RaisePropertyChanged(() => CurrencyTotal);
        UpdateTotal();
        IsChanged = true;
    }

    /// <summary>
    /// A driven-date discount falls on the given day of the bill's month, or of the next month
    /// once the bill date has reached it.
    /// </summary>
    private DateTime GetDateForDrivenDate(DateTime date)
    {
        return BillDate.HasValue && BillDate.Value.Date >= date.Date ? date.AddMonths(1) : date;
    }

    /// <summary>
    /// Clears everything a pasted line must not take over from its source: its links to
    /// receipts, purchase orders, landed cost and merges, its stock movements and its tasks.
    /// </summary>
    private static void ResetBillItemData(BillItemModel itemModel)
    {
        itemModel.Id = null;
        itemModel.InternalUniqueId = Guid.NewGuid();
        itemModel.ItemReceiptItemId = null;
        itemModel.ItemReceiptId = null;
        itemModel.PurchaseOrders = null;
        itemModel.PurchaseOrderItemQty = null;
        itemModel.LandedCostDocuments = null;
        itemModel.MergedItems = null;
        itemModel.ReturnedQty = 0m;
        itemModel.AllocatedInventoriesQty = 0m;
        itemModel.ShippedOrPartiallyShippedInventoriesQty = 0m;
        itemModel.OpenUserTasksCount = 0;
        itemModel.LinkedToConsignment = false;
        itemModel.AttentionNeededReason = null;
        itemModel.AttentionNeededCreatedDate = null;
        itemModel.AttentionNeededUserName = null;
    }

    /// <summary>
    /// Opens the allocation panel for the saved lines of the bill. Rows without an Id are left
    /// out of the allocation request.
    /// </summary>
    private void ShowAllocation()
    {
        if (Model?.Id is null)
        {
            return;
        }

        var itemList = OrderItems.Where(x => x.Model.Id != null).ToList();

        ViewParams["InputParameter"] = new OMS.Models.Shared.OrderAllocationInfo.Params.LoadOrderAllocationInfoParam
        {
            Id = Model.Id.Value,
            DescriptionItems = itemList.Select(x => new OMS.Models.Shared.OrderAllocationInfo.Params.LoadOrderAllocationInfoParamItemModel
            {
                Id = x.Model.Id,
                Description = x.Model.Item?.Description
            }).ToList(),
            Ids = new OMS.Models.Shared.Base.IdsModel
            {
                Ids = itemList.Select(x => x.Model.Id!.Value).Distinct().ToList()
            }
        };

        OrderAllocationPanelViewModel.Show();
    }
}
