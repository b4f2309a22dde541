/*
 * Gathers box-label data for selling items in batches. Each public method deduplicates its ids,
 * queries the data source once per kind of data, and returns a map keyed by id. Load fetches
 * items, dynamic dictionary values, barcodes and parent names for all ids, then builds one
 * metadata entry per id. The other two methods map purchase order items to PO numbers and item
 * receipt items to assembly order items.
 */
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.ViewModels.BoxLabel.Helpers;
using OMS.ViewModels.BoxLabel.Models;

namespace OMS.ViewModels.BoxLabel.Loading;

public partial class BoxLabelItemDataLoader : IBoxLabelItemDataLoader
{
    private readonly IBoxLabelItemDataSource _dataSource;
    /// <summary>
    /// Used by FormatDictionaryValues to join the names of one dictionary type.
    /// </summary>
    private readonly BoxLabelAttributeFormatter _attributeFormatter;
    private readonly BoxLabelBarcodeResolver _barcodeResolver;
    private readonly BoxLabelMaterialResolver _materialResolver;
    private readonly BoxLabelPackagingDefaultResolver _packagingDefaultResolver;

    public BoxLabelItemDataLoader(IBoxLabelItemDataSource dataSource, BoxLabelAttributeFormatter attributeFormatter, BoxLabelBarcodeResolver barcodeResolver, BoxLabelMaterialResolver materialResolver, BoxLabelPackagingDefaultResolver packagingDefaultResolver)
    {
        _dataSource = dataSource;
        _attributeFormatter = attributeFormatter;
        _barcodeResolver = barcodeResolver;
        _materialResolver = materialResolver;
        _packagingDefaultResolver = packagingDefaultResolver;
    }

    public async Task<IDictionary<long, BoxLabelItemMetadata>> Load(IList<long> itemIds, CancellationToken cancellationToken = default)
    {
        var result = new Dictionary<long, BoxLabelItemMetadata>();
        var distinctIds = (itemIds ?? new List<long>()).Distinct().ToList();
        // Null or empty input returns an empty map before any data source call.
        if (distinctIds.Count == 0) return result;

        // The four loads are awaited one after another. Rows without a key id are dropped, and a
        // lookup returns an empty group for a missing key, so later indexing never fails.
        var items = (await _dataSource.LoadItems(distinctIds) ?? new List<SellingItemModel>()).Where(x => x?.Id != null).ToLookup(x => x.Id.Value);
        var dictionaryValues = (await _dataSource.LoadDynamicDictionaryValues(distinctIds) ?? new List<DynamicDictionaryInfoDto>()).Where(x => x.BusinessObjectId.HasValue).ToLookup(x => x.BusinessObjectId.Value);
        var barcodes = (await _dataSource.LoadBarcodes(distinctIds) ?? new List<ItemBarcodeDto>()).Where(x => x.ItemId.HasValue).ToLookup(x => x.ItemId.Value);
        // Unlike the lookups, this map needs distinct ItemId values, because ToDictionary throws
        // on a duplicate key.
        var parentNames = (await _dataSource.LoadParentNames(distinctIds) ?? new List<OMS.Models.Shared.Item.Item.ItemParentNameDto>())
            .Where(x => x != null).ToDictionary(x => (long)x.ItemId, x => x.ParentName);

        // Every requested id gets an entry. When nothing was found, BuildMetadata receives a null
        // item, empty lists and a null parent name.
        foreach (var itemId in distinctIds)
        {
            // If several items share an id, only the first is used.
            var item = items[itemId].FirstOrDefault();
            var dictionaryList = dictionaryValues[itemId].ToList();
            var itemBarcodeList = barcodes[itemId].ToList();

            result[itemId] = BuildMetadata(itemId, item, dictionaryList, itemBarcodeList,
                parentNames.TryGetValue(itemId, out var pn) ? pn : null);
        }

        return result;
    }

    private string FormatDictionaryValues(IEnumerable<DynamicDictionaryInfoDto> dictionaryValues, DynamicDictionaryType dictionaryType)
    {
        // Example: names " Cotton", "cotton" and "Linen" of the requested type give "Cotton,
        // Linen".
        return _attributeFormatter.Format(
            dictionaryValues.Where(x => x.DictionaryType == dictionaryType).Select(x => x.Name));
    }

    public async Task<IDictionary<long, string>> LoadPurchaseOrderNumbers(IList<long> purchaseOrderItemIds, CancellationToken cancellationToken = default)
    {
        var distinctIds = (purchaseOrderItemIds ?? new List<long>()).Distinct().ToList();
        if (distinctIds.Count == 0) return new Dictionary<long, string>();

        var rows = await _dataSource.LoadPurchaseOrderNumbers(distinctIds);
        // Null rows are skipped and a null PO number becomes an empty string. ToDictionary throws
        // if two rows share an item id.
        return (rows ?? new List<OMS.Models.Shared.PurchaseOrderItem.PurchaseOrderNumberByItemDto>())
            .Where(x => x != null)
            .ToDictionary(x => x.PurchaseOrderItemId, x => x.PONumber ?? string.Empty);
    }

    public async Task<IDictionary<long, long>> LoadAssemblyOrderItemIds(IList<long> itemReceiptItemIds, CancellationToken cancellationToken = default)
    {
        var distinctIds = (itemReceiptItemIds ?? new List<long>()).Distinct().ToList();
        if (distinctIds.Count == 0) return new Dictionary<long, long>();

        var rows = await _dataSource.LoadAssemblyOrderItemIds(distinctIds);
        // Null rows are skipped. Each item receipt item must map to a single row, or ToDictionary
        // throws.
        return (rows ?? new List<OMS.Models.Shared.ItemReceipt.ItemReceiptAssemblyOrderItemDto>())
            .Where(x => x != null)
            .ToDictionary(x => x.ItemReceiptItemId, x => x.AssemblyOrderItemId);
    }
}
