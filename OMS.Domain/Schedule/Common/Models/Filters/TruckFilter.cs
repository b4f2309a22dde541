/*
 * Extends the name filter with an optional truck number.
 */
using OMS.Domain.Models.Filter;

namespace OMS.Schedule.Common.Models.Filters
{
    public class TruckFilter : NameFilterModel
    {
        public string? Number { get; set; }
    }
}
