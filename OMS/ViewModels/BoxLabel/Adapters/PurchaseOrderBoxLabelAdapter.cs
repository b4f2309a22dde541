/*
 * Turns purchase order grid rows into a box label input with one source line per eligible row.
 * Rows are filtered once, and metadata is loaded once for their distinct positive item ids. Every
 * line carries the same purchase order number passed in and an empty APR.
 */
using OMS.ViewModels.BoxLabel.Helpers;
using OMS.ViewModels.BoxLabel.Loading;
using OMS.ViewModels.BoxLabel.Models;
using OMS.ViewModels.PurchaseOrder.Edit;

namespace OMS.ViewModels.BoxLabel.Adapters
{
    /// <summary>
    /// Adapts a Purchase Order grid source into <see cref="BoxLabelInputModel"/>.
    /// </summary>
    public class PurchaseOrderBoxLabelAdapter : BoxLabelSourceAdapterBase, IPurchaseOrderBoxLabelAdapter
    {
        public PurchaseOrderBoxLabelAdapter(
            IBoxLabelItemDataLoader itemDataLoader,
            BoxLabelPackagingDefaultResolver packagingDefaultResolver)
            : base(itemDataLoader, packagingDefaultResolver)
        {
        }

        /// <summary>
        /// A null purchase order number becomes an empty string for both the purchase order number
        /// and the document number of every line.
        /// </summary>
        public async Task<BoxLabelInputModel> Build(
            IEnumerable<PurchaseOrderItemViewModel> orderItems,
            string? purchaseOrderNumber,
            CancellationToken cancellationToken = default)
        {
            var result = new BoxLabelInputModel();
            // A null sequence counts as empty, and a null row is passed as an empty item; ToList
            // fixes the rows for the id collection and the loop.
            var eligibleRows = (orderItems ?? Enumerable.Empty<PurchaseOrderItemViewModel>())
                .Where(x => IsEligibleLine(x, x?.IsEmptyItem ?? true, x?.SelectedItem))
                .ToList();

            if (eligibleRows.Count == 0)
                return result;

            // Only positive ids are loaded, once each; rows with other ids still get a line.
            var itemIds = eligibleRows
                .Where(x => x.SelectedItem.Id > 0)
                .Select(x => x.SelectedItem.Id!.Value)
                .Distinct()
                .ToList();
            var metadata = await LoadMetadata(itemIds, cancellationToken);

            foreach (var row in eligibleRows)
            {
                var itemId = row.SelectedItem.Id;
                // Quantity comes from the row's ordered Qty. A fresh Guid is made for each line on
                // every call, so line ids differ between two builds of the same order.
                var line = new BoxLabelSourceLineInput
                {
                    SourceLineId = Guid.NewGuid(),
                    ItemId = itemId,
                    TotalQty = row.Qty,
                    APRNumber = string.Empty,
                    PurchaseOrderNumber = purchaseOrderNumber ?? string.Empty,
                    SourceDocumentNumber = purchaseOrderNumber ?? string.Empty,
                    Reference = string.Empty
                };
                // Metadata is null when the item has no id or no loaded entry; the row's own name,
                // description and unit are passed alongside.
                ApplyMetadata(
                    line,
                    itemId.HasValue && metadata.TryGetValue(itemId.Value, out var itemMetadata) ? itemMetadata : null,
                    row.SelectedItem.Name,
                    row.SelectedItem.Description,
                    row.SelectedUnitOfMeasure);

                result.SourceLines.Add(line);
            }

            return result;
        }
    }
}
