/*
 * Declares storage for item barcodes, looked up by local id, remote id or owning item id, with
 * single and bulk saves.
 */
using OMS.Client.Data.Entities;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface IItemBarcodeRepository
{
	Task<object> SaveInTransaction(ItemBarcodeEntity entity);
	Task<ItemBarcodeEntity> GetEntityById(long id);
	Task<object> Save(ItemBarcodeEntity entity);
	Task<bool> Delete(long id);
	Task<IList<ItemBarcodeEntity>> GetByIds(IList<long> ids);
	Task<IList<ItemBarcodeEntity>> GetByRemoteIds(IList<long> ids);
	/// <summary>
	/// The ids here identify items, not barcodes.
	/// </summary>
	Task<IList<ItemBarcodeEntity>> GetByItemIds(IList<long> ids);
	Task<bool> DeleteAllData();
	Task<object> SaveBulk(IList<ItemBarcodeEntity> entities);
}
