/*
 * Holds a full dimension definition for JSON exchange with Newtonsoft: naming, ordering and
 * default-role flags, unit of measure set, department, dynamic dictionary and the dimension's
 * values. Several foreign ids are marked [JsonIgnore] while the matching object is serialized. On
 * the wire only the object travels, and after deserializing those ids stay null unless code fills
 * them. It declares the category, item class and brand relation interfaces next to the Categories,
 * ItemClasses and Brands lists.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class DimensionDto : NameDto, ICategoryRelation, IItemClassRelation, IBrandRelation
    {
        public long? ItemId { get; set; }

        public long TypeId { get; set; }

        public bool IsInUse { get; set; }

        public string ShortName { get; set; }

        public bool IsTableDimension { get; set; }

        public int Order { get; set; }

        public int NamingOrder { get; set; }

        /// <summary>
        /// Left out of JSON, so this id is null after deserializing; UnitOfMeasureSet is what
        /// crosses the wire.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureSetId { get; set; }

        public UnitOfMeasureSetDto UnitOfMeasureSet { get; set; }

        /// <summary>
        /// Ignored in JSON with no companion object, so the item set id never leaves the process
        /// through serialization.
        /// </summary>
        [JsonIgnore]
        public long? ItemSetId { get; set; }

        public bool Inactive { get; set; }

        public IList<DimensionValueDto> Values { get; set; }

        public string EnumName { get; set; }

        public bool DefaultMainDimension { get; set; }

        public bool DefaultSecondaryDimension { get; set; }

        public bool AddDimensionBeforePrefix { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> ItemClasses { get; set; }

        /// <summary>
        /// Like the other ignored ids, DepartmentId and DynamicDictionaryId travel only as the
        /// Department and DynamicDictionary objects.
        /// </summary>
        [JsonIgnore]
        public long? DepartmentId { get; set; }

        public NameDto Department { get; set; }

        [JsonIgnore]
        public long? DynamicDictionaryId { get; set; }

        public DynamicDictionaryDto DynamicDictionary { get; set; }

        public DimensionViewType ViewTypeOnWizard { get; set; }

        public DimensionViewType ViewTypeOnItemCreation { get; set; }
    }
}
