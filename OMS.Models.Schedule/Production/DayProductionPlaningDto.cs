using OMS.Models.Schedule.Common;

namespace OMS.Models.Schedule.Production;

/// <summary>
/// One calendar day of production planning across all lines and zones.
/// </summary>
public class DayProductionPlaningDto
{
    public DateTime Date { get; set; }
    /// <summary>
    /// List of all production lines with capacity info and used capacity info for the day
    /// </summary>
    public IList<PerformerDayCapacityInfoDto> PerformerDayCapacityInfo { get; set; }
    /// <summary>
    /// List of all zones with number of billable orders for the day
    /// </summary>
    public IList<ZoneDayInfoDto> ZoneDayInfo { get; set; }
}
