using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    // The services the item receipt's bulk create resolves from the container to turn the barcodes
    // scanned onto lines without an item into items. They work through the item and dimension
    // services of OMS.Remote.

    /// <summary>
    /// Finds items of the item master.
    /// </summary>
    public interface IItemMasterService
    {
        /// <summary>
        /// The item whose number is like the given one; with preferExactMatch an item whose number
        /// equals it wins over the other matches. Null when none is found.
        /// </summary>
        Task<SellingItemModel> LoadByNumberLikeAsync(string number, CancellationToken cancellationToken, bool preferExactMatch);
    }

    /// <summary>
    /// Builds dimension groups.
    /// </summary>
    public interface IDimensionService
    {
        /// <summary>
        /// The dimension group made of the given dimension value, or null when no dimension has
        /// it.
        /// </summary>
        DimensionGroupModel BuildDimensionGroupBasedOnDimensionValue(IList<DimensionDto> dimensions, long dimensionValueId);
    }

    /// <summary>
    /// Loads dictionary data.
    /// </summary>
    public interface IDictionariesDataService
    {
        /// <summary>
        /// Every dimension with its values.
        /// </summary>
        Task<IList<DimensionDto>> GetAllDimensionGroupsAsync(CancellationToken cancellationToken);
    }

    public class ItemMasterService : IItemMasterService
    {
        private readonly ItemService _itemService;

        public ItemMasterService(ItemService itemService)
        {
            _itemService = itemService;
        }

        public async Task<SellingItemModel> LoadByNumberLikeAsync(string number, CancellationToken cancellationToken, bool preferExactMatch)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                return null;
            }

            cancellationToken.ThrowIfCancellationRequested();

            var items = await _itemService.Search(new SellingItemFilter(number, 0, 20) { SearchOnlyByName = true });

            if (items == null || items.Count == 0)
            {
                return null;
            }

            return preferExactMatch
                ? items.FirstOrDefault(x => string.Equals(x.Name, number, StringComparison.CurrentCultureIgnoreCase)) ?? items[0]
                : items[0];
        }
    }

    public class DimensionDataService : IDimensionService, IDictionariesDataService
    {
        private readonly DimensionService _dimensionService;

        public DimensionDataService(DimensionService dimensionService)
        {
            _dimensionService = dimensionService;
        }

        public async Task<IList<DimensionDto>> GetAllDimensionGroupsAsync(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            return await _dimensionService.SearchDimensionsByName(string.Empty, ActiveState.All);
        }

        public DimensionGroupModel BuildDimensionGroupBasedOnDimensionValue(IList<DimensionDto> dimensions, long dimensionValueId)
        {
            foreach (var dimension in dimensions ?? new List<DimensionDto>())
            {
                var value = dimension.Values?.FirstOrDefault(x => x.Id == dimensionValueId);

                if (value != null)
                {
                    return new DimensionGroupModel
                    {
                        SelectedItemSetId = dimension.ItemSetId,
                        DimensionValueIds = new[] { dimensionValueId },
                        DimensionValueShortNames = new[] { value.ShortValue },
                        DimensionValueNames = new[] { value.Name ?? value.Value }
                    };
                }
            }

            return null;
        }
    }

    /// <summary>
    /// The item fields found for a scanned barcode.
    /// </summary>
    public class CachedItemFields
    {
        public SellingItemModel Item { get; set; }

        public decimal? ExpectedQty { get; set; }

        public long? DimensionValueId { get; set; }
    }

    /// <summary>
    /// Looks up the item a scanned barcode stands for.
    /// </summary>
    public static class RefreshCachedDataAndValidator
    {
        /// <summary>
        /// The items found for the barcode (searched by barcode only), each with the barcode's
        /// quantity multiplier as the expected quantity; empty when the barcode is empty or finds
        /// nothing.
        /// </summary>
        public static async Task<IList<CachedItemFields>> GetItemFieldsFromCachedData(string barcode, decimal? quantityMultiplier, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(barcode))
            {
                return new List<CachedItemFields>();
            }

            cancellationToken.ThrowIfCancellationRequested();

            var items = await DependencyContainer.Resolve<ItemService>().Search(new SellingItemFilter(barcode, 0, 20) { SearchOnlyByBarcode = true });

            return (items ?? new List<SellingItemModel>())
                .Select(x => new CachedItemFields { Item = x, ExpectedQty = quantityMultiplier })
                .ToList();
        }
    }
}
