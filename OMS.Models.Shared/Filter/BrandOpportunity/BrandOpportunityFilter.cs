/*
 * Criteria for listing brand opportunities by date range, order number, customer PO, customer,
 * brand and category ids, and status.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Crm.Brand;

namespace OMS.Models.Shared.Filter.BrandOpportunity;
public class BrandOpportunityFilter : BaseFilter
{
	public DateTime? DateFrom { get; set; }

	public DateTime? DateTo { get; set; }

	public string OrderNumber { get; set; }

	public IList<long> CustomerIds { get; set; }

	public IList<long> BrandIds { get; set; }

	public IList<long> CategoryIds { get; set; }

	public string CustomerPO { get; set; }

	/// <summary>
	/// Status is nullable, so it can be left unset.
	/// </summary>
	public BrandOpportunityStatus? Status { get; set; }
}
