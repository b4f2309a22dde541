/*
 * Holds dimension values for the item selector and groups them first per item, then per item set.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base.ItemSelector;

namespace OMS.Measurements.Models.ItemSelector
{
    public class DimensionValueModel : NameModel, IStepValue
    {
        /// <summary>
        /// Name mirrors Value, so a dimension value can be listed by name wherever a step value is
        /// expected.
        /// </summary>
        public string Name => Value;

        public string? Value { get; set; }

        public string? ShortValue { get; set; }

        public bool IsInUse { get; set; }

        public long DimensionId { get; set; }

        public long? ItemId { get; set; }
    }

    public class ItemsDimensionsModel
    {
        public long? ItemId { get; set; }

        public IList<DimensionValueModel>? Dimensions { get; set; }
    }

    public class SetDimensionsModel
    {
        public long? ItemSetId { get; set; }

        public IList<ItemsDimensionsModel>? Dimensions { get; set; }
    }
}
