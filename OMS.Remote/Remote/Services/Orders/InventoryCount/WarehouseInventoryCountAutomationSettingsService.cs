/*
 * Loads and saves one warehouse's inventory-count automation settings. Load asks for them by
 * warehouse id, and Save posts the whole settings object and returns the server's bool.
 */
using OMS.Core.Base;
using OMS.Models.Shared.InventoryCount.Automation.Settings;
using OMS.Models.Shared.Base;

namespace OMS.Remote.Services.Orders.InventoryCount
{
	public class WarehouseInventoryCountAutomationSettingsService
	{
		private readonly HttpApiClient _httpClient;

		public WarehouseInventoryCountAutomationSettingsService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("WarehouseInventoryCountAutomationSettings");
		}

		public async Task<WarehouseInventoryCountAutomationSettingsDto> Load(long warehouseId)
		{
			return await _httpClient.Get<object, WarehouseInventoryCountAutomationSettingsDto>(
				"LoadWarehouseAutomationSettings",
				new { warehouseId });
		}

		public async Task<bool> Save(WarehouseInventoryCountAutomationSettingsDto settings)
		{
			// The whole DTO is posted, and this service offers no call for updating only part of
			// the settings.
			return await _httpClient.Post<WarehouseInventoryCountAutomationSettingsDto, bool>(
				"SaveWarehouseAutomationSettings", settings);
		}
	}
}
