/*
 * Names an item set with its unit-of-measure set and description. For height, width and jam it
 * pairs a chosen unit of measure with the set that unit belongs to.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base.ItemSelector;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.Item
{
    public class ItemSetShortModel : NameModel, IStepValue
    {
        public long? UnitOfMeasureSetId { get; set; }

        public string Description { get; set; }

        public UnitOfMeasureDto HeightSelectedUnitOfMeasure { get; set; }

        public long? HeightUnitOfMeasureSetId { get; set; }

        public UnitOfMeasureDto WidthSelectedUnitOfMeasure { get; set; }

        public long? WidthUnitOfMeasureSetId { get; set; }

        public UnitOfMeasureDto JamSelectedUnitOfMeasure { get; set; }

        public long? JamUnitOfMeasureSetId { get; set; }
    }
}
