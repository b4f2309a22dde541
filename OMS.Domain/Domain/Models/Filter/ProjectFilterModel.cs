using OMS.Models.Shared.Base.Filter;

namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Project Search criterias
    /// </summary>
    public class ProjectFilterModel : BaseFilter
    {
        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        /// Name to search
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Status
        /// </summary>
        /// Status to search
        public int? Status { get; set; }

        /// <summary>
        /// Gets or sets the Customer id
        /// </summary>
        /// Customer id to search
        public long? CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the Department id
        /// </summary>
        /// Department id to search
        public long? DepartmentId { get; set; }
    }
}
