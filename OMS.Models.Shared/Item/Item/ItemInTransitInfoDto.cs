/*
 * Describes one transfer-order line in transit between two warehouses, with its quantity and unit
 * of measure. TransferOrder and UnitOfMeasureAbbreviation are get-only and computed on each read.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item
{
    public class ItemInTransitInfoDto : IUnitOfMeasured
    {
        public long? OrderId { get; set; }
        public string OrderNumber { get; set; }
        /// <summary>
        /// A new NameDto is built on every read from OrderId and OrderNumber, so changes to it are
        /// not kept.
        /// </summary>
        public NameDto TransferOrder => new NameDto { Id = OrderId, Name = OrderNumber, BusinessObjectType = BusinessObjectType.TransferOrder };
        public string FromWarehouse { get; set; }
        public string ToWarehouse { get; set; }
        public decimal Qty { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        /// <summary>
        /// This is null when UnitOfMeasure is null.
        /// </summary>
        public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;
        public DateTime? OrderDate { get; set; }
    }
}
