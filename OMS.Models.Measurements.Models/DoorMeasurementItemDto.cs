/*
 * Holds one door measurement row for a sale order and item set. Height, width and jam are optional
 * decimals, and each one is paired with its own unit of measure, held both as an object and as a
 * nullable id. Swing, unit and manufacturing types, labels, and a result status with an error
 * message complete the row.
 */
namespace OMS.Models.Measurements.Models
{
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Dictionaries.Label;
    using OMS.Models.Shared.Interfaces;
    using OMS.Models.Shared.Item.Item;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Enums.Measurements;
    using OMS.Shared.Common.Enums.Manufacturing;
    using OMS.UnitOfMeasure.Models;
    using System.Collections.Generic;

    public class DoorMeasurementItemDto : BaseDto, ILabelRelation
    {
        public long SaleOrderId { get; set; }

        /// <summary>
        /// Nullable, unlike SaleOrderId, so a measurement can belong to an order without being
        /// linked to an order item.
        /// </summary>
        public long? SaleOrderItemId { get; set; }

        public string Tag { get; set; }

        public List<LabelDto> Labels { get; set; }

        public string Notes { get; set; }

        public ItemSetShortDto ItemSet { get; set; }

        public long ItemSetId { get; set; }

        /// <summary>
        /// The unit object and its id are separate properties, and nothing here keeps the two in
        /// step.
        /// </summary>
        public UnitOfMeasureDto HeightUnitOfMeasureSetMeasure { get; set; }
        public long? HeightUnitOfMeasureSetMeasureId { get; set; }

        public decimal? Height { get; set; }

        public UnitOfMeasureDto WidthUnitOfMeasureSetMeasure { get; set; }
        public long? WidthUnitOfMeasureSetMeasureId { get; set; }

        public decimal? Width { get; set; }

        public UnitOfMeasureDto JamUnitOfMeasureSetMeasure { get; set; }
        public long? JamUnitOfMeasureSetMeasureId { get; set; }

        public decimal? Jam { get; set; }

        public string ErrorMessage { get; set; }

        public SwingType Swing { get; set; }

        public UnitType UnitType { get; set; }

        public ManufacturingType ManufacturingType { get; set; }

        public ResultStatus Status { get; set; }
    }
}
