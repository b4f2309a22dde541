/*
 * Holds one inventory count request row. Brands, categories, locations and row ids arrive as
 * semicolon-separated strings hidden from JSON, and Map turns them into the NameDto lists and the
 * Ids list. Map has to run after those strings are set; until it does, the lists are the empty
 * ones the constructor made. When exactly one location or id is present, Map also copies it into
 * StockLocationId and StockLocation, or into Id.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item.InventoryCountRequest
{
    public class InventoryCountRequestDto : NameDescriptionDto, IUnitOfMeasured
    {
        /// <summary>
        /// Every list starts empty, so none of them is null before Map runs or when Map finds no
        /// data.
        /// </summary>
        public InventoryCountRequestDto()
        {
            Ids = new List<long>();
            Brands = new List<NameDto>();
            Categories = new List<NameDto>();
            Locations = new List<NameDto>();
        }

        public long? ItemId { get; set; }

        [JsonIgnore] public string? IdsStr { get; set; }

        public List<long> Ids { get; set; }

        public long? PickOrderId { get; set; }
        public string? PickOrderNumber { get; set; }

        public string? Upc { get; set; }
        public string? ManufacturerPartNumber { get; set; }

        public string? DefaultLocation { get; set; }

        public long? StockLocationId { get; set; }
        public string? StockLocation { get; set; }

        public decimal? InStockQty { get; set; }

        public decimal? ChangeQty { get; set; }

        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto? UnitOfMeasure { get; set; }

        public long? WarehouseId { get; set; }
        public string? WarehouseName { get; set; }

        /// <summary>
        /// Map splits each Ids/Names string pair on ';' and pairs the parts by position, so both
        /// strings need the same number of entries in the same order.
        /// </summary>
        [JsonIgnore] public string? BrandIdsStr { get; set; }
        [JsonIgnore] public string? BrandNamesStr { get; set; }
        public IList<NameDto> Brands { get; set; }

        [JsonIgnore] public string? CategoryIdsStr { get; set; }
        [JsonIgnore] public string? CategoryNamesStr { get; set; }
        public IList<NameDto> Categories { get; set; }

        [JsonIgnore] public string? LocationIdsStr { get; set; }
        [JsonIgnore] public string? LocationNamesStr { get; set; }
        public IList<NameDto> Locations { get; set; }

        public DateTime? LastPickDate { get; set; }
        public DateTime? LastAdjustedDate { get; set; }

        public IList<NameDto>? LinkedOrders { get; set; }

        /// <summary>
        /// Rebuilds a list only when both its id and name strings are non-empty; otherwise the
        /// existing list is kept. Example: BrandIdsStr "4;9" with BrandNamesStr "A;B" gives Brands
        /// [{4, A}, {9, B}].
        /// </summary>
        public void Map()
        {
            if (!string.IsNullOrEmpty(BrandIdsStr) && !string.IsNullOrEmpty(BrandNamesStr))
            {
                Brands = new List<NameDto>();
                var ids = BrandIdsStr.Split(';');
                var names = BrandNamesStr.Split(';');

                // Ids are parsed with Convert.ToInt64, so a non-numeric or empty part, such as the
                // trailing one in "4;", throws a FormatException.
                for (var i = 0; i < ids.Length; i++)
                {
                    var brand = new NameDto { Id = Convert.ToInt64(ids[i]), Name = names[i] };

                    Brands.Add(brand);
                }
            }

            if (!string.IsNullOrEmpty(CategoryIdsStr) && !string.IsNullOrEmpty(CategoryNamesStr))
            {
                Categories = new List<NameDto>();
                var ids = CategoryIdsStr.Split(';');
                var names = CategoryNamesStr.Split(';');

                for (var i = 0; i < ids.Length; i++)
                {
                    var category = new NameDto { Id = Convert.ToInt64(ids[i]), Name = names[i] };

                    Categories.Add(category);
                }
            }

            if (!string.IsNullOrEmpty(LocationIdsStr) && !string.IsNullOrEmpty(LocationNamesStr))
            {
                Locations = new List<NameDto>();
                var ids = LocationIdsStr.Split(';');
                var names = LocationNamesStr.Split(';');

                for (var i = 0; i < ids.Length; i++)
                {
                    var location = new NameDto { Id = Convert.ToInt64(ids[i]), Name = names[i] };

                    Locations.Add(location);
                }

                // Only a single location is copied into StockLocationId and StockLocation; with
                // two or more, those fields keep their previous values.
                if (Locations.Count == 1)
                {
                    StockLocationId = Locations[0].Id;
                    StockLocation = Locations[0].Name;
                }
            }

            // IdsStr needs no matching names string. For example, "12" sets Id to 12 and Ids to
            // [12], while "12;15" sets only Ids.
            if (!string.IsNullOrEmpty(IdsStr))
            {
                var ids = new List<long>();

                foreach (var id in IdsStr.Split(';')) ids.Add(Convert.ToInt64(id));

                if (ids.Count == 1) Id = ids.FirstOrDefault();

                Ids = ids;
            }
        }
    }
}
