using System.Collections.Generic;
using System.Linq;

namespace OMS.Remote.Services.Dictionaries
{
    /// <summary>
    /// Criteria of <see cref="CategoryService.GetCategoriesAsync"/>: a name and a set of ids, combined
    /// with <c>&amp;</c>.
    /// </summary>
    public class CategoryCriteria
    {
        public string Name { get; private set; }

        public IList<long> Ids { get; private set; }

        public CategoryCriteria ByName(string name)
        {
            return new CategoryCriteria { Name = name, Ids = Ids };
        }

        public CategoryCriteria ById(IEnumerable<long> ids)
        {
            return new CategoryCriteria { Name = Name, Ids = ids?.ToList() };
        }

        /// <summary>
        /// Both criteria must hold: the name and ids given on either side are kept.
        /// </summary>
        public static CategoryCriteria operator &(CategoryCriteria left, CategoryCriteria right)
        {
            return new CategoryCriteria
            {
                Name = right.Name ?? left.Name,
                Ids = left.Ids == null ? right.Ids : right.Ids == null ? left.Ids : left.Ids.Intersect(right.Ids).ToList()
            };
        }
    }
}
