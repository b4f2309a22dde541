/*
 * Narrows the base schedule filter to a production bucket, a batch number and an item.
 */
using OMS.Models.Schedule.Production.Enums;
using OMS.Schedule.Common.Models.Filters;

namespace OMS.Schedule.Production.Models.Filter
{
    public class ProductionFilterModel : BaseScheduleFilterModel
    {
        public ProductionBucket Bucket { get; set; }
        public string? BatchNumber { get; set; }
        public long? ItemId { get; set; }
    }
}
