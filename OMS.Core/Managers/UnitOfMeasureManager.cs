using OMS.Shared.Common.Extensions;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Core.Providers;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Mappers.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using System.Linq;
using OMS.Resources;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;

namespace OMS.Core.Managers
{
    /// <summary>
    /// Manages operations related to units of measure, including validation, cost recalculation, and item rate conversion.
    /// </summary>
    public class UnitOfMeasureManager
    {
        private readonly ItemService _itemService;
        private readonly UnitOfMeasureService _unitOfMeasureService;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SaleOrderItemMapper _saleOrderItemMapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitOfMeasureManager"/> class with the specified services and providers.
        /// </summary>
        /// <param name="companySettingsProvider">The provider for company settings.</param>
        /// <param name="unitOfMeasureService">The service for unit of measure operations.</param>
        /// <param name="itemService">The service for item-related operations.</param>
        /// <param name="saleOrderItemMapper">The mapper for sale order item conversions.</param>
        /// <param name="saleOrderItemService">The service for sale order item operations.</param>
        public UnitOfMeasureManager(
            CompanySettingsProvider companySettingsProvider,
            UnitOfMeasureService unitOfMeasureService,
            ItemService itemService,
            SaleOrderItemMapper saleOrderItemMapper, 
            SaleOrderItemService saleOrderItemService
        )
        {
            _itemService = itemService;
            _companySettingsProvider = companySettingsProvider;
            _unitOfMeasureService = unitOfMeasureService;
            _saleOrderItemService = saleOrderItemService;
            _saleOrderItemMapper = saleOrderItemMapper;
        }

        /// <summary>
        /// Determines if unit of measure logic can be applied for the specified item type.
        /// </summary>
        /// <param name="type">The type of the item.</param>
        /// <returns>True if unit of measure logic can be applied; otherwise, false.</returns>
        public async Task<bool> CanUseUnitOfMeasure(ItemType type)
        {
            // Units of measure apply only when the company setting is on and the item is
            // inventory, assembly or has no type set yet.
            return (await _companySettingsProvider.Get()).UseUnitsOfMeasure &&
                   (type.IsInventoryOrAssembly() || type == ItemType.None);
        }

        /// <summary>
        /// Searches unit of measures by filter and returns their dto.
        /// </summary>
        /// <param name="filter">Filter for search.</param>
        /// <returns>List of units of measures with dto.</returns>
        public async Task<IList<UnitOfMeasureDto>> SearchBySetId(UnitOfMeasureFilter filter)
        {
            // Without a set Id there is nothing to search, so an empty list is returned without
            // calling the service.
            if (!filter.UnitOfMeasureSetId.HasValue)
            {
                return new List<UnitOfMeasureDto>();
            }

            return await _unitOfMeasureService.SearchBySetId(filter);
        }

        /// <summary>
        /// Searches unit of measures by filter and returns their dto.
        /// </summary>
        /// <param name="filter">Filter for search.</param>
        /// <returns>List of units of measures with dto.</returns>
        public async Task<IList<UnitOfMeasureDto>> SearchBySetIdWithoutCustom(UnitOfMeasureFilter filter)
        {
            // Same guard as SearchBySetId: no set Id gives an empty list.
            if (!filter.UnitOfMeasureSetId.HasValue)
            {
                return new List<UnitOfMeasureDto>();
            }

            return await _unitOfMeasureService.SearchBySetIdWithoutCustom(filter);
        }

        /// <summary>
        /// Searches unit of measures by their id.
        /// </summary>
        /// <param name="id">The ID of the unit of measure to find.</param>
        /// <returns>Unit of measures.</returns>
        public async Task<UnitOfMeasureDto> LoadById(long id)
        {
            return await _unitOfMeasureService.LoadUnitOfMeasureById(id);
        }

        /// <summary>
        /// Loads cased units of measures by item id.
        /// </summary>
        /// <param name="itemId">The ID of the item.</param>
        /// <returns>List of units of measures.</returns>
        public async Task<IList<UnitOfMeasureDto>> LoadCasedUnitOfMeasuresByItem(long itemId)
        {
            return await _unitOfMeasureService.LoadCasedUnitOfMeasuresByItem(itemId);
        }

        /// <summary>
        /// Searches unit of measure sets by filter and returns their dto.
        /// </summary>
        /// <param name="searchFilter">Filter for search.</param>
        /// <returns>List of units of measures with dto.</returns>
        public async Task<IList<UnitOfMeasureSetShortDto>> SearchSets(UnitOfMeasureSetFilter searchFilter)
        {
            return await _unitOfMeasureService.SearchByName(searchFilter);
        }

