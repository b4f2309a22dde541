/*
 * Reads and writes the pick list records of pick orders through the server's OrderPickListInfo
 * route. List POSTs a filter and returns the matching rows; BulkUpdate POSTs many edited rows at
 * once and returns the server's bool reply.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ShipOrder.Save;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Orders.Packing
{
	/// <summary>
	/// The server's lists of the pick lists of pick orders.
	/// </summary>
	public class OrderPickListInfoService
	{
		private readonly HttpApiClient _httpClient;

		public OrderPickListInfoService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("OrderPickListInfo");
		}

		public async Task<IList<OrderPickListInfoDto>> List(ListFilter filter)
		{
			var response = await _httpClient.PostList<ListFilter, OrderPickListInfoDto>(nameof(List), filter);
			return response.List.ToList();
		}

		public async Task<bool> BulkUpdate(IList<OrderPickListInfoDto> lines)
		{
			// All rows travel in one request body, so the whole set takes one request.
			return await _httpClient.Post<IList<OrderPickListInfoDto>, bool>(nameof(BulkUpdate), lines);
		}
	}
}
