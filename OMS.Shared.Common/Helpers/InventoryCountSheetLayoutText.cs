/*
 * Builds the sentence telling the user whether a count sheet layout produces one sheet, and
 * otherwise lists each setting that splits the output into more.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Shared.Common.Helpers
{
    public class InventoryCountSheetLayoutText
    {
        // <summary>
        // Names every reason this layout does not get one sheet, or says that it
        // gets one sheet when there is none.
        // </summary>
        public string Describe(InventoryCountSheetGrouping grouping,
                               int? maxRowsPerSheet,
                               bool canProduceSearchRows,
                               InventoryCountZeroStockSearchPlacement searchPlacement,
                               InventoryCountStockPolicy negativeStockPolicy,
                               string whatItHolds)
        {
            var extras = new List<string>();

            if (grouping == InventoryCountSheetGrouping.SeparatePerLocation)
            {
                extras.Add("one sheet for each location");
            }

            // The Find Item sheet is mentioned only when search rows can actually be produced; the
            // placement setting alone does not add it.
            if (canProduceSearchRows && searchPlacement == InventoryCountZeroStockSearchPlacement.SeparateSearchSheet)
            {
                extras.Add("a separate Find Item sheet");
            }

            if (negativeStockPolicy == InventoryCountStockPolicy.Separate)
            {
                extras.Add("a separate sheet for negative inventory");
            }

            // A null, zero or negative row limit compares false here, so it adds no split.
            if (maxRowsPerSheet > 0)
            {
                extras.Add("a split every " + maxRowsPerSheet + " rows");
            }

            if (extras.Count == 0)
            {
                return "One sheet, holding every row " + whatItHolds + ".";
            }

            // With per-location grouping and a 50-row limit this reads "This will create more than
            // one sheet: one sheet for each location and a split every 50 rows."
            var joined = extras.Count == 1
                ? extras[0]
                : string.Join(", ", extras.Take(extras.Count - 1)) + " and " + extras.Last();

            return "This will create more than one sheet: " + joined + ".";
        }
    }
}
