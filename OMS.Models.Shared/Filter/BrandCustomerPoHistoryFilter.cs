/*
 * Filter holding lists of brand ids and customer ids for purchase order history.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class BrandCustomerPoHistoryFilter : BaseFilter
{
	public IList<long> BrandIds { get; set; }

	public IList<long> CustomerIds { get; set; }
}
