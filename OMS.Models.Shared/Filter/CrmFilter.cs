/*
 * Holds CRM search criteria: stock and incoming purchase order switches, description text, and
 * narrowing by brand, category, department and sales rep, with cut-off date presets next to an
 * explicit date range.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class CrmFilter : BaseFilter
{
	public bool OnlyInStock { get; set; }

	public bool IncludeIncomingPO { get; set; }

	public string Description { get; set; }

	public IList<long> BrandIds { get; set; }

	public IList<long> CategoryIds { get; set; }

	/// <summary>
	/// One department at most, unlike the brand and category id lists.
	/// </summary>
	public long? DepartmentId { get; set; }

	/// <summary>
	/// Quick cut-off date presets sit next to an explicit From and To range.
	/// </summary>
	public bool CutOfDateToday { get; set; }

	public bool CutOfDateTomorrow { get; set; }

	public bool CutOfDateWeek { get; set; }

	public bool CutOfDateMonth { get; set; }

	public DateTime? CutOfDateRangeFrom { get; set; }

	public DateTime? CutOfDateRangeTo { get; set; }

	public IList<long> SalesRepIds { get; set; }
}
