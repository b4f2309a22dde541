using OMS.Models.Shared.Base;

namespace OMS.Models.Schedule.Shipping;

/// <summary>
/// GroupByShipOrder trades per-row sums for grouping by ship order, as the existing note says.
/// </summary>
public class LoadScheduleItemsModel : IdsModel
{
    /// <summary>
    /// Note: Use this setting if ssums of all values for grouped rows are not need
    /// </summary>
    public bool GroupByShipOrder { get; set; }
}
