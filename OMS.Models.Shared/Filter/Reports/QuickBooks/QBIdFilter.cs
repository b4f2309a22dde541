/*
 * Filter holding a QBIds string array and an Ids array of nullable longs.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.QuickBooks
{
    public class QBIdFilter : BaseFilter
    {
        public string[] QBIds { get; set; }
        public long?[] Ids { get; set; }
    }
}
