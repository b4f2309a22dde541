using System.Collections.Generic;

namespace OMS.Models.Schedule.Shipping;

/// <summary>
/// The answer to a bulk reservation: the warehouses and units of measure it found no longer used
/// (nothing is reserved when there are any).
/// </summary>
public class BulkReserveItemsResult
{
    public IList<long> ObsoletedWarehouseIds { get; set; } = new List<long>();

    public IList<long> ObsoletedUnitOfMeasureIds { get; set; } = new List<long>();
}
