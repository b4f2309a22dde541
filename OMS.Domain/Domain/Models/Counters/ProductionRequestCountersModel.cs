/*
 * Two counts for production requests: all of them and their groups.
 */
namespace OMS.Domain.Models.Counters
{
    public class ProductionRequestCountersModel
    {
        public int AllCount { get; set; }
        public int GroupsCount { get; set; }
    }
}
