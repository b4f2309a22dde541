/*
 * An inventory item row for building an offer, with lots, price, suggested quantity and unit
 * abbreviation.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Crm.Inventory;

public class CRMInventoryCreateOfferInventoryItemDto : NameDto
{
	public string Description { get; set; }

	public decimal Qty { get; set; }

	public decimal IncomingPO { get; set; }

	/// <summary>
	/// Adds stock and incoming purchase order quantity, so Qty 10 and IncomingPO 5 give a Total of
	/// 15.
	/// </summary>
	public decimal Total => Qty + IncomingPO;

	public DateTime? Expected { get; set; }

	public IList<NameDto> Lots { get; set; }

	public decimal Price { get; set; }

	public decimal SuggestedQty { get; set; }

	public string UnitOfMeasureAbbreviation { get; set; }
}
