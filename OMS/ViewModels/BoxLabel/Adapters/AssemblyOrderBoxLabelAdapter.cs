/*
 * Turns assembly order grid rows into a box label input model, with one source line per printable
 * row. Rows are filtered first; their item ids and persisted order line ids are then used for two
 * batch lookups, item metadata through the base class and APR numbers through the APR loader. Only
 * after both lookups finish are the lines built, so each row's lookup is a plain dictionary read.
 */
using OMS.ViewModels.AssemblyOrder.Edit;
using OMS.ViewModels.BoxLabel.Helpers;
using OMS.ViewModels.BoxLabel.Loading;
using OMS.ViewModels.BoxLabel.Models;
using OMS.ViewModels.Core.Groups;

namespace OMS.ViewModels.BoxLabel.Adapters
{
    public partial class AssemblyOrderBoxLabelAdapter : BoxLabelSourceAdapterBase, IAssemblyOrderBoxLabelAdapter
    {
        private readonly IAssemblyOrderAprLoader _aprLoader;
        private readonly BoxLabelAttributeFormatter _attributeFormatter;

        public AssemblyOrderBoxLabelAdapter(
            IBoxLabelItemDataLoader itemDataLoader,
            BoxLabelPackagingDefaultResolver packagingDefaultResolver,
            IAssemblyOrderAprLoader aprLoader,
            BoxLabelAttributeFormatter attributeFormatter)
            : base(itemDataLoader, packagingDefaultResolver)
        {
            _aprLoader = aprLoader;
            _attributeFormatter = attributeFormatter;
        }

        public async Task<BoxLabelInputModel> Build(IEnumerable<AssemblyOrderItemViewModel> orderItems, CancellationToken cancellationToken = default)
        {
            var result = new BoxLabelInputModel();
            // A null row gives a null IsEmptyItem, which is not false, so it counts as empty and
            // is dropped along with header, footer and item-less rows.
            var eligibleRows = (orderItems ?? Enumerable.Empty<AssemblyOrderItemViewModel>())
                .Where(x => IsEligibleLine(x, x?.IsEmptyItem != false, x?.SelectedItem))
                .ToList();

            if (eligibleRows.Count == 0)
                return result;

            // The nullable comparison is false for a null id, so only positive ids are sent.
            // Distinct means two rows with the same item cause one lookup.
            var itemIds = eligibleRows
                .Where(x => x.SelectedItem.Id > 0)
                .Select(x => x.SelectedItem.Id!.Value)
                .Distinct()
                .ToList();
            // Only eligible rows with a persisted model id take part in the APR lookup.
            var assemblyOrderItemIds = eligibleRows
                .Where(x => x.Model.Id.HasValue)
                .Select(x => x.Model.Id!.Value)
                .Distinct()
                .ToList();

            // The two loads run one after the other, and metadata is awaited before the APR lookup
            // starts.
            var metadata = await LoadMetadata(itemIds, cancellationToken);
            var aprNumbers = await _aprLoader.Load(assemblyOrderItemIds, cancellationToken);

            foreach (var row in eligibleRows)
            {
                var itemId = row.SelectedItem.Id;
                var aprNumber = ResolveAprNumber(row, aprNumbers);

                // Each line gets a fresh Guid, so two rows for the same item stay separate lines.
                // The APR number also serves as the source document number, and both are empty
                // when no APR was found.
                var line = new BoxLabelSourceLineInput
                {
                    SourceLineId = Guid.NewGuid(),
                    ItemId = itemId,
                    TotalQty = row.Ordered,
                    APRNumber = aprNumber,
                    PurchaseOrderNumber = string.Empty,
                    SourceDocumentNumber = aprNumber,
                    Reference = string.Empty
                };

                // With no id or no metadata entry, the line falls back to the row's item name as
                // item number and the row's description.
                ApplyMetadata(line, itemId.HasValue && metadata.TryGetValue(itemId.Value, out var itemMetadata) ? itemMetadata : null, row.SelectedItem.Name, row.SelectedItem.Description, row.SelectedUnitOfMeasure);
                result.SourceLines.Add(line);
            }

            return result;
        }

        /// <summary>
        /// Returns an empty string for unsaved rows or rows with no entry; otherwise the whole list
        /// of APR numbers goes to the formatter as one value.
        /// </summary>
        private string ResolveAprNumber(
            AssemblyOrderItemViewModel row,
            IDictionary<long, IList<string>> aprNumbersByAssemblyOrderItem)
            => row.Model.Id.HasValue && aprNumbersByAssemblyOrderItem.TryGetValue(row.Model.Id.Value, out var aprNumbers)
                ? _attributeFormatter.Format(aprNumbers)
                : string.Empty;
    }
}
