/*
 * Holds one item's stock figures and refill settings for a single warehouse. Every quantity is a
 * nullable decimal, so a missing figure stays distinct from zero.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Warehouse
{
    public class ItemWarehouseStockInfoModel : BaseDto
    {
        public long? WarehouseId { get; set; }

        public decimal? SafetyStockQty { get; set; }

        public decimal? ReFillStockQty { get; set; }

        public FillItemStockAction FillStockAction { get; set; }

        /// <summary>
        /// Stock is given both in total and for sale, each with a matching available value, plus
        /// the allocated amount.
        /// </summary>
        public decimal? InStock { get; set; }

        public decimal? AvailableInStock { get; set; }

        public decimal? InStockForSale { get; set; }

        public decimal? AvailableInStockForSale { get; set; }

        public decimal? Allocated { get; set; }
    }
}
