/*
 * Stock packing query over the ids inherited from IdsModel. It takes nullable warehouse and unit
 * ids, an ItemStockInfoType, and flags to exclude damaged stock and to group by expiration date or
 * by pallet.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Item;

namespace OMS.Models.Shared.Item
{
    public class LoadStockPackingInfoModel : IdsModel
    {
        public long? WarehouseId { get; set; }
        public ItemStockInfoType Type { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public bool ExcludeDamaged { get; set; }
        public bool GroupByExpirationDate { get; set; }
        public bool GroupByPallet { get; set; }
    }
}
