/*
 * Pairs an optional item id with a list of nullable ids named Values.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.Dimension
{
    public class ItemDimensionModel
    {
        public long? ItemId { get; set; }

        public IList<long?> Values { get; set; }
    }
}
