/*
 * Converts configuration master DTOs and their nested steps, dimensions, item sets and dimension
 * values into client models through overloaded Map methods. The top-level Map builds the master,
 * maps its steps with the step overload, and copies each value set into per-item dimension lists
 * by hand. The step overload in turn calls the dimension, dimension-value and item-set overloads.
 * The last overload works the other way and turns a dimension value model back into a DTO.
 */
using OMS.Domain.Models.Item;
using OMS.Measurements.Models.ItemSelector;

using OMS.Models.Measurements.Models;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.Dimensions;
using OMS.Models.Shared.Item.Item;

namespace OMS.Measurements.Mappers
{
    public class ConfigurationMasterMapper
    {
        /// <summary>
        /// Steps stays null when the DTO has none, but ValueSets always starts as an empty list.
        /// dto.ValueSets and each value set's Dimensions are enumerated directly, so both must be
        /// non-null.
        /// </summary>
        public ConfigurationMasterModel Map(ConfigurationMasterDto dto)
        {
            var configurationMaster = new ConfigurationMasterModel
            {
                Name = dto.Name,
                Steps = dto.Steps?.Select(Map).ToArray(),
                ValueSets = new List<SetDimensionsModel>(),
                CanMultiSelectValues = dto.CanMultiSelectValues

            };
            // Each value set becomes one SetDimensionsModel keyed by its item set id, with one
            // entry per item. For example, a set listing two items yields two ItemsDimensionsModel
            // entries.
            foreach (var valueSet in dto.ValueSets)
            {
                var setDimensions = new SetDimensionsModel
                {
                    ItemSetId = valueSet.ItemSetId,
                    Dimensions = new List<ItemsDimensionsModel>()
                };

                // Because of the conditional Select, an item whose Dimensions is null keeps a null
                // list rather than an empty one.
                foreach (var itemsDimension in valueSet.Dimensions)
                {
                    var itemDimension = new ItemsDimensionsModel
                    {
                        ItemId = itemsDimension.ItemId,
                        Dimensions = itemsDimension.Dimensions?.Select(Map).ToList()
                    };

                    setDimensions.Dimensions.Add(itemDimension);
                }

                configurationMaster.ValueSets.Add(setDimensions);
            }

            return configurationMaster;
        }

        /// <summary>
        /// Dimension goes through the null-tolerant overload, so a step without a dimension ends up
        /// with a null Dimension. Null value and item-set collections stay null as well.
        /// </summary>
        public ConfigurationMasterStepModel Map(ConfigurationMasterStepDto dto)
        {
            var model = new ConfigurationMasterStepModel
            {
                GeneralStepMessage = dto.GeneralStepMessage,
                GeneralStepName = dto.GeneralStepName,
                GeneralStepOrder = dto.GeneralStepOrder,
                Required = dto.Required,
                StepType = dto.StepType,
                SelectedItemSetId = dto.SelectedItemSetId,
                Dimension = Map(dto.Dimension),
                GeneralStepId = dto.GeneralStepId,
                DimensionValues = dto.DimensionValues?.Select(Map).ToArray(),
                NotResolvedItemSets = dto.NotResolvedItemSets?.Select(Map).ToArray(),
                AutoResolveStepBy = dto.AutoResolveStepBy,
                DictionaryId = dto.DictionaryId
            };
            return model;
        }

        /// <summary>
        /// Returning null for a null DTO lets the step mapping pass a missing dimension straight
        /// through.
        /// </summary>
        public DimensionModel? Map(DimensionDto dto)
        {
            if (dto == null)
                return null;

            var dimension = new DimensionModel
            {
                Id = dto.Id,
                IsInUse = dto.IsInUse,
                IsTableDimension = dto.IsTableDimension,
                Order = dto.Order,
                ShortName = dto.ShortName,
                TypeId = dto.TypeId,
                EnumName = dto.EnumName
            };
            return dimension;
        }

        public ItemSetShortModel Map(ItemSetShortDto dto)
        {
            var model = new ItemSetShortModel
            {
                Id = dto.Id,
                Name = dto.Name,
                UnitOfMeasureSetId = dto.UnitOfMeasureSetId,
                Description = dto.Description,
                HeightUnitOfMeasureSetId = dto.HeightUnitOfMeasureSetId,
                JamUnitOfMeasureSetId = dto.JamUnitOfMeasureSetId,
                WidthUnitOfMeasureSetId = dto.WidthUnitOfMeasureSetId
            };
            return model;
        }

        public DimensionValueModel Map(DimensionValueDto dto)
        {
            var model = new DimensionValueModel
            {
                Id = dto.Id,
                Value = dto.Value,
                ItemId = dto.ItemId,
                IsInUse = dto.IsInUse,
                DimensionId = dto.DimensionId,
                ShortValue = dto.ShortValue
            };
            return model;
        }

        /// <summary>
        /// Goes in the reverse direction: despite the parameter name, it takes a model and builds a
        /// DTO from the same six fields.
        /// </summary>
        public DimensionValueDto Map(DimensionValueModel dto)
        {
            var model = new DimensionValueDto
            {
                Id = dto.Id,
                Value = dto.Value,
                ItemId = dto.ItemId,
                IsInUse = dto.IsInUse,
                DimensionId = dto.DimensionId,
                ShortValue = dto.ShortValue
            };
            return model;
        }
    }
}
