/*
 * Saves a transfer order as a draft, opens the suggest-stock dialog and runs the pallet
 * reassignment dialog for reduced quantities. Saving gathers the non-empty rows into Model.Items,
 * may stop to show open transfer requests, offers a bulk round-up, then saves, uploads queued
 * attachments for new orders, notifies listeners and closes the window. Suggest stock saves a
 * pending order first and re-initializes this view model so the dialog gets a real order id. The
 * pallet step writes the dialog's choices back onto the matching item models.
 */
using System.Windows;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.TransferOrder.Pallets;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.UserControls.Orders.TransferOrder.Edit.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.SuggestStock;
using OMS.ViewModels.SuggestPurchaseOrder.Models;
using OMS.ViewModels.TransferOrder.Edit.Dialogs.Models;

namespace OMS.ViewModels.TransferOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;
public partial class TransferOrderEditViewModel :BaseOrderViewModel<TransferOrderModel, TransferOrderItemModel, TransferOrderItemViewModel>,
                                         IContainsMarkerDetailedPanel,
                                         IHandleEscOrder, IAskAndQuickSaveViewModel<TransferOrderModel>,
                                         IQuickSaveOrderViewModel
{
    #region Commands

    #region SaveAsDraftCommand

    /// <summary>
    /// Returns false when validation fails or when open requests send the user to the requests
    /// panel, and true once saved and closed; ignoreRequests lets a caller skip the requests check.
    /// </summary>
    private async Task<bool> SaveAsDraft(BaseChildControl window = null, bool ignoreRequests = false)
    {
        if (!ValidateCanSave())
            return false;
            
        // Captured before the save, because the save assigns Model.Id.
        var newRecord = !Id.HasValue;
        Wait(true);
        
        // Placeholder empty rows are left out of what gets saved.
        Model.Items = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

        var companySettings = await _companySettingsProvider.Get();

        if (companySettings.ShowTransferRequestsPanelOnSave && !ignoreRequests)
        {
            // Lines without an item id are skipped, and two lines for the same item give one id.
            var itemIds = Model.Items.Where(x => x.Item?.Id != null)
                                     .Select(x => x.Item!.Id!.Value).Distinct().ToList();
            if (await HasOpenRequests(itemIds))
            {
                // The busy state is cleared because nothing is saved here; SaveDraftOrder is
                // passed as the action to continue with from the panel.
                Wait(false);
                OpenTransferRequests(itemIds, ActionsManagerNextAction.SaveDraftOrder);
                return false;
            }
        }

        // Declining the round-up question still saves the order unrounded.
        if (CanBulkRoundUp())
            if (_messageDialog.Show(Dictionary.m_wantRoundUpItems, MessageType.Question, MessageBoxButton.YesNo) ==
                MessageBoxResult.Yes)
                BulkRoundUp();

        // The id returned by the service is used for the attachment upload and both messages
        // below.
        Model.Id = await _transferOrderService.SaveDraft(Model);

        if (newRecord)
        {
            // Queued attachments need an id, so they go up only after the first save of a new
            // order.
            await UploadAttachedQueue(Model.Id);
        }

        Messenger.Send(EventMessageTypes.LoadTransferOrders, Model.Id!.Value);
        Messenger.Send(EventMessageTypes.AddedOrUpdatedTransferOrder, Model.Id!.Value);
             
        Wait(false);
        
        // Closes the given window, otherwise the window owning this view model.
        if (window != null)
            _navigationExplorer.CloseWindow(window);
        else
            _navigationExplorer.CloseOwnerByViewModel(this);

        return true;
    }

    #endregion

    #region SuggestStockCommand

    private async void SuggestStock()
    {
        var listOrderItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();

        // True when any non-empty row is selected; it feeds FilterBySourceOrder below.
        var suggestAllItems = listOrderItems.Count(x => x.Selected) > 0;

        //If order is not created, we need to save it as draft before suggest stock for the first time
        if (Model.Status == TransferOrderStatus.Pending)
        {
            Wait(true);

            var newRecord = !Id.HasValue;

            ((TransferOrderModel)Model).Items = listOrderItems.Select(x => x.Model).ToList();

            // Both Model.Id and Id get the saved id, so later code sees the order as existing.
            Model.Id = Id = await _transferOrderService.SaveDraft(Model);

            if (newRecord)
            {
                await UploadAttachedQueue(Model.Id);
            }

            // Re-initializes this view model from the saved order before the dialog opens.
            await _transferOrderInitManager.Init(this);

            Wait(false);
        }

        var suggestStockInputModel = new SuggestStockInputModel
                                     {
                                         SuggestStockMode = SuggestStockMode.TransferOrder,
                                         WarehouseFrom = WarehouseFrom,
                                         WarehouseTo = WarehouseTo,
                                         OrderId = Model.Id,
                                         OrderType = BusinessObjectType.TransferOrder,
                                         OrderNumber = Number,
                                         OrderStatus = (int)Status,
                                         FilterBySourceOrder = suggestAllItems
                                     };
                                                   
        // The dialog reads its input from this ViewParams key, so it must be set before the dialog
        // is shown.
        ViewParams[ViewParamsDefaultKeys.InputParameter] = suggestStockInputModel;

        _navigationExplorer.ShowSuggestStockDialog("Suggest Transfer");
    }

    #endregion

    #region SavePalletFirst

    /// <summary>
    /// Returns null if the dialog is cancelled, false when nothing qualifies or the user skips, and
    /// true when any reassignment rows came back.
    /// </summary>
    private async Task<bool?> SavePalletFirst()
    {
        // Example: a saved line with OriginalQty 10, Qty 6, RequestsQty 8 and two pallets
        // qualifies; Qty 9 with RequestsQty 8 does not.
        var itemsWithPallets = OrderItems.Where(x => !x.IsEmptyItem &&
                                                     x.Model.Id.HasValue && x.Qty > 0 && x.OriginalQty > x.Qty && x.Pallets?.Count > 0)
                                       .Where(x => x.Qty > 0 && x.Qty < x.RequestsQty && x.Pallets?.Count > 0)
                                       .Select(x => x.Model).ToList();

        if (itemsWithPallets.Count == 0 || WarehouseTo?.Id.HasValue == false)
            return false;

        ViewParams["InputModel"] = new TransferOrderPalletReassignmentDialogInputModel()
                                   {
                                       WarehouseId = WarehouseFrom.Id.Value,
                                       TransferOrderId = Model.Id,
                                       Items = itemsWithPallets
                                   };

        var dialog = new DialogControl<TransferOrderPalletReassignmentDialogResult>(typeof(TransferOrderPalletReassignmentDialog));

        var result = await dialog.ShowDialog<object>(null, "Pallet Reassignment");

        if (result == null)
            return null;

        // Skip clears reassignments and disables pallet creation on every non-empty row, not only
        // the qualifying ones.
        if (result.Skip)
        {
            foreach (var item in OrderItems.Where(x => !x.IsEmptyItem))
            {
                item.Model.PalletReassignments = null;
                item.Model.SkipCreatePallets = true;
            }
                                                
            return false;
        }
            
        foreach (var item in result.Items)
        {
            // Results are matched back by unique identifier; results with no matching row are
            // ignored.
            var reference = OrderItems.FirstOrDefault(x => x.Model.UniqueIdentifier == item.TransferOrderItemUniqueIdentifier);

            if (reference == null)
                continue;

            reference.Model.PalletReassignments = item.Rows;
        }

        return result.Items.Any(x => x.Rows?.Count > 0);
    }

    #endregion

    #endregion
}
