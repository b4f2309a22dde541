/*
 * Holds the steps shared by box label adapters: filtering rows, batch loading through the item
 * data loader, and filling a source line from item metadata. Derived adapters call LoadMetadata
 * with the item ids of their eligible rows and then ApplyMetadata once per line. Where the
 * metadata has no explicit quantity, the packaging resolver supplies the default quantity per box
 * from a purchase carton rule.
 */
using OMS.ViewModels.BoxLabel.Helpers;
using OMS.ViewModels.BoxLabel.Loading;
using OMS.ViewModels.BoxLabel.Models;
using OMS.ViewModels.Core.Groups;

namespace OMS.ViewModels.BoxLabel.Adapters
{
    public abstract class BoxLabelSourceAdapterBase
    {
        private readonly IBoxLabelItemDataLoader _itemDataLoader;
        private readonly BoxLabelPackagingDefaultResolver _packagingDefaultResolver;

        protected BoxLabelSourceAdapterBase(
            IBoxLabelItemDataLoader itemDataLoader,
            BoxLabelPackagingDefaultResolver packagingDefaultResolver)
        {
            _itemDataLoader = itemDataLoader;
            _packagingDefaultResolver = packagingDefaultResolver;
        }

        /// <summary>
        /// The caller works out isEmptyItem and selectedItem from the row, which lets this check
        /// take any row type. Grouping header and footer rows are never labelled, even when they
        /// carry an item.
        /// </summary>
        protected bool IsEligibleLine(object row, bool isEmptyItem, object selectedItem)
        {
            if (row == null || isEmptyItem || selectedItem == null)
                return false;

            return row is not IGroupHeaderItem && row is not IGroupFooterItem;
        }

        /// <summary>
        /// The load methods pass straight through to the loader, so missing ids simply have no
        /// entry in the returned dictionary.
        /// </summary>
        protected Task<IDictionary<long, BoxLabelItemMetadata>> LoadMetadata(IList<long> itemIds, CancellationToken cancellationToken)
        {
            return _itemDataLoader.Load(itemIds, cancellationToken);
        }

        protected Task<IDictionary<long, string>> LoadPurchaseOrderNumbers(IList<long> purchaseOrderItemIds, CancellationToken cancellationToken)
        {
            return _itemDataLoader.LoadPurchaseOrderNumbers(purchaseOrderItemIds, cancellationToken);
        }

        protected Task<IDictionary<long, long>> LoadAssemblyOrderItemIds(IList<long> itemReceiptItemIds, CancellationToken cancellationToken)
        {
            return _itemDataLoader.LoadAssemblyOrderItemIds(itemReceiptItemIds, cancellationToken);
        }

        /// <summary>
        /// Every field is written on both branches, so a reused line keeps no stale values.
        /// </summary>
        protected void ApplyMetadata(
            BoxLabelSourceLineInput line,
            BoxLabelItemMetadata metadata,
            string fallbackItemNumber,
            string fallbackItemDescription,
            OMS.Shared.Common.Interfaces.IUnitOfMeasure lineUnitOfMeasure)
        {
            // Without metadata the line carries only the fallback number and description. All
            // other attributes are empty and there is no default box quantity.
            if (metadata == null)
            {
                line.ItemNumber = fallbackItemNumber ?? string.Empty;
                line.ItemName = string.Empty;
                line.ItemDescription = fallbackItemDescription ?? string.Empty;
                line.Barcode = string.Empty;
                line.Category = string.Empty;
                line.Brand = string.Empty;
                line.ItemClass = string.Empty;
                line.ParentItem = string.Empty;
                line.Color = string.Empty;
                line.Size = string.Empty;
                line.Material = string.Empty;
                line.DefaultQtyPerBox = null;
            }
            else
            {
                // Blank or whitespace metadata values give way to the fallbacks. Barcode and the
                // attributes after it are copied as they are, nulls included.
                line.ItemNumber = !string.IsNullOrWhiteSpace(metadata.ItemNumber) ? metadata.ItemNumber : fallbackItemNumber ?? string.Empty;
                line.ItemName = metadata.ItemName ?? string.Empty;
                line.ItemDescription = !string.IsNullOrWhiteSpace(metadata.ItemDescription) ? metadata.ItemDescription : fallbackItemDescription ?? string.Empty;
                line.Barcode = metadata.Barcode;
                line.Category = metadata.Category;
                line.Brand = metadata.Brand;
                line.ItemClass = metadata.ItemClass;
                line.ParentItem = metadata.ParentItem;
                line.Color = metadata.Color;
                line.Size = metadata.Size;
                line.Material = metadata.Material;
                line.DefaultQtyPerBox = ResolveDefaultQtyPerBox(metadata, lineUnitOfMeasure);
            }
        }

        /// <summary>
        /// An explicit DefaultQtyPerBox always wins; for example, 24 stays 24 even if a carton rule
        /// exists. The rule is used only when no explicit value is set, and the result is null when
        /// there is no rule either.
        /// </summary>
        private decimal? ResolveDefaultQtyPerBox(BoxLabelItemMetadata metadata, OMS.Shared.Common.Interfaces.IUnitOfMeasure lineUnitOfMeasure)
        {
            if (metadata.DefaultQtyPerBox.HasValue || metadata.PurchaseCartonRule == null)
                return metadata.DefaultQtyPerBox;

            return _packagingDefaultResolver.ResolveDefaultQtyPerBox(metadata.PurchaseCartonRule, lineUnitOfMeasure);
        }
    }
}
