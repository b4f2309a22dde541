/*
 * Name filter for work order templates by ids and an optional assembly job.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.WorkOrder;

public class WorkOrderTemplateFilter : NameFilter
{
	public IList<long> Ids { get; set; }
	public long? AssemblyJobId { get; set; }
}
