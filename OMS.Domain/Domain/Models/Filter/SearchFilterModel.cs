using OMS.Models.Shared.Base.Filter;

namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Base class for Search Filter ViewModels, with some common stored procedure params as properties
    /// </summary>
    public class SearchFilterModel : BaseFilter
    {
        /// <summary>
        /// Gets or sets the search
        /// </summary>
        /// Name to search
        public string Search { get; set; }

        /// <summary>
        /// Gets or sets the id of a stored selection the search is made for
        /// </summary>
        public long? SearchId { get; set; }

        /// <summary>
        /// The department the search is limited to, when set
        /// </summary>
        public long? DepartmentId { get; set; }

        /// <summary>
        /// The text searched for (the Search value)
        /// </summary>
        public string SearchBy
        {
            get => Search;
            set => Search = value;
        }

        /// <summary>
        /// Carries Search over as Name plus paging, sorting and updated-date range; other subclass
        /// fields are dropped.
        /// </summary>
        public NameFilter GetNameFilter()
        {
            return new NameFilter()
            {
                Name = this.Search,
                OrderBy = OrderBy,
                OrderDirection = OrderDirection,
                UpdatedFrom = this.UpdatedFrom,
                UpdatedTo = this.UpdatedTo,
                Skip = this.Skip,
                Take = this.Take,
            };
        }

        /// <summary>
        /// Generic version of the above method (allows further downcasting - to avoid typecasting)
        /// </summary>
        public T GetNameFilter<T>() where T : NameFilter, new()
        {
            // Builds the plain name filter first, then converts it to the requested subtype.
            return this.GetNameFilter()?.GetFilter<T>();
        }
    }
}
