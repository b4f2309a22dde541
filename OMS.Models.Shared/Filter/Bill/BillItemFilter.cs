/*
 * Carries criteria for searching individual bill lines: id lists, vendor, warehouse, item, unit of
 * measure, bill number, a bill date range, statuses and item types, plus two landed-cost flags.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Filter.Bill;

public class BillItemFilter : BaseFilter
{
	public IList<long> Ids { get; set; }

	public IList<long> BillIds { get; set; }

	public long? VendorId { get; set; }

	public long? WarehouseId { get; set; }

	public long? ItemId { get; set; }

	public string ItemDescription { get; set; }

	public string BillNumber { get; set; }

	public long? UnitOfMeasureId { get; set; }

	public DateTime? BillDateFrom { get; set; }

	public DateTime? BillDateTo { get; set; }

	public string CtlNumber { get; set; }

	public string ContainerNumber { get; set; }

	/// <summary>
	/// Statuses and ItemTypes are lists, so several values can be given at once.
	/// </summary>
	public IList<BillType> Statuses { get; set; }

	public IList<ItemType> ItemTypes { get; set; }

	public bool CalculateLandedCostByInStockOnly { get; set; }

	public bool ExcludeNotLandedCostItems { get; set; }
}