        /// <summary>
        /// Searches unit of measure sets by their id.
        /// </summary>
        /// <param name="id">The ID of the unit of measure set to find.</param>
        /// <returns>Unit of measures.</returns>
        public async Task<UnitOfMeasureSetShortDto> LoadSetShortById(long id)
        {
            return await _unitOfMeasureService.LoadSetShortById(id);
        }

        /// <summary>
        /// Recalculate unit of measure item cost to the costs of new unit of measure.
        /// </summary>
        /// <param name="cost">Cost to be recalculated.</param>
        /// <param name="oldMeasure">Old unit of measure, which values need to be recalculated.</param>
        /// <param name="newMeasure">New unit of measure to recalculate values to.</param>
        /// <returns>Recalculated cost.</returns>
        public async Task<decimal?> RecalculateItemCost(decimal? cost, UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
        {
            // Null and zero convert to themselves, so they are returned without a service call.
            if (cost == null || cost == 0)
            {
                return cost;
            }
            // The item carries the new unit and the cost, and the old unit goes separately as the
            // unit to convert from.
            var recalculatedItem = await this.RecalculateItemCost(new UomItem()
            {
                UnitOfMeasureId = newMeasure.Id,
                ItemCost = cost.Value
            }, oldMeasure);
            return recalculatedItem.ItemCost;
        }

        /// <summary>
        /// Recalculate unit of measure item cost to the costs of new unit of measure.
        /// </summary>
        /// <param name="cost">Cost to be recalculated.</param>
        /// <param name="oldMeasureId">Id of old unit of measure, which values need to be recalculated.</param>
        /// <param name="newMeasureId">Id of new unit of measure to recalculate values to.</param>
        /// <returns>Recalculated cost.</returns>
        public async Task<decimal?> RecalculateItemCost(decimal? cost, long? oldMeasureId, long? newMeasureId)
        {
            // Same short cut as the overload taking measures: null and zero are returned
            // unchanged.
            if (cost == null || cost == 0)
            {
                return cost;
            }
            // With a null old unit Id the private overload returns the item as built, so the cost
            // comes back unconverted.
            var recalculatedItem = await this.RecalculateItemCost(new UomItem()
            {
                UnitOfMeasureId = newMeasureId,
                ItemCost = cost.Value
            }, oldMeasureId);
            return recalculatedItem.ItemCost;
        }

        /// <summary>
        /// Recalculate rate to measure for each item in list.
        /// </summary>
        /// <param name="itemModels">List of Uom item vendors.</param>
        /// <returns>List of recalculated Uom item vendors.</returns>
        public async Task<IList<UomItemVendorModel>> ConvertVendorItemCostFromDefaultMeasures(IList<UomItemVendorModel> itemModels)
        {
            return await _itemService.ConvertVendorItemCostFromDefaultMeasures(itemModels);
        }

        /// <summary>
        /// Recalculate unit item rate to new unit of measure.
        /// </summary>
        /// <param name="rate">UOM item rate.</param>
        /// <param name="oldMeasure">Old measure to be recalculated from.</param>
        /// <param name="newMeasure">New measure to be recalculated to.</param>
        /// <param name="itemCost">UOM item cost.</param>
        /// <param name="avgCost">Uom item average cost.</param>
        /// <param name="listCost">Uom item list cost.</param>
        /// <param name="priceLevelRates">Price levels.</param>
        /// <param name="incomingPoQty">Uom item qty for incoming purchase orders.</param>
        /// <param name="inStockQty">Uom item qty for in stock items.</param>
        /// <param name="weight">The weight of the item.</param>
        /// <param name="ordered">Uom item qty for ordered items.</param>
        /// <param name="shipped">Uom item qty for shipped items.</param>
        /// <param name="originalQty">Uom item original qty.</param>
        /// <param name="invoiceQty">Uom item qty for invoiced items.</param>
        /// <returns>Recalculated Uom sales item.</returns>
        public async Task<SaleOrderItemUomModel> RecalculateItemRate(
            decimal? rate,
            UnitOfMeasureDto oldMeasure,
            UnitOfMeasureDto newMeasure,
            decimal? itemCost = null, 
            decimal? avgCost = null, 
            decimal? listCost = null,
            IList<SellingItemPriceLevelModel> priceLevelRates = null,
            decimal? incomingPoQty = null,
            decimal? inStockQty = null,
            decimal? weight = null,
            decimal? ordered = null,
            decimal? shipped = null,
            decimal? originalQty = null,
            decimal? invoiceQty = null)
        {
            // The target unit is the alternate rate unit when the new measure has one, so rates
            // and prices convert to the unit they are quoted in rather than the one chosen.
            var recalculatedItem = await this.ConvertMeasures(new UomSaleItem()
            {
                UnitOfMeasureId = newMeasure.AlternateRateUnitOfMeasureId ?? newMeasure.Id,
                Rate = rate,
                ItemCost = itemCost,
                AvgCost = avgCost,
                ListCost = listCost,
                InStockQty = inStockQty,
                IncomingPoQty = incomingPoQty,
                PriceLevelRates = priceLevelRates?.Select(x => new UomSaleItemPriceLevel()
                {
                    UnitOfMeasureId = x.UnitOfMeasureId,
                    SalesPrice = x.SalesPrice,
                    DiscountedSalesPrice = x.DiscountedSalesPrice,
                    PriceLevelType = x.PriceLevelType
                }).ToList(),
                SalesPriceA = priceLevelRates?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelA)?.SalesPrice,
                SalesPriceB = priceLevelRates?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelB)?.SalesPrice,
                SalesPriceC = priceLevelRates?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelC)?.SalesPrice,
                SalesPriceCustom = priceLevelRates?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelCustom)?.SalesPrice,
                Weight = weight,
                Ordered = ordered,
                Shipped = shipped,
                OriginalQty = originalQty,
                InvoiceQty = invoiceQty
            }, oldMeasure);
            return _saleOrderItemMapper.Map(recalculatedItem);
        }

        /// <summary>
        /// Loads available item qty from warehouse.
        /// </summary>
        /// <param name="itemId">Id of item to check availability for.</param>
        /// <param name="unitOfMeasure">Current unit of measure.</param>
        /// <param name="warehouseId">Warehouse id to check on.</param>
        /// <param name="excludeDamaged">Exclude Damaged on Hand.</param>
        /// <returns>Qty of item in the currently selected warehouse.</returns>
        public async Task<decimal> LoadAvailableQty(long itemId, long? unitOfMeasure, long? warehouseId, bool excludeDamaged = false)
        {
            // Asks for a single item and unit pair; an empty result or null quantity gives 0.
            return (await _itemService.LoadItemAvailableQty(new List<KeyValuePair<long, long?>>() { new KeyValuePair<long, long?>(itemId, unitOfMeasure) }, warehouseId, excludeDamaged, false)).FirstOrDefault()?.Qty ?? 0;
        }
        
        /// <summary>
        /// Converts qty from one measure to another measure.
        /// </summary>
        /// <param name="qty">Quantity to be converted.</param>
        /// <param name="fromUnitOfMeasureId">To Unit of measure to convert from.</param>
        /// <param name="toUnitOfMeasureId">To Unit of measure to convert to.</param>
        /// <returns>Converted qty.</returns>
        public async Task<decimal> ConvertQty(decimal qty, long? fromUnitOfMeasureId, long? toUnitOfMeasureId)
        {
            // With neither unit given there is nothing to convert from or to.
            if (!fromUnitOfMeasureId.HasValue && !toUnitOfMeasureId.HasValue)
            {
                return qty;
            }

            // The same unit on both sides needs no conversion. When only one unit is given the
            // service is still called.
            if (fromUnitOfMeasureId == toUnitOfMeasureId)
            {
                return qty;
            }

            return await _unitOfMeasureService.ConvertQty(qty, fromUnitOfMeasureId, toUnitOfMeasureId);
        }

        private async Task<UomSaleItem> ConvertMeasures(UomSaleItem item, UnitOfMeasureDto oldMeasure)
        {
            // A null old measure returns the item unconverted, so values stay in their original
            // unit.
            if (item == null || oldMeasure == null)
            {
                return item;
            }
            // The source unit follows the same alternate rate rule as the target, so both sides of
            // the conversion use rate units.
            return await _saleOrderItemService.ConvertMeasures(item, new UomObject() { UnitOfMeasureId = oldMeasure.AlternateRateUnitOfMeasureId ?? oldMeasure.Id });
        }

        private async Task<UomItem> RecalculateItemCost(UomItem item, UnitOfMeasureDto oldMeasure)
        {
            // A null old measure returns the item as built, so the cost is not converted.
            if (item == null || oldMeasure == null)
            {
                return item;
            }
            // Cost conversion uses the plain unit Id and ignores any alternate rate unit, unlike
            // rate conversion.
            return await _itemService.ConvertMeasures(item, new UomObject() { UnitOfMeasureId = oldMeasure.Id });
        }

        private async Task<UomItem> RecalculateItemCost(UomItem item, long? oldMeasureId)
        {
            // A null old unit Id returns the item as built, leaving the cost unconverted.
            if (item == null || oldMeasureId == null)
            {
                return item;
            }
            return await _itemService.ConvertMeasures(item, new UomObject() { UnitOfMeasureId = oldMeasureId });
        }
    }
}
