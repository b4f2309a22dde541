using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.GlobalItem
{
    /// <summary>
    /// Unset lists and nullable values do not narrow the search.
    /// </summary>
    public class GlobalItemFilter : BaseFilter
    {
        public string? ItemName { get; set; }

        public string? Description { get; set; }

        public string? ManufacturingNumber { get; set; }

        public long? VendorId { get; set; }

        public string? Barcode { get; set; }

        /// <summary>
        /// Non-nullable, so it always takes the enum default when not sent.
        /// </summary>
        public ActiveState ActiveState { get; set; }

        public decimal? InStockFrom { get; set; }

        public decimal? InStockTo { get; set; }

        public bool OnlyInStock { get; set; }

        public bool BelowSafetyStock { get; set; }

        public IList<long>? ItemClassIds { get; set; }

        public IList<long>? DynamicDictionariesItemIds { get; set; }

        public IList<long>? BrandIds { get; set; }

        public IList<long>? CategoryIds { get; set; }

        public IList<long>? DepartmentIds { get; set; }

        public IList<ItemType>? Types { get; set; }
        /// <summary>
        /// Single warehouse; WarehouseIds below allows several.
        /// </summary>
        public long? WarehouseId { get; set; }

        /// <summary>
        /// If true - ignore a DepartmentIds
        /// </summary>
        public bool WithNoDepartment { get; set; }

        /// <summary>
        /// If true - ignore a CategoryIds
        /// </summary>
        public bool IncludeAllCategories { get; set; }

        /// <summary>
        /// If true - ignore a CategoryIds
        /// </summary>
        public bool WithNoCategories { get; set; }

        /// <summary>
        /// If true - ignore a BrandIds
        /// </summary>
        public bool IncludeAllBrands { get; set; }

        /// <summary>
        /// If true - ignore a BrandIds
        /// </summary>
        public bool WithNoBrands { get; set; }
        /// <summary>
        /// CheckPosItems and DoNotIncludeAdditionalData default to false.
        /// </summary>
        public bool CheckPosItems { get; set; }
        public bool DoNotIncludeAdditionalData { get; set; }


        /// <summary>
        /// If true - do not need to convert UOM
        /// </summary>
        public bool DoNotConvertUom { get; set; }

        public IList<long>? WarehouseIds { get; set; }

        public IList<long>? ItemIds { get; set; }
    }
}
