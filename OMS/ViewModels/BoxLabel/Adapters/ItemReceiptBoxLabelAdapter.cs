/*
 * Turns item receipt rows into a box label input with one source line per eligible row. Rows are
 * filtered once. Four lookups then run in turn: item metadata for distinct positive item ids,
 * purchase order numbers by purchase order item id, assembly order item ids by receipt line, and
 * APR numbers for the assembly order items found. The loop then joins each row with these
 * dictionaries. A row missing from a lookup gets null metadata, its own purchase order number, or
 * an empty APR.
 */
using OMS.Models.Shared.Base;
using OMS.ViewModels.BoxLabel.Helpers;
using OMS.ViewModels.BoxLabel.Loading;
using OMS.ViewModels.BoxLabel.Models;
using OMS.ViewModels.ItemReceipt.Edit;

namespace OMS.ViewModels.BoxLabel.Adapters
{
    /// <summary>
    /// Adapts a Submit Items Receipt document into <see cref="BoxLabelInputModel"/>.
    /// </summary>
    public class ItemReceiptBoxLabelAdapter : BoxLabelSourceAdapterBase, IItemReceiptBoxLabelAdapter
    {
        /// <summary>
        /// Used only after the assembly origin lookup, to fetch APR numbers for the assembly order
        /// items it found; the formatter then turns each item's list into one string.
        /// </summary>
        private readonly IAssemblyOrderAprLoader _aprLoader;
        private readonly BoxLabelAttributeFormatter _attributeFormatter;

        public ItemReceiptBoxLabelAdapter(
            IBoxLabelItemDataLoader itemDataLoader,
            BoxLabelPackagingDefaultResolver packagingDefaultResolver,
            IAssemblyOrderAprLoader aprLoader,
            BoxLabelAttributeFormatter attributeFormatter)
            : base(itemDataLoader, packagingDefaultResolver)
        {
            _aprLoader = aprLoader;
            _attributeFormatter = attributeFormatter;
        }

