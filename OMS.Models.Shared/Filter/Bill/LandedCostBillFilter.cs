/*
 * Carries criteria for searching bills for landed cost: reference numbers, memo text, a bill date
 * range, vendor, warehouse, item, brand and category lists, and a ViewAll flag.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Bill;

public class LandedCostBillFilter : BaseFilter
{
	public long? ItemId { get; set; }

	public string PONumber { get; set; }

	public string SONumber { get; set; }

	public string BillNumber { get; set; }

	public string ReferenceNumber { get; set; }

	public long? WarehouseId { get; set; }

	public string DescriptionMemo { get; set; }

	public DateTime? BillDateFrom { get; set; }

	public DateTime? BillDateTo { get; set; }

	public long? VendorId { get; set; }

	public IList<long> BrandIds { get; set; }

	public IList<long> CategoryIds { get; set; }

	public bool ViewAll { get; set; }

	/// <summary>
	/// UserId is ignored by JSON, so it must be set in code.
	/// </summary>
	[JsonIgnore]
	public long? UserId { get; set; }
}
