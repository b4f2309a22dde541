/*
 * Turns search inputs into filter objects for the remote inventory location service and returns
 * the locations it finds. Each search method copies its arguments into a filter, takes the search
 * text and paging from the optional SearchFilterModel, and passes the filter to the matching
 * service call. The single-location loaders narrow those same calls to one id and take the first
 * result. Nothing is kept between calls except the injected service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Remote.Services;

namespace OMS.Managers.InventoryLocations {
	public class InventoryLocationsManager {
		private readonly InventoryLocationService _service;

		public InventoryLocationsManager(InventoryLocationService service) {
			_service = service;
		}

		/// <summary>
		/// Optional arguments that are left out reach the filter as null or false. The include and
		/// exclude id lists are passed through unchanged, so the service decides how a null or
		/// empty list is treated.
		/// </summary>
		public async Task<IList<InventoryLocationDto>> SearchForReceive(SearchFilterModel filter, long? itemId, long? unitOfMeasureId, long? warehouseId, decimal? minAvailableInStockQty = default, IList<long> includeLocationIds = default, bool excludeStorageLocations = default, IList<long> excludeLocationIds = default) {
			var filters = new InventoryReceiveLocationFilter {
				Name = filter?.Search,
				ItemId = itemId,
				UnitOfMeasureId = unitOfMeasureId,
				WarehouseId = warehouseId,
				MinAvailableInStockQty = minAvailableInStockQty,
				IncludeLocationIds = includeLocationIds,
				ExcludeLocationIds = excludeLocationIds,
				ExcludeStorageLocations = excludeStorageLocations
			};

			// With no filter, Skip and Take keep the defaults of the filter type, and Name is
			// already null from the ?. above.
			if (filter != null) {
				filters.Skip = filter.Skip;
				filters.Take = filter.Take;
			}

			return await _service.SearchForReceive(filters);
		}

		public async Task<IList<InventoryLocationDto>> SearchForReturn(SearchFilterModel filter, long itemId, long? unitOfMeasureId, long? warehouseId, long? purchaseOrderItemId = default, long? vendorCreditItemId = default, bool forceLoadEmptyLocations = default) {
			var filters = new InventoryReturnLocationFilter {
				Name = filter?.Search,
				ItemId = itemId,
				PurchaseOrderItemId = purchaseOrderItemId,
				VendorCreditItemId = vendorCreditItemId,
				UnitOfMeasureId = unitOfMeasureId,
				WarehouseId = warehouseId,
				ForceLoadEmptyLocations = forceLoadEmptyLocations
			};

			if (filter != null) {
				filters.Skip = filter.Skip;
				filters.Take = filter.Take;
			}

			return await _service.SearchForReturn(filters);
		}

		public async Task<IList<InventoryLocationDto>> SearchForAdjustment(SearchFilterModel filter, long itemId, long? unitOfMeasureId, long? warehouseId) {
			// Adjustment searches reuse the return filter type but fill in only the name, item,
			// unit and warehouse. The purchase order, vendor credit and empty-location fields stay
			// unset.
			var filters = new InventoryReturnLocationFilter {
				Name = filter?.Search,
				ItemId = itemId,
				UnitOfMeasureId = unitOfMeasureId,
				WarehouseId = warehouseId
			};

			if (filter != null) {
				filters.Skip = filter.Skip;
				filters.Take = filter.Take;
			}

			return await _service.SearchForAdjustment(filters);
		}

		public async Task<InventoryLocationDto> LoadForAdjustment(long itemId, long? unitOfMeasureId, long? warehouseId, long locationId) {
			// Asks the adjustment search for exactly one location. The id list holds only
			// locationId, paging is fixed to the first row and no search text is set, so the
			// result is that location, or null when the service returns nothing.
			var filters = new InventoryReturnLocationFilter {
				ItemId = itemId,
				UnitOfMeasureId = unitOfMeasureId,
				WarehouseId = warehouseId,
				LocationIds = new List<long> { locationId },
				Skip = 0,
				Take = 1
			};

			return (await _service.SearchForAdjustment(filters)).FirstOrDefault();
		}

		/// <summary>
		/// The locations whose name matches the search, without their stock counts.
		/// </summary>
		public async Task<IList<InventoryLocationDto>> LoadItemsWithoutCountByName(SearchFilterModel filter) {
			return await _service.LoadAll(filter);
		}

		public async Task<IList<InventoryLocationDto>> LoadByIds(IList<long> ids, long? itemId, long? unitOfMeasureId) {
			return await _service.LoadByIds(ids, itemId, unitOfMeasureId);
		}

		public async Task<InventoryLocationDto> LoadById(long id, long? itemId, long? uomId = default) {
			// Wraps the id in a one-item list. The ?. makes a null list from the service give
			// null, and an empty list gives null through FirstOrDefault.
			return (await LoadByIds(new List<long> { id }, itemId, uomId))?.FirstOrDefault();
		}
	}
}
