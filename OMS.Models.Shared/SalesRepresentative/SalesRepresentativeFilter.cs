/*
 * Filters sales representatives by name, optionally including inactive ones or keeping only those
 * linked to a user.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.SalesRepresentative
{
    public class SalesRepresentativeFilter : NameFilter
    {
        public bool ShowInactive { get; set; }
        public bool OnlyWithUser { get; set; }
    }
}
