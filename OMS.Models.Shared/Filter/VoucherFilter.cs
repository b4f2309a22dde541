/*
 * Name search for vouchers; it adds no members beyond NameFilter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class VoucherFilter : NameFilter
    {
        public VoucherFilter() { }
    }
}
