/*
 * Holds one order line as set up for printing: the item with its name and description, the
 * quantity to print next to the ordered quantity, rate, amount, discount rate, unit of measure,
 * item type and line status. It has no logic.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models;
using System;

namespace OMS.Domain.Models.SaleOrders
{
    public class PrintOrderItemConfigModel : IdModel
    {
        public int? Index { get; set; }
        public long ItemId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// PrintQty and OrderQty are separate nullable values, so either can be absent on its own.
        /// </summary>
        public decimal? PrintQty { get; set; }
        public decimal? OrderQty { get; set; }
        public decimal? Rate { get; set; }
        public decimal? Amount { get; set; }
        public decimal? DiscountRate { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public ItemType ItemType { get; set; }
        public SaleOrderItemStatus Status { get; set; }
        public Guid InternalUniqueId { get; set; }
    }
}
