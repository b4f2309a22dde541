/*
 * Name-based filter for departments by description and item class ids, with flags for showing only
 * excluded or only marketplace departments.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class DepartmentsFilter : NameFilter
{
	public string Description { get; set; }

	public IList<long> ItemClassIds { get; set; }

	public bool OnlyExcluded { get; set; }

	public bool ShowOnMarketplaceOnly { get; set; }
}
