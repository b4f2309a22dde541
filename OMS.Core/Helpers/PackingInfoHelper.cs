/*
 * Formats a text summary of ship order packing and reports the total weight and carton count
 * through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.FreightPacking;

namespace OMS.Core.Helpers;

public static class PackingInfoHelper
{
    /// <summary>
    /// Writes one line per top-level packing entry, each followed by a carton count; totalWeight
    /// stays null unless some top-level entry has a weight.
    /// </summary>
    public static string FormatInfo(
        IList<ShipOrderPackingItemDto> packingItems,
        out decimal? totalWeight,
        out decimal? totalCartons,
        bool addWeightLabel = true,
        bool hideItems = true,
        string weightUnitOfMeasureAbbreviation = null)
    {
        totalWeight = null;
        var sb = new StringBuilder(string.Empty);
        // All Case entries at any depth; used both for an Item line's count and for the total
        // carton count.
        var packingItemsList = packingItems.Where(x => x.FreightPacking.Type == FreightPackingType.Case).ToList();
        foreach (var packingItem in packingItems.Where(x => x.ParentPackingItem == null).ToList())
        {
            if (packingItem.Weight.HasValue)
            {
                // Weight is summed before the hide check, so hidden Item entries still add to
                // totalWeight.
                totalWeight ??= 0;
                totalWeight += packingItem.Weight.Value;
            }
            if (hideItems && packingItem.FreightPacking.Type == FreightPackingType.Item)
            {
                continue;
            }
            sb.Append(packingItem.GetMergedInfo(addWeightLabel, weightUnitOfMeasureAbbreviation));
            decimal count = 0;
            if (packingItem.FreightPacking.Type != FreightPackingType.Item)
            {
                if (packingItem.FreightPacking.Type == FreightPackingType.Package)
                {
                    // For a Package, the count is the Boxes whose parent is this package;
                    // top-level Case or Box entries keep a count of 0.
                    var caseItems = packingItems.Where(x => x.ParentPackingItem != null);
                    var caseItemsCount = caseItems.Count(caseItem =>
                        caseItem.FreightPacking.Type == FreightPackingType.Box &&
                        caseItem.ParentPackingItem != null &&
                        caseItem.ParentPackingItem.UniqueIdentifier == packingItem.UniqueIdentifier);
                    count += caseItemsCount;
                }
            }
            else
            {
                // A shown top-level Item counts every Case in the whole list, not only its own.
                count += packingItemsList.Count;
            }
            sb.Append("\tCartons: " + string.Format(RoundConstants.QtyShortStringFormat, count));
            sb.Append(Environment.NewLine);
        }
        var boxes = packingItems.Count(x => x.FreightPacking.Type == FreightPackingType.Box);
        // A Case adds to the total only if its parent itself has a parent. Example: package P
        // holding boxes B1 and B2, with case C inside B1, gives 2 boxes plus 1 case, so 3 cartons.
        var items = packingItemsList.Count(caseItem =>
        {
            var parent =
                packingItems.FirstOrDefault(c => c.UniqueIdentifier == caseItem.ParentPackingItem?.UniqueIdentifier);
            return parent?.ParentPackingItem != null;
        });
        totalCartons = boxes + items;
        return sb.ToString();
    }
}
