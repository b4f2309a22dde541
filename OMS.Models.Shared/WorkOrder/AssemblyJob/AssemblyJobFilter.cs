/*
 * Extends the name filter with a list of job ids and an optional manual task id to narrow assembly
 * job queries.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.WorkOrder.AssemblyJob
{
    public class AssemblyJobFilter : NameFilter
    {
        public IList<long> Ids { get; set; }

        public long? ManualTaskId { get; set; }
    }
}
