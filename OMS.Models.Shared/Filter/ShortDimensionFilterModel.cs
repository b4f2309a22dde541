/*
 * Pairs an optional dimension id with a list of value ids; neither is set by default.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter
{
    public class ShortDimensionFilterModel
    {
        public long? DimensionId { get; set; }

        public IList<long> Values { get; set; }
    }
}
