/*
 * Expands the selected label items into one report data source row per allocated box. Printing is
 * all-or-nothing: if any item is not printable, the result lists those items and holds no rows.
 */
using OMS.Reports.DataSources.Label.BoxLabel;
using OMS.ViewModels.BoxLabel.Models;
using OMS.Shared.Common.Managers.ContainerAllocation.Models;

namespace OMS.ViewModels.BoxLabel.Helpers
{
    public class BoxLabelDataSourceMapper
    {
        /// <summary>
        /// A null session gives an empty result with no rows and no invalid items.
        /// </summary>
        public BoxLabelDataSourceMapResult Map(BoxLabelSession session)
        {
            return Map(session?.SelectedItems);
        }

        public BoxLabelDataSourceMapResult Map(IEnumerable<BoxLabelItemSession> items)
        {
            var result = new BoxLabelDataSourceMapResult();
            var selectedItems = (items ?? Enumerable.Empty<BoxLabelItemSession>()).ToList();
            if (selectedItems.Count == 0)
                return result;

            // Returns before any rows are built, so IsSuccessful is left unset and no partial
            // output exists.
            var invalidItems = selectedItems
                .Where(x => !x.IsPrintable)
                .ToList();
            if (invalidItems.Count > 0)
            {
                result.InvalidItems = invalidItems;
                return result;
            }

            foreach (var item in selectedItems)
            {
                var allocation = item.GetAllocation();
                foreach (var box in allocation.OrderBy(x => x.Index))
                {
                    // Boxes are emitted in index order. For an item split into 3 boxes, there are
                    // 3 rows with BoxNumber 1 to 3 by index and NumberOfBoxes 3 on each. A missing
                    // box quantity or total prints as 0.
                    result.Rows.Add(new BoxLabelDataSource
                    {
                        ItemNumber = item.Source.ItemNumber,
                        ItemName = item.Source.ItemName,
                        ItemDescription = item.Source.ItemDescription,
                        Barcode = item.Source.Barcode,
                        Category = item.Source.Category,
                        Brand = item.Source.Brand,
                        ItemClass = item.Source.ItemClass,
                        ParentItem = item.Source.ParentItem,
                        Color = item.Source.Color,
                        Size = item.Source.Size,
                        Material = item.Source.Material,
                        APRNumber = item.Source.APRNumber,
                        PurchaseOrderNumber = item.Source.PurchaseOrderNumber,
                        SourceDocumentNumber = item.Source.SourceDocumentNumber,
                        Reference = item.Reference,
                        BoxQty = box.Qty.GetValueOrDefault(),
                        BoxNumber = box.Index,
                        NumberOfBoxes = allocation.Count,
                        TotalQty = item.TotalQty.GetValueOrDefault(),
                        DefaultQtyPerBox = item.DefaultQtyPerBox,
                    });
                }
            }

            result.IsSuccessful = true;
            return result;
        }
    }
}
