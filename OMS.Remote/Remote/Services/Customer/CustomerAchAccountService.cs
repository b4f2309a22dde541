/*
 * Remote client for customer ACH accounts. Save posts the model and returns the server's long
 * result, and Delete posts the id wrapped in an anonymous object and returns the server's bool.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Customer;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Customer
{
	public class CustomerAchAccountService
	{
		private readonly HttpApiClient _httpClient;

		public CustomerAchAccountService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("Customer", "CustomerAchAccount");
		}

		public async Task<long> Save(CustomerAchAccountModel model)
		{
			return await _httpClient.Post<CustomerAchAccountModel, long>("Save", model);
		}

		public async Task<bool> Delete(long id)
		{
			return await _httpClient.Post<object, bool>("Delete", new { id });
		}
	}
}
