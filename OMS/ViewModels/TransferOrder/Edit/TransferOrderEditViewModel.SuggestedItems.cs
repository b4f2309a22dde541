/*
 * Merges warehouse transfer suggestions into the transfer order being edited, then saves it as a
 * draft and reinitializes the view model. Suggestions are filtered to this order and to positive
 * quantities. Each distinct item is loaded as a selling item and becomes one new row, placed at
 * the empty row's position. The model's item list is then rebuilt from the rows and saved. A wait
 * indicator covers the loading and saving, and a loaded message carries the saved id.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;

namespace OMS.ViewModels.TransferOrder.Edit;

public partial class TransferOrderEditViewModel : BaseOrderViewModel<TransferOrderModel, TransferOrderItemModel, TransferOrderItemViewModel>, IContainsMarkerDetailedPanel,
    IHandleEscOrder, IAskAndQuickSaveViewModel<TransferOrderModel>, IQuickSaveOrderViewModel
{
    public async void AddSuggestItems(IList<WarehouseTransferItemDto> suggestItems)
    {
        if (suggestItems == null || suggestItems.Count == 0) return;
        // Only suggestions made for this transfer order are added; another open transfer order leaves them.
        if (!suggestItems.All(x => x.OriginalOrderType == BusinessObjectType.TransferOrder && x.OriginalOrderId == Model.Id)) return;

        // Zero and negative quantities are dropped after the ownership check, so a list with no
        // positive quantity exits before the wait indicator is shown.
        suggestItems = suggestItems.Where(x => x.TransferQty > 0).ToList();
        if (suggestItems.Count == 0) return;

        Wait(true);

        // Duplicate item ids are removed so each item loads once, using the source warehouse and
        // transfer-order units of measure.
        var ids = suggestItems.Select(x => x.ItemId).Distinct().ToList();
        var sellingItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
        {
            Ids = ids,
            UomType = UnitOfMeasureBusinessObjectType.TransferOrder,
            WarehouseId = WarehouseFrom.Id
        });
        var emptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
        var emptyIndex = OrderItems.IndexOf(emptyItem);

        var items = new List<TransferOrderItemViewModel>();
        foreach (var sellingItem in sellingItems)
        {
            var wItems = suggestItems.Where(x => x.ItemId == sellingItem.Id).ToList();

            var newItem = CreateEmptyItem();
            items.Add(newItem);
            await newItem.SetItemInternal(sellingItem, false, true);
            // Clears the carton rule set while loading the item; it is set again below only when
            // cartons are used, taking the transfer default before the purchase default.
            newItem.Model.CartonCBMRule = null;

            var unitOfMeasure = suggestItems.FirstOrDefault(x => x.ItemId == sellingItem.Id)?.UnitOfMeasure;
            if (unitOfMeasure?.Id != null && newItem.UnitOfMeasure?.Id != unitOfMeasure.Id)
                await newItem.SetUnitOfMeasure(unitOfMeasure);

            // Suggestions for the same item merge into one row; suggestions of 3 and 5 give a
            // quantity of 8.
            newItem.Qty = wItems.Sum(x => x.TransferQty);
            if (UseCartons)
                newItem.CartonCBMRule = newItem.SelectedItem?.AdditionalInfo?.DefaultTransferCartonCBMRule ??
                                                newItem.SelectedItem?.AdditionalInfo?.DefaultPurchaseCartonCBMRule;
        }

        OrderItems.InsertRange(items, emptyIndex);
        UpdateTotal();
        // Rebuilt from every non-empty row, so the draft save includes both existing and new rows.
        Model.Items = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

        var transferOrder = Model;
        var id = await _transferOrderService.SaveDraft(Model);
        Id = id;
        transferOrder.Id = id;

        await _transferOrderInitManager.Init(this);

        Wait(false);
        Messenger.Send(EventMessageTypes.TransferOrderLoaded, Model.Id!.Value);
    }
}
