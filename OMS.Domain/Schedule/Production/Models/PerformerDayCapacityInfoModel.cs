/*
 * Holds a named performer's capacity and used capacity. CapacityExceeded is true only when used
 * capacity is strictly greater, so 8 used of 8 is not exceeded.
 */
using OMS.Domain.Base;

namespace OMS.Schedule.Production.Models
{
    public class PerformerDayCapacityInfoModel : NameModel
    {
        public decimal Capacity { get; set; }
        public decimal UsedCapacity { get; set; }

        public bool CapacityExceeded
        {
            get { return UsedCapacity > Capacity; }
        }
    }
}
