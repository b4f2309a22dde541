/*
 * Adds a production bucket, batch number and optional item id to the shared schedule filter.
 */
using OMS.Models.Schedule.Common.Base.Filters;
using OMS.Models.Schedule.Production.Enums;

namespace OMS.Models.Schedule.Production.Filters;

public class ProductionFilter : ScheduleFilterBase
{
    public ProductionBucket Bucket { get; set; }
    public string BatchNumber { get; set; }
    public long? ItemId { get; set; }
}
