/*
 * Holds an item in an item set, with its categories, unit of measure, an optional marker style and
 * its dimensions. Dimension ids and names arrive as comma-separated strings, and the Dimensions
 * getter turns them into a list on first read and caches it.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.Item.ItemSetItem
{
    public class ItemSetItemDto : NameDto, ICategoryRelation
    {
        private IList<NameDto>? _dimensions;

        public long ParentId { get; set; }

        public string? Description { get; set; }

        public long? UnitOfMeasureId { get; set; }
        public string? UnitOfMeasure { get; set; }

        public List<NameDescriptionDto>? Categories { get; set; }

        /// <summary>
        /// The marker style the item falls back to when it carries no dimension of its own.
        /// </summary>
        public ItemSetItemMarkerStyle? MarkerStyle { get; set; }

        public string? DimensionIdsString { get; set; }
        public string? DimensionNamesString { get; set; }

        /// <summary>
        /// Builds the list once, pairing names with ids by position. A repeated id keeps only its
        /// first name: ids "3,5,3" with names "a,b,c" give [{3, a}, {5, b}].
        /// </summary>
        public IList<NameDto>? Dimensions
        {
            get
            {
                // Once the list is built, _dimensions is no longer null, so later changes to the
                // two strings are not reflected.
                if (_dimensions == null && !string.IsNullOrEmpty(DimensionIdsString) &&
                    !string.IsNullOrEmpty(DimensionNamesString))
                {
                    var ids = DimensionIdsString.Split(',').Select(x => Convert.ToInt64(x)).ToArray();
                    var names = DimensionNamesString.Split(',');

                    _dimensions = new List<NameDto>();

                    for (var i = 0; i < ids.Length; i++)
                        if (_dimensions.All(x => x.Id != ids[i]))
                            _dimensions.Add(new NameDto
                            {
                                Id = ids[i],
                                Name = names[i]
                            });

                    // Reading Dimensions fills AllDimensionIds with the de-duplicated ids; before
                    // that first read, AllDimensionIds holds only what was set on it directly.
                    AllDimensionIds = _dimensions.Select(x => x.Id.Value).ToList();
                }

                return _dimensions;
            }
        }

        public IList<long>? AllDimensionIds { get; set; }
    }
}
