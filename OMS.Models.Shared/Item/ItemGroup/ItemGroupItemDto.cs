using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.ItemGroup
{
    public class ItemGroupItemDto : BaseDto, IUnitOfMeasured
    {
        public ItemGroupItemDto()
        {
            // UniqueIdentifier is always null at this point, so each new instance gets a fresh
            // Guid; deserialisation then overwrites it with the incoming value.
            if (UniqueIdentifier == null) UniqueIdentifier = Guid.NewGuid();
        }

        public long ItemId { get; set; }
        public SellingItemModel Item { get; set; }
        /// <summary>
        /// Falls back to ItemName when Item is not set.
        /// </summary>
        public string Name => Item?.Name ?? ItemName;

        [JsonIgnore] public string? ItemName { get; set; }

        public long? GroupItemId { get; set; }
        public string? Description { get; set; }

        public decimal LastCost { get; set; }

        public decimal AvgCost { get; set; }

        /// <summary>
        /// Additional cost besides LastCost and AvcCost, for cases when we need third cost
        /// </summary>
        public decimal? ListCost { get; set; }

        public decimal Qty { get; set; }

        /// <summary>
        /// Item must not be visible in item group items list
        /// </summary>
        public bool Hide { get; set; }

        public bool Multiply { get; set; }
        public bool PerItem { get; set; }

        /// <summary>
        /// Create a separate Item Group after Bundle Item
        /// </summary>
        public bool CreateGroup { get; set; }

        public bool Grouped { get; set; }

        /// <summary>
        /// Not serialised; the UnitOfMeasure object carries the unit in JSON.
        /// </summary>
        [JsonIgnore] public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto? UnitOfMeasure { get; set; }

        /// <summary>
        /// Indicates if item group item selected by default in a dialog which contains all bundling items
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Id of the dependent ItemGroupItem; only the nested object is serialised.
        /// </summary>
        [JsonIgnore] public long? ItemGroupItemId { get; set; }

        /// <summary>
        /// Items which can dependt on a main bundle item
        /// </summary>
        public ItemGroupItemDto? ItemGroupItem { get; set; }

        /// <summary>
        /// Because bundle items can be duplicated in the database. Grouping applies only for items which have the same unique key
        /// </summary>
        public Guid? UniqueIdentifier { get; set; }

        /// <summary>
        /// if true - check dimension is marker or not. If true so sharp
        ///</summary>
        public bool UseMarkerDimension { get; set; }
    }
}
