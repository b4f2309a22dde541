using OMS.Models.Shared.Base;

namespace OMS.Models.Schedule.Production;

public class PerformerDayCapacityInfoDto : NameDto
{
    public DateTime Date { get; set; }
    /// <summary>
    /// Total capacity of the line for the day; UsedCapacity is compared against it.
    /// </summary>
    public decimal Capacity { get; set; }
    /// <summary>
    /// Predefined capacity manually set production line in day "by day configuration"
    /// </summary>
    public decimal UsedCapacity { get; set; }
}