        public async Task<BoxLabelInputModel> Build(
            IEnumerable<ItemReceiptItemViewModel> receiptItems,
            CancellationToken cancellationToken = default)
        {
            var result = new BoxLabelInputModel();
            // A null sequence counts as empty, and a null row is passed as an empty item. ToList
            // fixes the set, so the lookups and the loop below all see the same rows.
            var eligibleRows = (receiptItems ?? Enumerable.Empty<ItemReceiptItemViewModel>())
                .Where(x => IsEligibleLine(x, x?.IsEmptyItem ?? true, x?.SelectedItem))
                .ToList();

            // With no eligible rows, no loader is called and an empty model is returned.
            if (eligibleRows.Count == 0)
                return result;

            // Only positive ids are loaded, once each; rows with a null or non-positive id still
            // get a line below.
            var itemIds = eligibleRows
                .Where(x => x.SelectedItem.Id > 0)
                .Select(x => x.SelectedItem.Id!.Value)
                .Distinct()
                .ToList();
            var metadata = await LoadMetadata(itemIds, cancellationToken);
            var poNumbersByPurchaseOrderItemId = await LoadPurchaseOrderNumbersForRows(eligibleRows, cancellationToken);
            var assemblyOrderOriginByItemId = await LoadAssemblyOrderOriginForRows(eligibleRows, cancellationToken);
            // Must run after the assembly origin lookup, since it takes that dictionary's values
            // as its input.
            var aprNumbersByAssemblyOrderItem = await LoadAprNumbers(assemblyOrderOriginByItemId.Values, cancellationToken);

            foreach (var row in eligibleRows)
            {
                var itemId = row.SelectedItem.Id;
                long assemblyOrderItemId = 0;
                // The origin dictionary is keyed by the receipt line's model id, so a line without
                // one, or one not found, has no assembly origin.
                var hasAssemblyOrigin = row.Model?.Id.HasValue == true
                    && assemblyOrderOriginByItemId.TryGetValue(row.Model.Id!.Value, out assemblyOrderItemId);
                // A line with an assembly origin but no APR entry gets an empty APR.
                var sourceApr = hasAssemblyOrigin
                    ? ResolveAprNumber(assemblyOrderItemId, aprNumbersByAssemblyOrderItem)
                    : string.Empty;
                var poNumber = ResolvePurchaseOrderNumber(row, poNumbersByPurchaseOrderItemId);

                // SourceDocumentNumber takes the APR for assembly-origin lines and the purchase
                // order number otherwise. For example, an assembly-origin line whose item has no
                // APR entry gets an empty document number even if it has a purchase order number.
                var line = new BoxLabelSourceLineInput
                {
                    SourceLineId = ResolveSourceLineId(row),
                    ItemId = itemId,
                    TotalQty = row.ReceivedQty,
                    APRNumber = sourceApr,
                    PurchaseOrderNumber = poNumber,
                    SourceDocumentNumber = hasAssemblyOrigin ? sourceApr : poNumber,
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

        /// <summary>
        /// Keeps the model's unique identifier when it is set and non-empty, so the line id stays
        /// the same across builds; otherwise a fresh Guid is made on each call.
        /// </summary>
        private Guid ResolveSourceLineId(ItemReceiptItemViewModel row)
            => row.Model?.UniqueIdentifier is Guid uniqueIdentifier && uniqueIdentifier != Guid.Empty
                ? uniqueIdentifier
                : Guid.NewGuid();

        private async Task<IDictionary<long, string>> LoadPurchaseOrderNumbersForRows(
            IList<ItemReceiptItemViewModel> rows,
            CancellationToken cancellationToken)
        {
            var ids = rows
                .Where(x => x.PurchaseOrderItemId.HasValue)
                .Select(x => x.PurchaseOrderItemId!.Value)
                .Distinct()
                .ToList();
            // Skips the loader when no row has a purchase order item id; the empty dictionary
            // makes every lookup miss.
            if (ids.Count == 0)
                return new Dictionary<long, string>();

            return await LoadPurchaseOrderNumbers(ids, cancellationToken);
        }

        private string ResolvePurchaseOrderNumber(
            ItemReceiptItemViewModel row,
            IDictionary<long, string> poNumbersByPurchaseOrderItemId)
        {
            // A loaded number wins only when it is non-empty. For example, a loaded empty string
            // falls back to the row's own number, and a null row number becomes an empty string.
            if (row.PurchaseOrderItemId.HasValue
                && poNumbersByPurchaseOrderItemId.TryGetValue(row.PurchaseOrderItemId.Value, out var number)
                && !string.IsNullOrEmpty(number))
                return number;

            return row.PurchaseOrderNumber ?? string.Empty;
        }

        private async Task<IDictionary<long, long>> LoadAssemblyOrderOriginForRows(
            IList<ItemReceiptItemViewModel> rows,
            CancellationToken cancellationToken)
        {
            // Distinct ids keep the loader from seeing the same receipt line twice.
            var ids = rows
                .Where(x => x.Id is > 0)
                .Select(x => x.Model.Id!.Value)
                .Distinct()
                .ToList();
            if (ids.Count == 0)
                return new Dictionary<long, long>();

            return await LoadAssemblyOrderItemIds(ids, cancellationToken);
        }

        private async Task<IDictionary<long, IList<string>>> LoadAprNumbers(
            IEnumerable<long> assemblyOrderItemIds,
            CancellationToken cancellationToken)
        {
            // Several receipt lines can point at the same assembly order item, so values are
            // deduplicated before loading; with none, the loader is not called.
            var ids = assemblyOrderItemIds.Distinct().ToList();
            if (ids.Count == 0)
                return new Dictionary<long, IList<string>>();

            return await _aprLoader.Load(ids, cancellationToken);
        }

        /// <summary>
        /// Formats the whole APR list for one assembly order item into a single string; an item
        /// with no entry yields an empty string.
        /// </summary>
        private string ResolveAprNumber(
            long assemblyOrderItemId,
            IDictionary<long, IList<string>> aprNumbersByAssemblyOrderItem)
            => aprNumbersByAssemblyOrderItem.TryGetValue(assemblyOrderItemId, out var aprNumbers)
                ? _attributeFormatter.Format(aprNumbers)
                : string.Empty;
    }
}
