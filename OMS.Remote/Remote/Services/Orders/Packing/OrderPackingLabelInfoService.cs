/*
 * Lists the packing label records of orders that match a filter, by POSTing the filter to the
 * server's OrderPackingLabelInfo route.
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
	/// The server's lists of the packing labels of orders.
	/// </summary>
	public class OrderPackingLabelInfoService
	{
		private readonly HttpApiClient _httpClient;

		public OrderPackingLabelInfoService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("OrderPackingLabelInfo");
		}

		public async Task<IList<OrderPackingLabelInfoDto>> List(ListFilter filter)
		{
			// The filter goes in the POST body; the reply wraps the rows in its List property.
			var response = await _httpClient.PostList<ListFilter, OrderPackingLabelInfoDto>(nameof(List), filter);
			// ToList copies the returned rows into a new list, so callers get an IList.
			return response.List.ToList();
		}
	}
}
