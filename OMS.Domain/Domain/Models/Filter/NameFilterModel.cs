using OMS.Models.Shared.Base.Filter;


namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Filter with only a name on top of the base paging and sorting.
    /// </summary>
    public class NameFilterModel :BaseFilter
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        /// <value>
        /// name
        /// </value>
        public string Name { get; set; }
    }
}
