/*
 * Turns rows from an imported Excel sheet into new transfer order items and appends them to this
 * order. The parse step resolves each item's id settings through the item service. The conversion
 * step maps rows into NewTransferOrderItemModel instances, which TransferOrderAppendItems adds as
 * one batch before the collection is tidied and renumbered. A single item goes through
 * AppendNewOrderItemAsync instead, which builds its row view model, links it to this order and
 * adds it unless the row limit is already exceeded.
 */
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Models.ExcelModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.TransferOrder.Edit;

public partial class TransferOrderEditViewModel
{
    private async Task ParseExcelAndAppendOrderItemsAsync(IList items)
    {
        // Each parsed row carries TransferOrderItemUploadInfo fields, and the lookup delegate
        // fetches id settings for each item id encountered.
        ParseExcelResultModel<TransferOrderItemUploadInfo>
            parseResult = await ParseItemsExcelAsync<TransferOrderItemUploadInfo>
                (items, itemId => _itemService.GetItemIdsettings(itemId));

        // The time zone data is awaited before the conversion starts. In the factory, SellingSKU
        // becomes the item's Barcode and Vendor becomes its Code. The .Value reads throw
        // InvalidOperationException for any row reaching the factory with a null Status, Qty or
        // OrigQty.
        var objectResult = parseResult.ToNewObjectCollectionWarehouse
        (ValidOrderStatuses.AsTask(),
                TransferOrderItemUploadInfo.MappingObjectFrom,
                TransferOrderItemUploadInfo.MappingObjectTo,
                GetFirstAvailableIdSetting,
                x => x.SellingSKU,
                (x, v) => x.SellingSKU = v,
                x => new NewTransferOrderItemModel
                {
                    Item = new SellingItemModel
                    {
                        Id = x.ItemId,
                        Barcode = x.SellingSKU,
                        Name = x.ItemName,
                        Code = x.Vendor
                    },
                    Status = x.Status!.Value,
                    Qty = x.Qty!.Value,
                    OrigQty = x.OrigQty!.Value
                },
                x => new TransferOrderItemUploadInfo(),
                (x, v) => x.Number = v,
                await TimeZoneData())
           .ToObjectsResult();

        await TransferOrderAppendItems(objectResult);

        // Cleanup and reindexing run once, after the whole batch is appended, so they see the
        // final collection.
        RemoveEmptyItem();
        UpdateItemIndexes();
    }
    
    public async Task AppendNewOrderItemAsync(NewTransferOrderItemModel item,
        List<TransferOrderItemViewModel> toUpdateInGuiList = null)
    {
        var newOrderItem = await BuildNewItemViewModel(item);
        // The parent link is set before insertion, so the row already points at this order when it
        // joins the collection.
        newOrderItem.ParentViewModel = this;
        AppendNewOrderItemToCollection(newOrderItem);
    }

    private void AppendNewOrderItemToCollection(TransferOrderItemViewModel newOrderItem)
    {

        // No row is added once the collection holds more than StaticData.MaxItems rows; instead
        // the user sees a message formatted with that limit.
        if (OrderItems.Count > StaticData.MaxItems)
        {
            _dialogHelper.ShowMessage(
                string.Format(Resources.Dictionary.q_ifYouWantToAddMore, StaticData.MaxItems));
        }
        else
        {
            AppendNewOrderItem(newOrderItem as TransferOrderItemViewModel, Model);
        }
    }
}
