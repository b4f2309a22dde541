using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryCount.SheetRules;

namespace OMS.Remote.Services.Orders.InventoryCount
{
	/// <summary>
	/// Client for sheet rule CRUD. Rules are keyed by Guid, while count orders use long ids.
	/// </summary>
	public class InventoryCountSheetRuleService
	{
		private readonly HttpApiClient _httpClient;

		public InventoryCountSheetRuleService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("InventoryCountSheetRule");
		}

		/// <summary>
		/// Inactive rules are left out unless asked for.
		/// </summary>
		public async Task<IList<InventoryCountSheetRuleDto>> LoadSheetRules(bool includeInactive = false)
		{
			var response = await _httpClient.GetList<object, InventoryCountSheetRuleDto>(
				"LoadSheetRules", new { includeInactive });
			return response.List;
		}

		/// <summary>
		/// A new rule to fill in; it stays disabled until the user enables it.
		/// </summary>
		public InventoryCountSheetRuleDto CreateDraft()
		{
			return new InventoryCountSheetRuleDto { State = OMS.Shared.Common.Enums.InventoryCount.InventoryCountProgramState.Disabled };
		}

		/// <summary>
		/// A copy of the rule to edit, so the stored rule stays as it is until the copy is saved.
		/// </summary>
		public InventoryCountSheetRuleDto EditDraft(InventoryCountSheetRuleDto rule)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<InventoryCountSheetRuleDto>(Newtonsoft.Json.JsonConvert.SerializeObject(rule));
		}

		public async Task<Guid> SaveSheetRule(InventoryCountSheetRuleDto dto)
		{
			// Returns the Guid the server gives the rule, which is the one for a new rule.
			return await _httpClient.Post<InventoryCountSheetRuleDto, Guid>("SaveSheetRule", dto);
		}

		public async Task<bool> DeleteSheetRule(Guid id)
		{
			// The bool result is the server's answer on whether the delete happened.
			return await _httpClient.Post<UIdModel, bool>("DeleteSheetRule", new UIdModel { Id = id });
		}
	}
}
