/*
 * List row for one inventory adjustment line. It shows the item, the on-hand, new and difference
 * quantities, cost and total, location, warehouse, type, source and creator. It also holds a list
 * of ids.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.InventoryAdjustment;

public class InventoryAdjustmentItemListDto : NameDto, IBaseListItemModel
{
	public string Number { get; set; }

	public DateTime? Date { get; set; }

	public long ItemId { get; set; }

	public string ItemName { get; set; }

	public string ItemDescription { get; set; }

	public decimal QtyOnHand { get; set; }

	public decimal? NewQty { get; set; }

	public decimal? DifferenceQty { get; set; }

	public decimal? Cogs { get; set; }

	public decimal? Total { get; set; }

	public string UnitOfMeasureAbbreviation { get; set; }

	public string InventoryLocationName { get; set; }

	public string WarehouseName { get; set; }

	public string TypeName { get; set; }

	/// <summary>
	/// The count order id and number stay out of JSON in both directions.
	/// </summary>
	[JsonIgnore]
	public long? InventoryCountOrderId { get; set; }

	[JsonIgnore]
	public string InventoryCountOrderNumber { get; set; }

	public NameDto Source { get; set; }

	public string CreatorName { get; set; }

	public IList<long> Ids { get; set; }

	/// <summary>
	/// Joins Number and the inherited Name with a space, so number 5 and name Bolt give "5 Bolt".
	/// </summary>
	public override string ToString()
	{
		return Number + " " + base.Name;
	}
}
