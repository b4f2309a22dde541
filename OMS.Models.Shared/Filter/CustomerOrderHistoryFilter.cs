/*
 * Filter for customer order history by lists of brand ids and customer ids, and an optional
 * inventory offer group id.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class CustomerOrderHistoryFilter : BaseFilter
{
	public IList<long> BrandIds { get; set; }

	public IList<long> CustomerIds { get; set; }

	public Guid? InventoryOfferGroupId { get; set; }
}
