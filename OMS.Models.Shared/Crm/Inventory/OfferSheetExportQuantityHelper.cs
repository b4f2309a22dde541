/*
 * Prepares quantity and price fields on inventory rows before an offer sheet export. PrepareRow
 * copies pricing inputs onto the row and then calls PrepareRowQuantities. That method caps the
 * offered quantity by a stock limit, then calls ApplyOverridesAndEffectiveQuantity, which applies
 * the caller's offered quantity and cost and picks the effective quantity. Each step changes the
 * row in place and does nothing when the row is null. Because the override step runs last, an
 * input's OfferedQuantity replaces the capped value.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Crm.Inventory;

public static class OfferSheetExportQuantityHelper
{
	public static void PrepareRow(
		CRMInventoryItemDto item,
		CRMInventoryItemDto input,
		decimal? limitInStockQty,
		InventoryOverviewQuantityMode? quantityMode)
	{
		if (item == null)
		{
			return;
		}

		if (input != null)
		{
			item.RatePerPiece = input.RatePerPiece;
			item.SuggestedPrice = input.SuggestedPrice;
			item.CasePack = input.CasePack;
			item.SuggestedQty = input.SuggestedQty;

			// The other four fields are copied even when they are null, but CasePrice is only
			// replaced when the input supplies one, so the row keeps its stored case price
			// otherwise.
			if (input.CasePrice.HasValue)
			{
				item.CasePrice = input.CasePrice;
			}
		}

		PrepareRowQuantities(item, input, limitInStockQty, quantityMode);
	}

	public static void PrepareRowQuantities(
		CRMInventoryItemDto item,
		CRMInventoryItemDto inputOverride,
		decimal? limitInStockQty,
		InventoryOverviewQuantityMode? quantityMode)
	{
		if (item == null)
		{
			return;
		}

		var available = item.TotalQuantity.GetValueOrDefault();

		// With TotalQuantity 20, a limit of 5 gives 5, a limit of −3 is raised to 0, and a null
		// limit gives 20.
		item.OfferedQuantity = limitInStockQty.HasValue
			? Math.Min(available, Math.Max(limitInStockQty.Value, 0))
			: available;

		ApplyOverridesAndEffectiveQuantity(item, inputOverride, quantityMode);
	}

	public static void ApplyOverridesAndEffectiveQuantity(
		CRMInventoryItemDto item,
		CRMInventoryItemDto inputOverride,
		InventoryOverviewQuantityMode? quantityMode)
	{
		if (item == null)
		{
			return;
		}

		if (inputOverride != null)
		{
			if (inputOverride.OfferedQuantity.HasValue)
			{
				item.OfferedQuantity = inputOverride.OfferedQuantity;
			}

			if (inputOverride.Cost.HasValue)
			{
				item.Cost = inputOverride.Cost;
			}
		}

		// Only the SuggestedQuantity mode uses SuggestedQty; a null mode or any other mode uses
		// OfferedQuantity. TotalNetValue then reads the quantity chosen here.
		item.EffectiveQuantity = quantityMode == InventoryOverviewQuantityMode.SuggestedQuantity
			? item.SuggestedQty
			: item.OfferedQuantity;
	}
}
