/*
 * Describes a step-based configuration of an item set: an ordered list of steps, each with a step
 * type, a dimension and its values, and any item sets it has not resolved, alongside value sets
 * and a multi-select flag. Members marked JsonIgnore are skipped by Newtonsoft in both
 * serialization and deserialization.
 */
namespace OMS.Models.Measurements.Models
{
    using Newtonsoft.Json;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Dictionaries.Dimension;
    using OMS.Models.Shared.Item.Dimensions;
    using OMS.Models.Shared.Item.Item;
    using OMS.Shared.Common.Enums.Measurements;
    using System.Collections.Generic;

    public class ConfigurationMasterDto : NameDto
    {
        public ConfigurationMasterDto()
        {
            // Steps starts as an empty list, so callers can add to it without a null check;
            // ValueSets gets no default and may be null.
            this.Steps = new List<ConfigurationMasterStepDto>();
        }

        /// <summary>
        /// Left out of the JSON, so a client can neither read nor set the item set id through this
        /// payload.
        /// </summary>
        [JsonIgnore]
        public long ItemSetId { get; set; }

        public IList<ConfigurationMasterStepDto> Steps { get; set; }

        public IList<SetDimensionsDto> ValueSets { get; set; }

        public bool CanMultiSelectValues { get; set; }

        [JsonIgnore]
        public bool SkipRequirements { get; set; }
    }

    public class ConfigurationMasterStepDto
    {
        public string GeneralStepName { get; set; }

        public string GeneralStepMessage { get; set; }

        public ConfigurationMasterStepType StepType { get; set; }

        public bool Required { get; set; }

        public int GeneralStepOrder { get; set; }

        public long? GeneralStepId { get; set; }

        public DimensionDto Dimension { get; set; }

        public IList<DimensionValueDto> DimensionValues { get; set; }

        /// <summary>
        /// These ids are skipped by JSON, while the NotResolvedItemSets objects are still
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public IList<long> NotResolvedItemSetsIds { get; set; }

        public IList<ItemSetShortDto> NotResolvedItemSets { get; set; }

        public long? SelectedItemSetId { get; set; }

        public OMS.Models.Shared.Enums.SaleOrder.CreateRequirements.AutoResolveDimensionBy AutoResolveStepBy { get; set; }

        public long? DictionaryId { get; set; }

        /// <summary>
        /// Returns only the step type name, so two steps of the same type print the same.
        /// </summary>
        public override string ToString()
        {
            return this.StepType.ToString();
        }
    }
}
