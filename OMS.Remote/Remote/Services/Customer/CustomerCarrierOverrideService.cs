/*
 * Remote client for a customer's carrier overrides. The constructor sets the client's root segment
 * once, so each method passes only its action name: load a customer's list, save one override, or
 * delete one by Guid.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Customer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Customer
{
	public class CustomerCarrierOverrideService
	{
		private readonly HttpApiClient _httpClient;

		public CustomerCarrierOverrideService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("CustomerCarrierOverride");
		}

		public async Task<IList<CustomerCarrierOverrideDto>> LoadByCustomer(long customerId)
		{
			var result = await _httpClient.GetList<object, CustomerCarrierOverrideDto>("LoadByCustomer", new { customerId });
			return result.List;
		}

		public async Task<CustomerCarrierOverrideSaveResult> Save(CustomerCarrierOverrideDto model)
		{
			return await _httpClient.Post<CustomerCarrierOverrideDto, CustomerCarrierOverrideSaveResult>("Save", model);
		}

		public async Task<bool> Delete(Guid id)
		{
			// The Guid is sent as a property named Id, capitalized, unlike the lowercase id the
			// sibling services send.
			return await _httpClient.Post<object, bool>("Delete", new { Id = id });
		}
	}
}
