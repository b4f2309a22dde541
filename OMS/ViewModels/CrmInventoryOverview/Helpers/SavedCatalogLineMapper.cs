using System;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Helpers;

// Pure mapping turning freshly-saved catalog items and stored lines into
// comparisons and add-lines, so the refresh/add-back rules need no UI or server.
public class SavedCatalogLineMapper
{
    public CreateOfferCatalogLineModel BuildAddedLine(CRMInventoryItemDto item)
    {
        // Stamp the just-loaded master-list cost/MSRP and the suggested price
        // as rate onto the line.
        return new CreateOfferCatalogLineModel
        {
            ItemId = item.Id!.Value,
            Cost = item.Cost,
            LandedCost = item.LandedCost,
            MSRP = item.MSRP,
            Rate = item.SuggestedPrice,
        };
    }

    // A line's saved values set against the live row; the current values
    // stay empty when there is no live row.
    public RefreshLineComparison BuildComparison(OfferCatalogLineDto snap, CRMInventoryItemDto live, decimal? limitInStockQty)
    {
        return new RefreshLineComparison
        {
            LineId = snap.Id.GetValueOrDefault(),
            ItemId = snap.ItemId,
            ItemName = live?.Name,
            SavedCost = snap.SavedCost,
            CurrentCost = live?.Cost,
            SavedLandedCost = snap.SavedLandedCost,
            CurrentLandedCost = live?.LandedCost,
            SavedMSRP = snap.SavedMSRP,
            CurrentMSRP = live?.MSRP,
            SavedRate = snap.SavedRate,
            CurrentRate = live?.SuggestedPrice,
            SavedPrice = snap.SavedPrice,
            CurrentPrice = live?.CasePrice,
            SavedOfferedQuantity = snap.SavedOfferedQuantity,
            CurrentOfferedQuantity = CalculateOfferedQuantity(live, limitInStockQty),
        };
    }

    // Available stock plus on-order, capped at the offer limit in stock
    // (a negative limit counts as zero).
    private decimal? CalculateOfferedQuantity(CRMInventoryItemDto live, decimal? limitInStockQty)
    {
        if (live == null)
        {
            return null;
        }

        // A missing available or on-order count counts as zero.
        var computedOfferableQty = live.Available.GetValueOrDefault() + live.QuantityOnPo.GetValueOrDefault();
        // With no limit the sum is used as is. For example, with 5 available and 3 on order, a
        // limit of 6 gives 6, a limit of -2 gives 0, and no limit gives 8.
        return limitInStockQty.HasValue
            ? Math.Min(computedOfferableQty, Math.Max(limitInStockQty.Value, 0m))
            : computedOfferableQty;
    }
}
