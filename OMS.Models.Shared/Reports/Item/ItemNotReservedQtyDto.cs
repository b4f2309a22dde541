/*
 * One row of the not-reserved item quantity report. It holds the item, customer and warehouse
 * beside quantity and money columns.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Item
{
    public class ItemNotReservedQtyDto : BaseDto
    {
        public string Name { get; set; }

        public string UPC { get; set; }

        public string Description { get; set; }

        public string CustomerName { get; set; }

        /// <summary>
        /// The quantity and price columns are nullable, so any of them can stay unset. ItemId and
        /// TotalSales are not nullable and read 0 when never set.
        /// </summary>
        public decimal? NotReservedQty { get; set; }

        public decimal? IncomingPO { get; set; }

        public decimal? InTransitQty { get; set; }

        public decimal? AvailableInStock { get; set; }

        public string WarehouseName { get; set; }

        public long? WarehouseId { get; set; }

        public decimal? Rate { get; set; }

        public decimal? SellingPrice { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? Amount { get; set; }

        public long ItemId { get; set; }

        public string ManufacturerPartNumber { get; set; }

        public decimal TotalSales { get; set; }
    }
}
