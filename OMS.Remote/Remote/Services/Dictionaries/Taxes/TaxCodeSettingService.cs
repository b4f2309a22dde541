/*
 * Loads, searches, creates and saves tax code settings over the API, converting between wire DTOs
 * and the TaxCodeSetting domain model through two private Map overloads. Reads return mapped
 * domain objects, and SaveAsync maps domain objects into SaveTaxCodeSettingDto before posting.
 * HasSettingsAsync builds on Load.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Tax;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Enums.Dictionaries;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Dictionaries.Taxes
{
	public class TaxCodeSettingService
	{
		private readonly HttpApiClient _httpApiClient;

		public TaxCodeSettingService(HttpApiClient httpApiClient)
		{
			_httpApiClient = httpApiClient;
			_httpApiClient.SetRootSegments("TaxCodeSettings");
		}

		/// <summary>
		/// Loads every setting of the given type and returns true if any matches the warehouse by
		/// MatchStore; a null warehouseId is passed through to MatchStore unchanged.
		/// </summary>
		public async Task<bool> HasSettingsAsync(long? warehouseId, TaxSettingType type)
		{
			var settings = await Load(type);
			return settings.Any(x => x.MatchStore(warehouseId));
		}

		public async Task<IList<TaxCodeSetting>> Load(TaxSettingType type)
		{
			var result = await _httpApiClient.GetList<object, TaxCodeSettingDto>("Load", new { type });
			return result.List.Select(Map).ToList();
		}

		public async Task<IList<TaxCodeSetting>> Search(TaxCodeSettingsFilter filter)
		{
			var result = await _httpApiClient.PostList<TaxCodeSettingsFilter, TaxCodeSettingDto>("Search", filter);
			return result.List.Select(Map).ToList();
		}

		public async Task<IList<TaxCodeSetting>> CreateOrderLevelByInfoAsync(IList<TaxSettingsOrderLevelExcelDto> models)
		{
			// Posts to the CreateOrderLevelByExcel action and returns the settings the server
			// sends back, mapped to domain objects.
			var result = await _httpApiClient.PostList<IList<TaxSettingsOrderLevelExcelDto>, TaxCodeSettingDto>("CreateOrderLevelByExcel", models);
			return result.List.Select(Map).ToList();
		}

		public async Task<IList<TaxCodeSetting>> CreateItemLevelByInfoAsync(IList<TaxSettingsItemLevelExcelDto> models)
		{
			var result = await _httpApiClient.PostList<IList<TaxSettingsItemLevelExcelDto>, TaxCodeSettingDto>("CreateItemLevelByExcel", models);
			return result.List.Select(Map).ToList();
		}

		public async Task<bool> SaveAsync(IList<TaxCodeSetting> models)
		{
			var list = models.Select(Map).ToList();
			return await _httpApiClient.Post<IList<SaveTaxCodeSettingDto>, bool>("Save", list);
		}

		/// <summary>
		/// Replaces a null Warehouses list on the passed model itself, so the caller's object is
		/// changed. Warehouses without an Id are dropped: ids 3, null, 7 give WarehouseIds 3 and 7.
		/// Tax code and tax item are reduced to nullable ids.
		/// </summary>
		private SaveTaxCodeSettingDto Map(TaxCodeSetting model)
		{
			model.Warehouses ??= new List<Models.Shared.Warehouse.WarehouseDto>();
			return new SaveTaxCodeSettingDto
			{
				Id = model.Id,
				MinPrice = model.MinPrice,
				MaxPrice = model.MaxPrice,
				ZipCodeFrom = model.ZipCodeFrom,
				ZipCodeTo = model.ZipCodeTo,
				TaxCodeId = model.TaxCode?.Id,
				TaxItemId = model.TaxItem?.Id,
				WarehouseIds = model.Warehouses.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
				Type = model.Type,
			};
		}

		/// <summary>
		/// Unlike the save mapping, TaxCode, TaxItem and Warehouses are assigned whole rather than
		/// reduced to ids.
		/// </summary>
		private TaxCodeSetting Map(TaxCodeSettingDto dto)
		{
			return new TaxCodeSetting
			{
				Id = dto.Id,
				MinPrice = dto.MinPrice,
				MaxPrice = dto.MaxPrice,
				ZipCodeFrom = dto.ZipCodeFrom,
				ZipCodeTo = dto.ZipCodeTo,
				TaxCode = dto.TaxCode,
				TaxItem = dto.TaxItem,
				Warehouses = dto.Warehouses,
				Type = dto.Type
			};
		}
	}
}
