/*
 * Syncs warehouses from WarehouseService into the local repository through the base class's paged
 * loop, using the default Take of 100. Each page is matched to stored warehouses by remote id, and
 * those are refreshed or created, then saved one at a time inside the base transaction. ClearDb
 * deletes every stored warehouse.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;

namespace OMS.Core.Offline.SyncAction;

public class WarehouseSyncAction : SyncAction<WarehouseEntity, WarehouseDto>
{
    private readonly IWarehouseRepository _warehouseRepository;

    private readonly WarehouseService _warehouseService;

    public WarehouseSyncAction(IWarehouseRepository warehouseRepository, WarehouseService warehouseService, ITransactionProvider transactionProvider)
        : base(transactionProvider)
    {
        _warehouseRepository = warehouseRepository;
        _warehouseService = warehouseService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.Warehouse;

    /// <summary>
    /// Sends a NameFilter with the update date, skip and Take. A null lastSyncDate goes through
    /// unchanged as UpdatedFrom.
    /// </summary>
    protected override async Task<IList<WarehouseDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip) =>
        (await _warehouseService.Search(new NameFilter { UpdatedFrom = lastSyncDate, Skip = skip, Take = Take }))
        .ToList();

    protected override Task<IList<WarehouseEntity>> LoadSyncedEntities(IList<long> ids) => _warehouseRepository.GetByRemoteIds(ids);
   
    /// <summary>
    /// Saves entities one by one with SaveInTransaction, within the transaction that Sync began,
    /// and returns the list unchanged.
    /// </summary>
    protected override async Task<IList<WarehouseEntity>> SaveSyncedEntities(IList<WarehouseEntity> entities)
    {
        foreach (var e in entities)
            await _warehouseRepository.SaveInTransaction(e);

        return entities;
    }

    /// <summary>
    /// Reuses the stored entity so its local identity is kept, or creates one. RemoteId and Name
    /// are copied into columns, and the full DTO through SetJson.
    /// </summary>
    protected override WarehouseEntity Map(WarehouseDto model, WarehouseEntity existingEntity)
    {
        existingEntity ??= new WarehouseEntity();
        existingEntity.RemoteId = model.Id;
        existingEntity.Name = model.Name;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    #region public methods
    public override Task<bool> ClearDb() => _warehouseRepository.DeleteAllData();
    #endregion
}
