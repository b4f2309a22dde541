/*
 * Filter for name-based lookups that can be scoped to a customer or vendor, with helpers to copy
 * it into a derived filter type.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.Base.Filter
{
    public class NameFilter : BaseFilter
    {
        public string Name { get; set; }
        public long? CustomerId { get; set; }
        public long? VendorId { get; set; }

        /// <summary>
        /// Overridden only so that Newtonsoft.Json skips Query when serializing this type and its
        /// subclasses.
        /// </summary>
        [JsonIgnore]
        public override string Query { get; set; }

        public T GetFilter<T>() where T : NameFilter, new()
        {
            return GetFilter<T>(this);
        }

        /// <summary>
        /// Copies the name, customer, vendor, sort, update range and paging into a new T. Query,
        /// IsExtendedSearch, UtcHourOffSet, CurrentId and IncludeSelect are left at their defaults.
        /// </summary>
        public static T GetFilter<T>(NameFilter filter) where T : NameFilter, new()
        {
            var model = new T
            {
                Name = filter.Name,
                CustomerId = filter.CustomerId,
                VendorId = filter.VendorId,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                UpdatedFrom = filter.UpdatedFrom,
                UpdatedTo = filter.UpdatedTo,
                Skip = filter.Skip,
                Take = filter.Take
            };
            return model;
        }

        /// <summary>
        /// Builds a filter that pages nothing away: Skip 0 and Take int.MaxValue.
        /// </summary>
        public static NameFilter Empty()
        {
            return new NameFilter { Skip = 0, Take = int.MaxValue };
        }
        public override string ToString()
        {
            return Name;
        }
    }
}
