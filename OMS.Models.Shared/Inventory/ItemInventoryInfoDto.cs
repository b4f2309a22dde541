/*
 * Holds one item's inventory snapshot for JSON output: type, available quantity, optional
 * difference, unit, location, cost and freight packing text.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Inventory
{
    public class ItemInventoryInfoDto : NameDto
    {
        public ItemType Type { get; set; }
        public decimal AvaliableQty { get; set; }
        public decimal? QtyDifference { get; set; }
        /// <summary>
        /// Left out of JSON; only the UnitOfMeasure text is sent.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public string UnitOfMeasure { get; set; }
        public string LocationName { get; set; }
        public decimal? ItemCost { get; set; }
        public string FreightPacking { get; set; }
    }
}
