/*
 * Holds an id array and a flag marking a shipping load.
 */
namespace OMS.Models.Schedule.Params
{
    public class LoadScheduleItemsParam
    {
        public long[] Ids { get; set; }
        public bool IsShipping { get; set; }
    }
}
