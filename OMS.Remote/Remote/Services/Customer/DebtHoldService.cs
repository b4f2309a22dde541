using OMS.Core.Base;
using OMS.Models.Shared.Base;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Customer
{
	/// <summary>
	/// The server's debt holds: customers held from shipping while they owe past-due money.
	/// </summary>
	public class DebtHoldService
	{
		private readonly HttpApiClient _httpClient;

		public DebtHoldService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			// All debt hold calls go under the DebtHold route set on the injected client.
			_httpClient.SetRootSegments("DebtHold");
		}

		/// <summary>
		/// The ids, among those given, of the customers currently held for debt. The ids go in the
		/// POST body, so a long list does not have to fit in a query string.
		/// </summary>
		public async Task<IList<long>> ListCurrentHoldingCustomerIds(IList<long> customerIds)
		{
			var result = await _httpClient.PostList<IdsModel, long>(nameof(ListCurrentHoldingCustomerIds), new IdsModel { Ids = customerIds });
			return result.List.ToList();
		}

		/// <summary>
		/// True when the customer is currently held for debt.
		/// </summary>
		public async Task<bool> IsCustomerHeldForDebt(long customerId)
		{
			return await _httpClient.Get<object, bool>(nameof(IsCustomerHeldForDebt), new { customerId });
		}
	}
}
