using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Customer
{
	public class AccountLockService
	{
		private readonly HttpApiClient _httpClient;

		public AccountLockService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			// All account lock calls go under the AccountLock route set on the injected client.
			_httpClient.SetRootSegments("AccountLock");
		}

		public async Task<IList<RelatedAccountDto>> GetRelatedAccounts(long customerId)
		{
			var result = await _httpClient.GetList<object, RelatedAccountDto>("GetRelatedAccounts", new { customerId });
			return result.List;
		}

		public async Task<CustomerAccountLockDto> GetCustomerAccountLock(long customerId)
		{
			return await _httpClient.Get<object, CustomerAccountLockDto>("GetCustomerAccountLock", new { customerId });
		}

		/// <summary>
		/// The customer ids go in the POST body, so a long list does not have to fit in a query
		/// string.
		/// </summary>
		public async Task<IList<CustomerAccountLockSummaryDto>> GetCustomerAccountLockSummaries(IList<long> customerIds)
		{
			var result = await _httpClient.PostList<IList<long>, CustomerAccountLockSummaryDto>(
				"GetCustomerAccountLockSummaries", customerIds);
			return result.List;
		}

		public async Task<CustomerAccountLockDto> ApplyLock(ApplyAccountLockRequest request)
		{
			return await _httpClient.Post<ApplyAccountLockRequest, CustomerAccountLockDto>("ApplyLock", request);
		}

		public async Task<CustomerAccountLockDto> RemoveLock(RemoveAccountLockRequest request)
		{
			return await _httpClient.Post<RemoveAccountLockRequest, CustomerAccountLockDto>("RemoveLock", request);
		}

		public async Task<ShipOrderShippingLockDto> GetShippingLockForShipOrder(long customerId, long shipOrderId)
		{
			return await _httpClient.Get<object, ShipOrderShippingLockDto>(
				"GetShippingLockForShipOrder", new { customerId, shipOrderId });
		}

		/// <summary>
		/// Overrides a shipping lock on a shipment. The admin password is cleared
		/// from the supplied authorization once the request completes.
		/// </summary>
		public async Task<ShippingOverrideResult> OverrideShipping(long customerId, long shipOrderId,
			HoldedOrderAdminOverrideInfoDto authorization)
		{
			// The password is sent once and then cleared in finally, so it is dropped from the
			// caller's object whether the call succeeds or throws.
			try
			{
				return await _httpClient.Post<ShippingOverrideRequest, ShippingOverrideResult>(
					"OverrideShipping",
					new ShippingOverrideRequest
					{
						CustomerId = customerId,
						ShipOrderId = shipOrderId,
						Reason = authorization?.Reason,
						AuthorizingUserId = authorization?.AdminUserId,
						AdminLogin = authorization?.AdminLogin,
						AdminPassword = authorization?.AdminPassword,
					});
			}
			finally
			{
				if (authorization != null)
					authorization.AdminPassword = null;
			}
		}

		/// <summary>
		/// The active, approved version of the customer's account lock (its order reference tiers);
		/// null when the customer has none.
		/// </summary>
		public async Task<CustomerAccountLockVersionDto> GetActiveVersion(long customerId)
		{
			return await _httpClient.Get<object, CustomerAccountLockVersionDto>(nameof(GetActiveVersion), new { customerId });
		}

		/// <summary>
		/// Overrides the account lock that blocks shipping the order with the model's reference.
		/// </summary>
		public async Task<ShippingOverrideByOrderResult> OverrideShippingByOrder(ShippingOverrideModel model)
		{
			return await _httpClient.Post<ShippingOverrideModel, ShippingOverrideByOrderResult>(nameof(OverrideShippingByOrder), model);
		}

		public async Task<ShipOrderShippingLockDto> GetShippingState(ShipOrderShippingLockRequestModel request)
		{
			return await _httpClient.Post<ShipOrderShippingLockRequestModel, ShipOrderShippingLockDto>("GetShippingState", request);
		}

		/// <summary>
		/// Posts the override to the action the server named for it (per ship order or per line).
		/// </summary>
		public async Task<ShippingRestrictionOverrideResult> OverrideShippingRestriction(string endpoint, object body)
		{
			return await _httpClient.Post<object, ShippingRestrictionOverrideResult>(endpoint, body);
		}
	}
}
