using System;
using System.Collections.Generic;

namespace OMS.Utils.Exceptions;

/// <summary>
/// A reservation refused because its data changed since it was read: the warehouses and units of
/// measure it named are no longer used.
/// </summary>
public class ObsoletedReservationException : Exception
{
    public ObsoletedReservationException(IList<long> obsoletedWarehouseIds, IList<long> obsoletedUnitOfMeasureIds)
        : base("The reservation data changed.")
    {
        ObsoletedWarehouseIds = obsoletedWarehouseIds ?? new List<long>();
        ObsoletedUnitOfMeasureIds = obsoletedUnitOfMeasureIds ?? new List<long>();
    }

    public IList<long> ObsoletedWarehouseIds { get; }

    public IList<long> ObsoletedUnitOfMeasureIds { get; }
}
