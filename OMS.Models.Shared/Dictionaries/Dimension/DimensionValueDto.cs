/*
 * Carries one dimension value between client and server, with its texts, its links to categories,
 * item classes and brands, its department and its unit of measure. Several id fields are kept out
 * of JSON, while the matching UnitOfMeasure and Department objects are serialized.
 * InitDisplayValues derives the two display strings from the view types. Those strings are plain
 * settable properties, so they only change when it is rerun after the texts or view types change.
 * Clone gives a copy that carries the display strings as they stand.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Dimension
{
    /// <summary>
    /// Dimension value with display, override and relation data.
    /// </summary>
    public class DimensionValueDto : BaseDto, IUomDimensionValue, ICloneable, ICategoryRelation, IItemClassRelation, IBrandRelation
    {
        /// <summary>
        /// The primary text of the value, returned by ToString and chosen by the Value view type.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Left out of JSON, so the number is only used on the server.
        /// </summary>
        [JsonIgnore]
        public decimal NumberValue { get; set; }

        public string ShortValue { get; set; }

        public bool IsInUse { get; set; }

        public long DimensionId { get; set; }

        public long? ItemId { get; set; }

        public long? DimensionItemId { get; set; }

        /// <summary>
        /// Kept out of JSON, so for the unit only the UnitOfMeasure object below is serialized.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ManufactureNumber { get; set; }

        public bool Inactive { get; set; }

        public int? PriorityNumber { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public List<NameDescriptionDto> ItemClasses { get; set; }

        public List<BrandDto> Brands { get; set; }

        /// <summary>
        /// DepartmentId and DimensionDepartmentId are both kept out of JSON, leaving Department as
        /// the only department data serialized.
        /// </summary>
        [JsonIgnore]
        public long? DepartmentId { get; set; }

        [JsonIgnore]
        public long? DimensionDepartmentId { get; set; }

        public NameDto Department { get; set; }

        /// <summary>
        /// The Override flags mark which values replace the item's own name, description or
        /// manufacture number.
        /// </summary>
        public bool OverrideName { get; set; }

        public bool OverrideDescription { get; set; }

        public bool OverrideManufactureNumber { get; set; }

        public int? Order { get; set; }

        public int? ItemDimensionOrder { get; set; }

        [Obsolete]
        public long? UnitOfMeasureSetMeasureId { get; set; }

        [Obsolete]
        public string UnitOfMeasureSetMeasureName { get; set; }

        /// <summary>
        /// Each view type picks which of Value, ShortValue, Name or Description InitDisplayValues
        /// copies into the matching display string.
        /// </summary>
        public DimensionViewType ViewTypeOnWizard { get; set; }

        public DimensionViewType ViewTypeOnItemCreation { get; set; }

        public string DisplayOnWizardValue { get; set; }

        public string DisplayOnItemCreationValue { get; set; }

        /// <summary>
        /// Fills the two display strings from the field chosen by each view type. If the view type
        /// has no matching case, the old display value stays.
        /// </summary>
        public void InitDisplayValues()
        {
            // Example: with ViewTypeOnWizard set to Short and ShortValue "M", DisplayOnWizardValue
            // becomes "M". A chosen source field that is null makes the display string null.
            switch (ViewTypeOnWizard)
            {
                case DimensionViewType.Value:
                    DisplayOnWizardValue = Value;
                    break;
                case DimensionViewType.Short:
                    DisplayOnWizardValue = ShortValue;
                    break;
                case DimensionViewType.Name:
                    DisplayOnWizardValue = Name;
                    break;
                case DimensionViewType.Description:
                    DisplayOnWizardValue = Description;
                    break;
            }

            // This switch is independent of the wizard switch above, so the wizard and item
            // creation can show different fields of the same value.
            switch (ViewTypeOnItemCreation)
            {
                case DimensionViewType.Value:
                    DisplayOnItemCreationValue = Value;
                    break;
                case DimensionViewType.Short:
                    DisplayOnItemCreationValue = ShortValue;
                    break;
                case DimensionViewType.Name:
                    DisplayOnItemCreationValue = Name;
                    break;
                case DimensionViewType.Description:
                    DisplayOnItemCreationValue = Description;
                    break;
            }
        }

        /// <summary>
        /// Returns Value, which may be null when Value is unset.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// Shallow copy: the related lists and UnitOfMeasure are shared with the source.
        /// </summary>
        public object Clone()
        {
            // DimensionDepartmentId and the two obsolete unit-of-measure-set fields are not
            // copied, so they are null on the clone. The display strings are copied as they stand,
            // not recomputed.
            return new DimensionValueDto
            {
                Id = Id,
                Value = Value,
                NumberValue = NumberValue,
                ShortValue = ShortValue,
                IsInUse = IsInUse,
                DimensionId = DimensionId,
                ItemId = ItemId,
                DimensionItemId = DimensionItemId,
                UnitOfMeasureId = UnitOfMeasureId,
                UnitOfMeasure = UnitOfMeasure,
                Name = Name,
                Description = Description,
                ManufactureNumber = ManufactureNumber,
                Inactive = Inactive,
                PriorityNumber = PriorityNumber,
                Categories = Categories,
                ItemClasses = ItemClasses,
                Brands = Brands,
                DepartmentId = DepartmentId,
                Department = Department,
                OverrideName = OverrideName,
                OverrideDescription = OverrideDescription,
                OverrideManufactureNumber = OverrideManufactureNumber,
                Order = Order,
                ItemDimensionOrder = ItemDimensionOrder,
                ViewTypeOnWizard = ViewTypeOnWizard,
                ViewTypeOnItemCreation = ViewTypeOnItemCreation,
                DisplayOnWizardValue = DisplayOnWizardValue,
                DisplayOnItemCreationValue = DisplayOnItemCreationValue
            };
        }
    }
}
