using System;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Orders
{
    /// <summary>
    /// One allocation of a lot to an order. AllocatedQty and AvailQty are in UnitOfMeasure.
    /// </summary>
    public class LotSoldHistoryItemDto : IUnitOfMeasured, IUomLotSoldHistoryItem
    {
        /// <summary>
        /// Lot Id
        /// </summary>
        public long LotId { get; set; }

        /// <summary>
        /// Lot Number
        /// </summary>
        public string LotNumber { get; set; }

        /// <summary>
        /// Item
        /// </summary>
        public long ItemId { get; set; }

        /// <summary>
        /// Item Name 
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// Order Id
        /// </summary>
        public long? OrderId { get; set; }

        /// <summary>
        /// Order Number
        /// </summary>
        public string OrderNumber { get; set; }

        /// <summary>
        /// Order Type
        /// </summary>
        public BusinessObjectType OrderType { get; set; }

        /// <summary>
        /// Sold Date
        /// </summary>
        public DateTime SoldDate { get; set; }


        /// <summary>
        /// Customer
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// Customer Name
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// Qty
        /// </summary>
        public decimal AllocatedQty { get; set; }

        /// <summary>
        /// Available Qty
        /// </summary>
        public decimal AvailQty { get; set; }

        /// <summary>
        /// Lot Expiration Date
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Unit Of Measure
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Unit Of Measure
        /// </summary>
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public override string ToString()
        {
            // The date uses the current culture's short format, so the text differs between
            // locales.
            return $"Lot: {LotId}; Sold Date: {SoldDate.ToShortDateString()}; Order: {OrderNumber}";
        }
    }
}
