/*
 * Pulls item barcodes from the server in pages of 1000 and stores them locally, keyed by their
 * remote id. Before mapping, each downloaded barcode's item reference is rewritten from the
 * server's item id to the id of the matching local selling item, so stored barcodes point at local
 * rows.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item.Barcode;
using OMS.Remote.Services.Item;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Core.Offline.SyncAction;

public class ItemBarcodeSyncAction : SyncAction<ItemBarcodeEntity, ItemBarcodeDto>
{
    private readonly IItemBarcodeRepository _itemBarcodeRepository;
    private readonly ItemBarcodeService _itemBarcodeService;
    private readonly ISellingItemRepository _sellingItemRepository;

    public ItemBarcodeSyncAction(
        IItemBarcodeRepository itemBarcodeRepository,
        ItemBarcodeService itemBarcodeService,
        ISellingItemRepository sellingItemRepository,
        ITransactionProvider transactionProvider) : base(transactionProvider)
    {
        _itemBarcodeRepository = itemBarcodeRepository;
        _sellingItemRepository = sellingItemRepository;
        _itemBarcodeService = itemBarcodeService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.ItemBarcode;

    protected override long Take => 1000;

    protected override async Task<IList<ItemBarcodeDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
    {
        var result = await _itemBarcodeService.Search(new BaseFilter
        {
            UpdatedFrom = lastSyncDate,
            Skip = skip,
            Take = Take
        });

        // Barcodes without an item id are left out of the item lookup.
        var itemIds = result.Where(x => x.ItemId.HasValue).Select(x => x.ItemId!.Value).ToList();

        var items = await _sellingItemRepository.GetByRemoteIds(itemIds);

        foreach (var itemBarcodeDto in result)
        {
            // Example: a barcode with ItemId 500 and a local item with RemoteId 500 and Id 12
            // leaves here with ItemId 12; when no local item matches, the server id is kept
            // unchanged.
            var item = items.FirstOrDefault(x => x.RemoteId == itemBarcodeDto.ItemId);

            if (item != null) itemBarcodeDto.ItemId = item.Id;
        }

        return result.ToList();
    }

    protected override Task<IList<ItemBarcodeEntity>> LoadSyncedEntities(IList<long> ids)
    {
        return _itemBarcodeRepository.GetByRemoteIds(ids);
    }

    protected override async Task<IList<ItemBarcodeEntity>> SaveSyncedEntities(IList<ItemBarcodeEntity> entities)
    {
        // The whole list is saved in one bulk call and then returned as given.
        await _itemBarcodeRepository.SaveBulk(entities);

        return entities;
    }

    protected override ItemBarcodeEntity Map(ItemBarcodeDto model, ItemBarcodeEntity existingEntity)
    {
        // A null entity means no stored barcode matched, so a new one is created.
        existingEntity = existingEntity ?? new();

        existingEntity.RemoteId = model.Id;
        // The barcode text also serves as the entity's name.
        existingEntity.Name = model.Barcode;
        existingEntity.Barcode = model.Barcode;
        // A barcode with no item id is stored with no item (0), as the server now has it.
        existingEntity.ItemId = model.ItemId ?? 0;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    public override Task<bool> ClearDb()
    {
        return _itemBarcodeRepository.DeleteAllData();
    }
}
