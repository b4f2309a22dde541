using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Contact;

namespace OMS.Models.Shared.Filter
{
    /// <summary>
    ///     Model which uses to search user task filters
    /// </summary>
    public class UserTaskDocumentSearchFilter : NameFilter
    {
        /// <summary>
        /// Kinds of entity the search covers.
        /// </summary>
        public List<ContactLookupKind> EntityTypes { get; set; }
    }
}
