using System.Collections.Generic;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Models;

// The rows one apply touches, split the way the rep reads them.
public class PricingPreviewGroups
{
    /// <summary>
    /// Keyed by row view model, so each row must appear once. The three lists are the display split
    /// of these same computations.
    /// </summary>
    public Dictionary<CrmInventoryOverviewItemsTabItemViewModel, PricingComputation> Computations { get; init; }

    public List<PricingPreviewRowModel> WillUpdate { get; init; }

    public List<PricingPreviewRowModel> AlreadyMatches { get; init; }

    public List<PricingPreviewRowModel> CannotUpdate { get; init; }
}
