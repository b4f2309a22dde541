/*
 * Normalizes paging before a query runs. A negative Skip becomes 0, and a Take of 0 becomes the
 * given take or 50, so Skip -5 and Take 0 with no take gives Skip 0 and Take 50.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Base.Extensions
{
    public static class FilterExtensions
    {
        private const int Take = 50;
        public static void CheckFilterParams(this BaseFilter filter, int? take = null)
        {
            if (filter == null)
                filter = new BaseFilter();
            if (filter.Skip < 0)
                filter.Skip = 0;
            if (filter.Take == 0)
                filter.Take = take ?? Take;
        }
    }
}
