/*
 * Filter for consignments by item, sale order number, customer id or phone, and a sales order date
 * range. Every field is optional.
 */
using System;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class ConsignmentFilter : BaseFilter
{
	public long? ItemId { get; set; }

	public string SaleOrderNumber { get; set; }

	public long? CustomerId { get; set; }

	public string CustomerPhone { get; set; }

	public DateTime? SalesOrderDateFrom { get; set; }

	public DateTime? SalesOrderDateTo { get; set; }
}
