/*
 * Client for the inventory-count automation endpoints. It can trigger count generation right away
 * for short-shipped recounts, cycle counts, scheduled rules or a single sheet rule, and it can
 * plan and run a preparation. It can also preview what a cycle count or sheet rule would cover,
 * and read the automation status and recent runs. Each method is one HTTP call: it wraps its
 * arguments in a contract or anonymous object and returns the server's result. The paged preview
 * methods pass skip and take through, so paging happens on the server.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryCount.Automation;
using OMS.Models.Shared.InventoryCount.Automation.Settings;
using OMS.Models.Shared.InventoryCount.SheetRules;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Server.ApiResponse.Shared.Models;

namespace OMS.Remote.Services.Orders.InventoryCount
{
	public class InventoryCountAutomationService
	{
		private readonly HttpApiClient _httpClient;

		public InventoryCountAutomationService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("InventoryCountAutomation");
		}

		public async Task<InventoryCountAutomationRunResult> GenerateNowShortShippedRecount()
		{
			// Only the action name is passed, with no request object, so nothing besides the route
			// tells the server what to generate.
			return await _httpClient.Post<InventoryCountAutomationRunResult>("GenerateNowShortShippedRecount");
		}

		public async Task<InventoryCountAutomationRunResult> GenerateNowCycleCount()
		{
			return await _httpClient.Post<InventoryCountAutomationRunResult>("GenerateNowCycleCount");
		}

		public async Task<InventoryCountPreparationPlanDto> PlanPreparation(InventoryCountPreparationRequest request)
		{
			return await _httpClient.Post<InventoryCountPreparationRequest, InventoryCountPreparationPlanDto>(
				"PlanPreparation", request);
		}

		/// <summary>
		/// PlanPreparation and PrepareCounts take the same request type, so a plan can be shown for
		/// exactly the request that is later run.
		/// </summary>
		public async Task<IList<InventoryCountAutomationRunResult>> PrepareCounts(InventoryCountPreparationRequest request)
		{
			var response = await _httpClient.PostList<InventoryCountPreparationRequest, InventoryCountAutomationRunResult>(
				"PrepareCounts", request);
			// Unlike the other list calls here, a null response or a null list falls back to an
			// empty list, so callers can enumerate the result without a null check.
			return response?.List ?? new List<InventoryCountAutomationRunResult>();
		}

		public async Task<InventoryCountAutomationRunResult> GenerateNowScheduledRuleCount(long? warehouseId)
		{
			// Only WarehouseId is set on the contract, and a null warehouseId is sent as null.
			return await _httpClient.Post<GenerateNowSheetRulesContract, InventoryCountAutomationRunResult>(
				"GenerateNowScheduledRuleCount",
				new GenerateNowSheetRulesContract
				{
					WarehouseId = warehouseId
				});
		}

		public async Task<ScheduledRuleCountPreviewDto> PreviewSheetRule(Guid id)
		{
			return await _httpClient.Get<object, ScheduledRuleCountPreviewDto>(
				"PreviewSheetRule", new { id });
		}

		public async Task<CycleCountCoverageDto> PreviewCycleCount(long warehouseId, RotatingCycleCountSettingsDto settings)
		{
			return await _httpClient.Post<CycleCountPreviewContract, CycleCountCoverageDto>(
				"PreviewCycleCount",
				new CycleCountPreviewContract
				{
					WarehouseId = warehouseId,
					Settings = settings
				});
		}

		/// <summary>
		/// Uses the same settings as PreviewCycleCount but returns one page of rows. list picks
		/// which preview list, search narrows it, and skip and take page it; for example, skip 50
		/// and take 25 asks for rows 51 to 75. The whole ListResponseModel is returned, not only
		/// its list.
		/// </summary>
		public async Task<ListResponseModel<CycleCountPreviewRowDto>> PreviewCycleCountRows(
			long warehouseId, RotatingCycleCountSettingsDto settings, CycleCountPreviewList list, string search, int skip, int take)
		{
			return await _httpClient.PostList<CycleCountPreviewRowsContract, CycleCountPreviewRowDto>(
				"PreviewCycleCountRows",
				new CycleCountPreviewRowsContract
				{
					WarehouseId = warehouseId,
					Settings = settings,
					List = list,
					Search = search,
					Skip = skip,
					Take = take
				});
		}

		/// <summary>
		/// This overload leaves WarehouseId unset on the contract, unlike the overload that follows
		/// it.
		/// </summary>
		public async Task<InventoryCountAutomationRunResult> GenerateNowSheetRule(Guid id)
		{
			return await _httpClient.Post<GenerateNowSheetRuleContract, InventoryCountAutomationRunResult>(
				"GenerateNowSheetRule",
				new GenerateNowSheetRuleContract
				{
					InventoryCountSheetRuleId = id
				});
		}

		/// <summary>
		/// Runs the sheet rule now for the given warehouse (null: the rule's own).
		/// </summary>
		public async Task<InventoryCountAutomationRunResult> GenerateNowSheetRule(Guid id, long? warehouseId)
		{
			return await _httpClient.Post<GenerateNowSheetRuleContract, InventoryCountAutomationRunResult>(
				"GenerateNowSheetRule",
				new GenerateNowSheetRuleContract
				{
					InventoryCountSheetRuleId = id,
					WarehouseId = warehouseId
				});
		}

		public async Task<IList<ScheduledRuleCountSheetPreviewDto>> PreviewSheetRuleSheets(Guid id)
		{
			var response = await _httpClient.GetList<object, ScheduledRuleCountSheetPreviewDto>(
				"PreviewSheetRuleSheets", new { id });
			// No null fallback is applied here, unlike PrepareCounts, so a missing list reaches
			// the caller as null.
			return response.List;
		}

		public async Task<ListResponseModel<CycleCountPreviewRowDto>> PreviewSheetRuleRows(
			Guid id, CycleCountPreviewList list, string search, int skip, int take)
		{
			return await _httpClient.PostList<ScheduledRuleCountPreviewRowsContract, CycleCountPreviewRowDto>(
				"PreviewSheetRuleRows",
				new ScheduledRuleCountPreviewRowsContract
				{
					InventoryCountSheetRuleId = id,
					List = list,
					Search = search,
					Skip = skip,
					Take = take
				});
		}

		public async Task<InventoryCountAutomationStatusDto> LoadAutomationStatus()
		{
			return await _httpClient.Get<InventoryCountAutomationStatusDto>("LoadAutomationStatus");
		}

		/// <summary>
		/// take defaults to 50 and is sent in the parameter object of the GET request.
		/// </summary>
		public async Task<IList<InventoryCountAutomationRunDto>> LoadRecentRuns(int take = 50)
		{
			var response = await _httpClient.GetList<object, InventoryCountAutomationRunDto>(
				"LoadRecentRuns", new { take });
			return response.List;
		}
	}
}
