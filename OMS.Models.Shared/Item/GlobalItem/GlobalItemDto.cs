/*
 * Carries one item's display data: names and text, costs and A/B/C sales prices, stock figures, an
 * image, classification lists, unit-of-measure fields and its place in a nested list. It
 * implements several relation and unit-of-measure interfaces, so it can be passed to code that
 * works through those interfaces. It has no behaviour and only holds values.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.GlobalItem
{
    public class GlobalItemDto : NameDto, IItemClassRelation, IBrandRelation, ICategoryRelation, IUomObject,
        IDynamicDictionaryItemRelation, IDynamicDictionaryBaseRelation
    {
        public string? DisplayName { get; set; }
        public string? Description { get; set; }
        public string? ManufacturerPartNumber { get; set; }
        public string? SKUNumber { get; set; }
        public string? Department { get; set; }
        public decimal? ItemCost { get; set; }
        public decimal? AvgCost { get; set; }
        public decimal? SalesPriceA { get; set; }
        public decimal? SalesPriceB { get; set; }
        public decimal? SalesPriceC { get; set; }
        /// <summary>
        /// InStock is a non-nullable decimal and reads 0 when unset, while Allocated and Available
        /// can stay null.
        /// </summary>
        public decimal InStock { get; set; }
        public decimal? Allocated { get; set; }
        public decimal? Available { get; set; }
        /// <summary>
        /// The image can be given by this id, by ImageSource or by ImageUrl; the three fields are
        /// independent, and any of them may be set together.
        /// </summary>
        public long? ImageId { get; set; }
        public List<NameDescriptionDto>? ItemClasses { get; set; }
        public List<NameDescriptionDto>? DynamicDictionaryItems { get; set; }
        public List<BrandDto>? Brands { get; set; }
        public List<NameDescriptionDto>? Categories { get; set; }

        public int NestedLevel { get; set; }
        public bool IsParent { get; set; }

        public ItemType Type { get; set; }

        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Name of item's unit of measure
        /// </summary>
        public string? UnitOfMeasureName { get; set; }

        /// <summary>
        /// Abbreviation of unit of measure in which item is sold 
        /// </summary>
        public string? SellingUnitOfMeasureAbbreviation { get; set; }

        public long? UnitOfMeasureSetId { get; set; }

        /// <summary>
        /// AlwaysMakeNewOnPointOfSale and IsInactive are plain bools, so they default to false when
        /// not set.
        /// </summary>
        public bool AlwaysMakeNewOnPointOfSale { get; set; }

        /// <summary>
        /// Item image source
        /// </summary>
        public Stream? ImageSource { get; set; }

        /// <summary>
        /// Item image url
        /// </summary>
        public string? ImageUrl { get; set; }

        public bool IsInactive { get; set; }

        public decimal? SafetyStock { get; set; }
    }
}
