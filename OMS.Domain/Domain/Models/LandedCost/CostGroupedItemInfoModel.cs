/*
 * One row of landed cost for an item within one order, with quantity, cost figures, unit of
 * measure and the orders it came from.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.LandedCost
{
    public class CostGroupedItemInfoModel
    {
        public long? OrderId { get; set; }

        public string OrderNumber { get; set; }

        public BusinessObjectType OrderType { get; set; }

        public decimal Qty { get; set; }

        public decimal LandedCostPerQty { get; set; }

        /// <summary>
        /// Computed on each read and never stored; for example, LandedCostPerQty 2.50 and Qty 4
        /// give 10.00.
        /// </summary>
        public decimal LandedCost => LandedCostPerQty * Qty;

        public decimal? Cost { get; set; }

        public decimal? COGS { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? OrderItemId { get; set; }

        /// <summary>
        /// Null when UnitOfMeasure is null; it follows the UnitOfMeasure object, not
        /// UnitOfMeasureId.
        /// </summary>
        public string Uom => UnitOfMeasure?.Abbreviation;

        public string UsedByNumber { get; set; }

        public IList<NameDto> SourceOrders { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }
    }
}
