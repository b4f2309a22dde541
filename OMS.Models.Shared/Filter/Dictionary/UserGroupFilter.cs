using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Dictionary
{
    /// <summary>
    /// Фильтр для поиска <see cref="UserGroupModel"/>.
    /// </summary>
    public class UserGroupFilter : NameFilter
    {
        /// <summary>
        /// Optional user to narrow the groups to.
        /// </summary>
        public long? UserId { get; set; }
    }
}
