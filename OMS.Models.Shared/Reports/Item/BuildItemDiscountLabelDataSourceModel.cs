/*
 * Extends IdsModel with one optional WarehouseId, left null when not given.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Item
{
    public class BuildItemDiscountLabelDataSourceModel : IdsModel
    {
        public long? WarehouseId { get; set; }
    }
}
