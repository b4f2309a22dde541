/*
 * Gives a list of item parameter models and optional warehouse, customer, purchase order and date
 * limits for an allocation info query. Unlike most filters here, it has no base filter.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Item.Item;

namespace OMS.Models.Shared.Filter;

public class AllocationInfoFilter
{
	public IList<ItemUomParamDto> IdModels { get; set; }

	public long? WarehouseId { get; set; }

	public long? AllocationWarehouseId { get; set; }

	public long? SkipPurchaseOrderId { get; set; }

	public long? CustomerId { get; set; }

	public DateTime? ForecastDateTo { get; set; }

	/// <summary>
	/// Defaults to true, so draft purchase orders count unless the caller sets this to false.
	/// </summary>
	public bool IncludeDraftPo { get; set; } = true;
}
