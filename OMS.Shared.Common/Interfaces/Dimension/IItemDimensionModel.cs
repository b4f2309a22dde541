/*
 * Dimension settings of an item: optional id, a table flag, value ids, an order, and a flag for
 * placing the dimension before the prefix.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Interfaces.Dimension;

public interface IItemDimensionModel
{
    long? Id { get; set; }

    bool IsTableDimension { get; set; }

    IList<long> Values { get; set; }

    int Order { get; set; }

    bool AddDimensionBeforePrefix { get; set; }
}
