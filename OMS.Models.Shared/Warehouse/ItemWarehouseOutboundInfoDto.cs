/*
 * One row of a paged list of items stocked at a warehouse, giving the item, its unit and its
 * available, safety and outbound quantities. It implements the shared list-item and id interfaces.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Warehouse
{
    public class ItemWarehouseOutboundInfoDto : IBaseListItemModel, IIdModel
    {
        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public long WarehouseId { get; set; }

        public string Warehouse { get; set; }

        public string UnitOfMeasure { get; set; }

        public decimal? AvailableQty { get; set; }

        public decimal? SafetyStockQty { get; set; }

        public decimal? OutboundStockQty { get; set; }

        /// <summary>
        /// The quantities are nullable decimals, so an unset figure stays distinct from zero.
        /// </summary>
        public bool NotNotifyLowStock { get; set; }

        public long? Id { get; set; }

        public long RowsCount { get; set; }
    }
}
